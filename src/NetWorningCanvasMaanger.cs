using UnityEngine;

/// <summary>
/// Has no behaviour of its own; it only marks the canvas object.
/// </summary>
public class NetWorningCanvasMaanger : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
