/*
 * Keeps this object at its starting horizontal offset from the main camera, moving it after the
 * camera in LateUpdate, while the player is alive. When maxMoveY is above 0 it also follows
 * vertically: if the camera gap drops below the start offset or exceeds maxMoveY, it retargets to
 * the start offset, moves 0.2 per frame and snaps within 0.1.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    Vector2 offset, shake;
    bool isSkaking;

    public float maxMoveY = 0;

    private float targetY;


    void Start()
    {
        offset = Camera.main.transform.position - transform.position;
    }

    
    private void LateUpdate()
    {
        if (PlayerController.Instance.state != PlayerState.Alive)
        {
            return;
        }

        Vector3 cameraPos = Camera.main.transform.position;
        Vector3 targetPos = transform.position;
        targetPos.x = cameraPos.x - offset.x;
        if (maxMoveY > 0)
        {
            if ((cameraPos.y - targetPos.y) < offset.y)
            {
                targetY = cameraPos.y - offset.y;
            }
            else if ((cameraPos.y - targetPos.y) > this.maxMoveY)
            {
                targetY = cameraPos.y - offset.y;
            }
            targetPos.y = Mathf.MoveTowards(targetPos.y, targetY, 0.2f);
            if (Mathf.Abs(targetPos.y - targetY) <= 0.1f)
            {
                targetPos.y = targetY;
            }
        }

        transform.position = targetPos;
    }
}
