using UnityEngine;

/// <summary>
/// Refuses every tap on its object.
/// </summary>
public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }
}
