using UnityEngine;

public class Rope : MonoBehaviour 
{
    public GameObject fromObject;
    public GameObject toObject;
	private LineRenderer line;

	// Use this for initialization
	void Start () {
	 	line = GetComponent<LineRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Redrawn every frame. The LineRenderer needs at least two positions.
		line.SetPosition(0, fromObject.transform.position);
		line.SetPosition(1, toObject.transform.position);
	}

    
}
