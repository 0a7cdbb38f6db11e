/*
 * While active, either spins the object steadily or turns it once from fromArg to toArg by speed
 * degrees per frame. Equal angles select endless spinning. Otherwise it stops within one degree of
 * toArg, deactivates and stops the activation sound.
 */
using UnityEngine;

public class RotateObject : TriggerActive 
{
    public float speed = 5.0f;    
    public float fromArg;
    public float toArg;
    bool isFullRotate;
	// Use this for initialization
	void Start () 
	{
       isFullRotate = !(fromArg != toArg);
	}

	// Update is called once per frame
	 void Update () 
	{
	    if(isActive)
        {
            if(isFullRotate)
                transform.Rotate(Vector3.forward, speed);
            else
            {
                
                if(Mathf.Abs(fromArg - toArg) <= 1)
                {
                    fromArg = toArg;
                    isActive = false;                    
                    AudioManager.Instance.StopLongEffect(activeSound);
                }
                transform.rotation = Quaternion.Euler(0, 0, fromArg);
                fromArg = Mathf.MoveTowards(fromArg, toArg, speed);
            }
        }
	}
}
