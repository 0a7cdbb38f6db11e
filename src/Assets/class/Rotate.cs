using UnityEngine;

public class Rotate : MonoBehaviour 
{
    public float speed = 5.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Degrees per frame, not per second, so the speed depends on frame rate.
        transform.Rotate(0f, 0f, speed);
	}
}
