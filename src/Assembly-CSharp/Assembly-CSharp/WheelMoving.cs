/*
 * Rotates wheel sprites to match the distance the object has moved from its start position.
 */
using UnityEngine;

public class WheelMoving : MonoBehaviour
{
    public GameObject[] wheels;
    public GameObject[] wheelsReverted;
    Vector3 startPos;
    float wheelRadius;
    // Use this for initialization
    void Start()
    {
        wheelRadius = wheels[0].GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2;
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 dis = transform.position - startPos;
        // Rolling angle is distance over radius, in degrees; e.g. radius 0.5 moved 1 unit gives
        // -114.6 degrees.
        float angle =-Mathf.Rad2Deg * dis.magnitude / wheelRadius;
        // The sign comes from x when the motion is nearly horizontal, otherwise from y.
        if (Mathf.Abs(dis.y) <= 0.01f)
        {
            angle *= Mathf.Sign(dis.x);
        }
        else angle *= Mathf.Sign(dis.y);
        if (angle >= 360)
        {
            angle -= 360;
        }
        else if (angle <= -360)
        {
            angle += 360;
        }
        Quaternion qAngle = Quaternion.Euler(0, 0, angle);
        foreach (var wheel in wheels)
        {
            wheel.transform.rotation = qAngle;
        }
        if (wheelsReverted != null && wheelsReverted.Length > 0)
        {
            // These wheels get the opposite angle, so they spin the other way.
            qAngle = Quaternion.Euler(0, 0, -angle);
            foreach (var wheel in wheelsReverted)
            {
                wheel.transform.rotation = qAngle;
            }
        }
    }
}
