/*
 * Turns this object's local z angle from its starting value toward toAngle, in proportion to how
 * far another rigidbody has turned since Start. Turning by maxByAngle reaches toAngle fully, and
 * the Lerp clamps beyond that.
 */
using UnityEngine;

public class RotateByOther : MonoBehaviour 
{
    public Rigidbody2D rotateBy;
    public float maxByAngle = 720;
    public float toAngle = 90;

    private float rotateAngle;
    private float byAngle;
    

	// Use this for initialization
	void Start () 
    {
        rotateAngle = transform.localRotation.eulerAngles.z;
        byAngle = rotateBy.rotation;
	}

	// Update is called once per frame
	void Update () 
    {
        float rotate = Mathf.Abs(rotateBy.rotation - byAngle);
        transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(rotateAngle, toAngle, rotate / maxByAngle));
	}
}
