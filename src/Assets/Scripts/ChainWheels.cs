/*
 * Lays chain-link sprites in a loop around two wheels and moves them each physics step. Init makes
 * a Chains holder at the wheels' midpoint and enough links to fill the loop. Rotate then places
 * each link along the loop, taking its phase from wheel1's world x, so the links slide as the
 * wheels move sideways.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChainWheels : MonoBehaviour
{
    public GameObject wheel1, wheel2;
    public Sprite chainSprite;

    private float distance, length;
    private float gearDistance;
    private float circleLength;
    private float circleRadius;
    private float chainWidth;

    private GameObject parent;

    private List<GameObject> chains = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    void Init()
    {
        parent = new GameObject("Chains");
        parent.transform.SetParent(transform);
        parent.transform.position = (wheel1.transform.position + wheel2.transform.position) / 2;

        circleRadius = wheel1.GetComponent<SpriteRenderer>().bounds.size.x / 2;        
        gearDistance = Vector2.Distance(wheel1.transform.position, wheel2.transform.position);

        // Loop length is two straights plus two half circles: gap 4 and radius 1 give 8 + 2π ≈
        // 14.28.
        length = 2 * gearDistance;
        circleLength = Mathf.PI * circleRadius;
        length += 2 * circleLength;
        chainWidth = chainSprite.bounds.size.x;
        // The link count is rounded, and the spacing is then refit so the links close the loop
        // exactly; width 0.5 gives 29 links 0.4925 apart.
        int numberOfChain = Mathf.RoundToInt(length / chainWidth);

        for (int i = 0; i < numberOfChain; i++)
        {
            GameObject newChain = new GameObject("c" + i.ToString());
            chains.Add(newChain);
            newChain.AddComponent<SpriteRenderer>().sprite = chainSprite;
            newChain.transform.SetParent(parent.transform);
            
        }
        chainWidth = length / numberOfChain;

        Rotate();
    }

    void Rotate()
    {
        float dist = wheel1.transform.position.x;
        // C# % keeps the sign, so a negative result is shifted up into 0..length.
        dist %= length;
        if (dist < 0) dist += length;
        for (int i = 0; i < chains.Count; i++)
        {
            // 0..gap runs left to right along the top, the next half circle goes round the right
            // wheel, the next gap runs back along the bottom, and the rest goes round the left
            // wheel.
            if (dist >= 0 && dist <= gearDistance)
            {
                chains[i].transform.localRotation = Quaternion.identity;
                chains[i].transform.localScale = new Vector3(1, 1, 1);
                chains[i].transform.localPosition = Vector3.up * circleRadius + Vector3.right * dist - gearDistance / 2 * Vector3.right;
            }
            else if (dist >= (gearDistance + circleLength) && dist <= (2 * gearDistance + circleLength))
            {
                chains[i].transform.localScale = new Vector3(1, 1, 1);
                chains[i].transform.localRotation = Quaternion.identity;
                chains[i].transform.localPosition = Vector3.down * circleRadius + Vector3.left * (dist - gearDistance - circleLength) + gearDistance / 2 * Vector3.right;
            }
            else if (dist > gearDistance && dist < (gearDistance + circleLength))
            {
                float newDist = dist - gearDistance;
                // Arc distance maps to 0..π, and the offset (r·sin, r·cos) starts at the wheel
                // top, reaches the right side at π/2 and the bottom at π.
                float angle = Mathf.PI * newDist / circleLength;
                chains[i].transform.localPosition = gearDistance / 2 * Vector3.right + new Vector3(circleRadius * Mathf.Sin(angle), circleRadius * Mathf.Cos(angle));


                chains[i].transform.localRotation = Quaternion.Euler(0, 0, 180 - Mathf.Rad2Deg * angle);
                chains[i].transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                float newDist = dist - 2 * gearDistance - circleLength;
                float angle = Mathf.PI * newDist / circleLength;
                chains[i].transform.localPosition = -gearDistance / 2 * Vector3.right + new Vector3(-circleRadius * Mathf.Sin(angle), -circleRadius * Mathf.Cos(angle));

                chains[i].transform.localRotation = Quaternion.Euler(0, 0, 180 - Mathf.Rad2Deg * angle);
                // Links on the left half circle are also flipped on y.
                chains[i].transform.localScale = new Vector3(1, -1, 1);
            }

            dist += chainWidth;
            if (dist > length)
            {
                dist -= length;
            }
        }

    }

    private void FixedUpdate()
    {
        Rotate();
    }
}
