using UnityEngine;

public class JustRotate : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}

    private float time;
	// Update is called once per frame
	void Update ()
    {
        time += Time.deltaTime;
        // Rotates by a sine of elapsed time, so the object rocks back and forth by up to 5 degrees
        // per frame instead of spinning steadily.
        transform.Rotate(new Vector3(0, 0, 5f * Mathf.Sin(time)));
	}
}
