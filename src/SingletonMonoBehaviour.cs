using UnityEngine;

/// <summary>
/// The one T in the scene, looked up when first asked and again once it is destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T ins;

    public static T Ins
    {
        get
        {
            if (!ins)
            {
                ins = FindObjectOfType<T>();
            }
            return ins;
        }
    }
}
