/*
 * Flies the object rightward at speed while easing its height toward three units above the main
 * camera, and plays a looping sound while it is visible. Each time it becomes visible it picks a
 * drop x within four units of the camera and releases one CarryItem on reaching it. It is
 * destroyed two seconds after leaving view.
 */
using UnityEngine;

public class AirPlane : MonoBehaviour {
	public float speed = 10;
	public GameObject CarryItem;
    float targetY;
    float generatedDistance = float.MaxValue;
	// Use this for initialization

	void Start () {
		
	}

	void OnBecameVisible()
	{
        float detal = 4;
        generatedDistance = Random.Range(Camera.main.transform.position.x - detal, Camera.main.transform.position.x + detal);
		AudioManager.Instance.PlayLongEffect("airplane");
	}

	void OnBecameInvisible()
	{
        AudioManager.Instance.StopLongEffect("airplane");
		Destroy(this.gameObject, 2);
	}

	void Update()
	{
        targetY = Camera.main.transform.position.y + 3;
		Vector3 pos = this.transform.position;
		pos.y = Mathf.MoveTowards(pos.y, targetY, 0.3f);
		pos.x += speed * Time.deltaTime;
		transform.position = pos;
        if(pos.x - generatedDistance >= 0)
        {
            // Pushing the trigger 10000 units ahead gives a single drop instead of one per frame.
            // Before the first visibility, the MaxValue start value blocks any drop.
            generatedDistance = pos.x + 10000;
            GameObject.Instantiate(CarryItem, pos + Vector3.down + 2 * Vector3.back, Quaternion.identity);
        }
	}
}
