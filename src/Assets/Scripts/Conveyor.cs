/*
 * Runs a conveyor belt between two gears. Init sizes the loop and creates the links, and after
 * that Rotate places the chain sprites in world space around gear1 and gear2 each frame, advancing
 * them from gear1's speed. A body touching the belt is carried along each physics step and pushed
 * as it leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Conveyor : MonoBehaviour
{
    public RotateObject gear1, gear2;
    public Sprite chainSprite;

    private float distance, length;
    private float gearDistance;
    private float circleLength;
    private float circleRadius;
    private float chainWidth;

    private Rigidbody2D attachedRigid;

    private List<GameObject> chains = new List<GameObject>();

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the latest colliding body is carried; one without a Rigidbody2D leaves null, so
        // nothing moves.
        attachedRigid = collision.collider.GetComponent<Rigidbody2D>();
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (attachedRigid != null)
        {
            // On leaving, the body is pushed from gear2 toward gear1 with a force of speed·100.
            Vector3 force = gear1.transform.position - gear2.transform.position;
            force = force.normalized * gear1.speed * 100;
            attachedRigid.AddForce(force);
            attachedRigid = null;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    void Init()
    {
        circleRadius = gear1.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        gearDistance = Vector2.Distance(gear1.transform.position, gear2.transform.position);

        length = 2 * gearDistance;
        circleLength = Mathf.PI * circleRadius;
        length += 2 * circleLength;
        chainWidth = chainSprite.bounds.size.x;
        int numberOfChain = Mathf.RoundToInt(length / chainWidth);

        for (int i = 0; i < numberOfChain; i++)
        {
            GameObject newChain = new GameObject("c" + i.ToString());
            chains.Add(newChain);
            newChain.AddComponent<SpriteRenderer>().sprite = chainSprite;
            newChain.transform.SetParent(transform);
        }
        // The spacing is refit so that the rounded link count closes the loop exactly.
        chainWidth = length / numberOfChain;

        Rotate();
    }

    void Rotate()
    {
        float dist = distance;
        dist %= length;
        if (dist < 0) dist += length;
        for (int i = 0; i < chains.Count; i++)
        {
            if (dist >= 0 && dist <= gearDistance)
            {
                chains[i].transform.rotation = Quaternion.identity;
                // The top run starts at gear1 and heads right, and the bottom run heads back left
                // from gear2.
                chains[i].transform.position = gear1.transform.position + Vector3.up * circleRadius + Vector3.right * dist;
            }
            else if (dist >= (gearDistance + circleLength) && dist <= (2* gearDistance + circleLength))
            {
                chains[i].transform.rotation = Quaternion.identity;
                chains[i].transform.position = gear2.transform.position + Vector3.down * circleRadius + Vector3.left * (dist - gearDistance - circleLength);
            }
            else if (dist > gearDistance && dist < (gearDistance + circleLength))
            {
                float newDist = dist - gearDistance;
                float angle = Mathf.PI * newDist / circleLength;
                // Angle 0..π goes from gear2's top round to its bottom; the last section goes
                // round gear1 from bottom to top.
                chains[i].transform.position = gear2.transform.position + new Vector3(circleRadius * Mathf.Sin(angle), circleRadius * Mathf.Cos(angle) );


                chains[i].transform.rotation = Quaternion.Euler(0, 0, 180 - Mathf.Rad2Deg * angle);
            } else
            {
                float newDist = dist - 2 * gearDistance - circleLength;
                float angle = Mathf.PI * newDist / circleLength;
                chains[i].transform.position = gear1.transform.position + new Vector3(- circleRadius * Mathf.Sin(angle), - circleRadius * Mathf.Cos(angle));

                chains[i].transform.rotation = Quaternion.Euler(0, 0, 180 - Mathf.Rad2Deg * angle);
            }

            dist += chainWidth;
            if (dist > length)
            {
                dist -= length;
            }
        }

        // The advance is the arc a radius-r gear covers turning by speed degrees: r 0.5 and speed
        // 2 give π·0.5·2/180 ≈ 0.0175 per frame.
        distance -= circleLength * gear1.speed / 180;
    }

    void MoveObject()
    {
        if (attachedRigid != null)
        {            
            // Carries the body left by that same amount per physics step, while the links advance
            // once per rendered frame.
            attachedRigid.MovePosition(attachedRigid.transform.position + circleLength * gear1.speed / 180 * Vector3.left);
        }
    }

    private void Update()
    {
        Rotate();
    }

    private void FixedUpdate()
    {
        MoveObject();
    }
}
