using UnityEngine;

public class Grenades : Explodable
{
	public float timeToLive = 2f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void Throw(Vector3 direction)
	{
		// The force is 300 along up plus the unit direction, e.g. right gives (300, 300).
		GetComponent<Rigidbody2D>().AddForce(300 * (Vector3.up + direction.normalized));
	}

	// Update is called once per frame
	void Update ()
	{
		timeToLive -= Time.deltaTime;
		if(timeToLive <= 0)
		{
			Explode();
		}
	}
}
