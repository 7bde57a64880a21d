// Stand-in for the camera-shake script that the scene's "Jit" object carries: while enabled it
// shakes its object a little around where it stood at the start.
using UnityEngine;

public class JitterMotion : MonoBehaviour
{
	public float Amount = 0.05f;
	private Vector3 origin;
	private float time;

	void Start()
	{
		origin = transform.position;
	}

	void Update()
	{
		time += Time.deltaTime;
		transform.position = origin + new Vector3(Mathf.Sin(time * 50f), Mathf.Sin(time * 70f), 0) * Amount;
	}
}
