/*
 * While active, rotates the object through a list of stop angles at speed degrees per frame and
 * waits stopTime seconds at each stop. It also keeps the listed objects upright by resetting their
 * world rotation every moving frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotatePlatform : TriggerActive 
{
    public float speed = 5.0f;    
	public List<float> stopAngle = new List<float>();
    public float stopTime;
    public bool isTwoWay;

    public GameObject[] rotateObjects;

    private float currentAngle;
    private int targetIndex;
    private float stopDelta;

	// Use this for initialization
	void Start () 
	{
        if (isTwoWay)
        {
            // Two-way mode appends the inner angles in reverse, so the cycle comes back the same
            // way: 0, 90, 180 becomes 0, 90, 180, 90.
            float[] angles = stopAngle.ToArray();
            for (int i = angles.Length - 2; i > 0; i--)
                stopAngle.Add(angles[i]);                            
        }
	}

    public override void OnActive(Collider2D collider)
    {
        base.OnActive(collider);
    }

	// Update is called once per frame
	 void Update () 
	{
	    if(isActive)
        {
            if (stopDelta <= 0.01f)
            {            
                currentAngle = Mathf.MoveTowards(currentAngle, stopAngle[targetIndex], speed);
                transform.rotation = Quaternion.Euler(0, 0, currentAngle);
                for (int i = 0; i < rotateObjects.Length; i++)
                    rotateObjects[i].transform.rotation = Quaternion.identity;
                if (currentAngle == stopAngle[targetIndex])
                {
                    targetIndex++;
                    if (targetIndex >= stopAngle.Count)
                    {
                        targetIndex = 0;
                        if(!isTwoWay)
                            currentAngle = stopAngle[0];
                    }
                    stopDelta = stopTime;
                }
            }
            else
            {
                stopDelta -= Time.deltaTime;
                if (stopDelta < 0)
                    stopDelta = 0;
            }
        }
	}
}
