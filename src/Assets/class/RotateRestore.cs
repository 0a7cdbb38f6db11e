/*
 * Lets a rigidbody be turned by collisions, then rotates it back to zero once collisions stop.
 * Each hit starts or extends a one-second quiet window, run by the StopCollision coroutine. After
 * the window ends, Update eases the rotation back at a speed that ramps up toward 5 degrees per
 * frame. While it is being checked, the rotation is clamped to plus or minus maxAngle, and the
 * creak sound plays every 10 degrees of turn.
 */
using UnityEngine;
using System.Collections;

public class RotateRestore : MonoBehaviour 
{
    public float maxAngle = 720;
    public string rotateSound = "creaking";

    private bool isCollision;
    private bool isCheck;

    private Rigidbody2D body;
    private float speed;
    private float currentAngle;
    private float stopTime;
	// Use this for initialization
	void Start () 
	{
        body = GetComponent<Rigidbody2D>();
	}
    
    void OnCollisionEnter2D(Collision2D collision)
    {        
        isCollision = true;
        isCheck = true;
        // A running countdown is reset to one second instead of starting a second coroutine.
        if (stopTime > 0)
            stopTime = 1;
        else
            StartCoroutine(StopCollision(1));
    }

    IEnumerator StopCollision(float time)
    {
        stopTime = time;
        while(stopTime > 0)
        {
            stopTime -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }
        isCollision = false;
        speed = 0;
    }
	
	// Update is called once per frame
	void Update () 
	{
        if(isCheck)
        {
            if (isCollision == false)
            {
                if (Mathf.Abs(body.rotation) > 0.01f)
                {
                    speed = Mathf.MoveTowards(speed, 5, 0.01f);
                    body.rotation = Mathf.MoveTowards(body.rotation, 0, speed);
                }
                else
                {
                    body.rotation = 0;
                    isCheck = false;
                }
            }
        }
        if (isCheck)
        {
            if (rotateSound.Length > 0 && Mathf.Abs(currentAngle - body.rotation) >= 10)
            {
                currentAngle = body.rotation;
                AudioManager.Instance.Play(rotateSound, 1);
            }

            if (Mathf.Abs(body.rotation) >= maxAngle)
                body.rotation = Mathf.Sign(body.rotation) * maxAngle;
        }
	}
}
