using UnityEngine;

public class SinMoving : MonoBehaviour 
{	
	public float height = 2f;
	public float speed = 10f;

	float startY;

	// Use this for initialization
	void Start () 
	{
		startY = PlayerController.Instance.transform.position.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float x = transform.position.x + speed * Time.deltaTime;
		// The wave follows world x with a period of 4π units. Its baseline eases toward the
		// player's height by 0.1 per frame.
		transform.position = new Vector3(x, startY + height * Mathf.Cos(x / 2), 0);
		startY = Mathf.MoveTowards(startY, PlayerController.Instance.transform.position.y, 0.1f);
	}
}
