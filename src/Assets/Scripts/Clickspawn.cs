/*
 * Each left mouse press spawns a brick at the cursor with a random width and a mass based on its
 * size, then destroys it after 1.4 seconds.
 */
using UnityEngine;

public class Clickspawn : MonoBehaviour {
	
	public GameObject Brick;
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			// Adding 10 on z puts the spawn point 10 units in front of the camera.
			GameObject temp = Instantiate(Brick, Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0,0, 10)), Brick.transform.rotation) as GameObject;
			temp.transform.Rotate(0, 0, Random.Range(0, 0));
			temp.transform.localScale = new Vector3(Random.Range(1f, 2f), 0.6f, 1) * 0.4f;
			temp.GetComponent<Rigidbody2D>().mass = temp.transform.localScale.x * temp.transform.localScale.y * 5;
			
			Destroy(temp, 1.4f);
		}
	}
}
