/*
 * Builds a hanging chain of hinged sprite segments at start, running from fromObject toward
 * toObject, or straight down when none is set. Each segment gets a Rigidbody2D and a HingeJoint2D
 * tied to the previous one. toObject's hinge is then tied to the last segment, so both ends are
 * held.
 */
using UnityEngine;

public class Chain : MonoBehaviour
{
    public Rigidbody2D fromObject;
    public HingeJoint2D toObject;
    public Sprite segment1;
    public Sprite segment2;
    public int numberOfSegment;

    // Start is called before the first frame update
    void Start()
    {
        CreateChain();
    }

    void CreateChain()
    {
        Vector3 direction = Vector3.down;
        if (toObject != null)
        {
            direction = toObject.gameObject.transform.position - fromObject.transform.position;
            direction.Normalize();
        }
        // Vector2.Angle is unsigned, so it is negated for rightward directions; pointing right
        // gives -90, which turns a segment's up axis to the right.
        float angle = Vector2.Angle(direction, Vector3.up);
        if (direction.x > 0)
        {
            angle = -angle;
        }
        

        // create first level
        float segmentLength = segment2.bounds.size.y;
        GameObject seg = new GameObject();
        seg.transform.parent = fromObject.transform;
        seg.transform.localPosition = new Vector3(0, 0, -1);
        Rigidbody2D rigid = seg.AddComponent<Rigidbody2D>();
        HingeJoint2D joint = seg.AddComponent<HingeJoint2D>();
        joint.connectedBody = fromObject;
        joint.autoConfigureConnectedAnchor = false;
        // The joint sits at the bottom of its own segment and one sixth of a length above the
        // centre of the body it hangs from; length 0.6 gives (0,-0.3) and (0,0.1).
        joint.anchor = new Vector2(0, -segmentLength / 2);
        joint.connectedAnchor = new Vector2(0, segmentLength / 2 - segmentLength / 3);
        SpriteRenderer renderer = seg.AddComponent<SpriteRenderer>();
        renderer.sprite = segment2;

        // generate monkey chain
        for (int i = 1; i <= numberOfSegment; i++)
        {
            seg = new GameObject();
            seg.transform.parent = fromObject.transform;
            seg.transform.rotation = Quaternion.Euler(0, 0, angle);            
            seg.transform.localPosition = direction;
            Rigidbody2D current = seg.AddComponent<Rigidbody2D>();
            joint = seg.AddComponent<HingeJoint2D>();
            renderer = seg.AddComponent<SpriteRenderer>();
            // Odd segments use segment1 and even ones segment2, and z alternates 0 and -1 so
            // neighbours overlap in turn.
            renderer.sprite = ((i % 2 == 0) ? segment2 : segment1);
            seg.transform.localPosition = new Vector3(direction.x, direction.y, -((i+1) % 2));
            
            joint.connectedBody = rigid;
            joint.autoConfigureConnectedAnchor = false;
            joint.anchor = new Vector2(0, -segmentLength / 2);
            joint.connectedAnchor = new Vector2(0, segmentLength / 2 - segmentLength / 3);

            JointAngleLimits2D limits = new JointAngleLimits2D();
            limits.min = -20;
            limits.max = 20;
            joint.limits = limits;
            joint.useLimits = false;

            rigid = current;
            // Each later segment sits half a length further along the direction.
            direction = direction + direction.normalized * segmentLength / 2;
        }

        // With zero segments, toObject hangs straight from the first segment.
        if (toObject != null)
        {
            toObject.connectedBody = rigid;
        }
    }
}
