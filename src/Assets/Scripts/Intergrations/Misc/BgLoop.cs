/*
 * Scrolls the renderer's main texture offset for a background. With a positive speed, the x offset
 * is tied directly to the camera x. Otherwise x advances by half the camera's movement times
 * speedX plus a constant drift. The y offset always drifts by speedY per second.
 */
using UnityEngine;

public class BgLoop : MonoBehaviour {

	public float speed = 1;
	public float speedY = 1;
	Renderer m_renderer;
	public float speedX = 0;
    float currentX;
	// Use this for initialization
	void Start () {
		m_renderer = GetComponent<Renderer>();
        currentX = Camera.main.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 v = m_renderer.material.mainTextureOffset;
        if(speed > 0) 
        {
         v.x = Camera.main.transform.position.x * speed;   
        }
        else
        {
		    v.x += (Camera.main.transform.position.x - currentX) * speedX / 2 + speedX * Time.deltaTime;
            currentX = Camera.main.transform.position.x;
        }
		v.y += speedY * Time.deltaTime;

		// Stepping back by one keeps x between -1 and 1, e.g. 1.2 becomes 0.2 and -1.3 becomes
		// -0.3.
		if(v.x > 1)
		{
			v.x = v.x - 1;
		}


		if(v.x < -1)
		{
			v.x = v.x + 1;
		}

		m_renderer.material.mainTextureOffset = v;
	}
}
