/*
 * Moves the camera when activated. With no track points, it applies the camera's target height and
 * follow direction at once and destroys itself. With track points, OnActive freezes camera
 * following, hides controls and idles the player. Update then glides the camera to each point in
 * turn, pausing pauseTime at each, and returns to the saved start position. Finally it restores
 * controls and following, applies the same target settings and destroys itself.
 */
using UnityEngine;

public class TriggerCamera : TriggerActive
{
    public bool isDown = false;
    public GameObject[] trackPos;
    public float distance = 3f;
    public float pauseTime = 0;
    Vector3 currentPos;
    float pausingTime = 0;
    int index = 0;
    /// <summary>
    /// Does not call the base method, so activeDelay and activeSound have no effect here.
    /// </summary>
    public override void OnActive(Collider2D collider)
    {
        if (activeOnce && collider != null)
        {
            Destroy(collider.gameObject);
        }
        if (trackPos == null || trackPos.Length == 0)
        {
            CameraController.Instance.SetTargetY(distance);
            CameraController.Instance.isFollowUp = !isDown;
            Destroy(gameObject);
        }
        else
        {
            if (index >= 0)
            {
                CameraController.Instance.isRunning = false;
                ControlButtons.Instance.gameObject.SetActive(false);
                currentPos = CameraController.Instance.transform.position;
                PlayerController.Instance.Idle();
            }

        }
        isActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isActive) return;
        if (trackPos != null && trackPos.Length > 0)
        {
            if (pausingTime > 0)
            {
                pausingTime -= Time.deltaTime;
                return;
            }
            // An index of -1 marks the return leg back to the camera position saved in OnActive.
            Vector2 target = index >= 0 ? trackPos[index].transform.position : (Vector2)currentPos;
            Vector2 currentPosition = CameraController.Instance.transform.position;

            // Fixed step of 0.1 units per frame, so the glide speed follows the frame rate.
            currentPosition = Vector2.MoveTowards(currentPosition, target, 0.1f);

            CameraController.Instance.transform.position = new Vector3(currentPosition.x, currentPosition.y, CameraController.Instance.transform.position.z);
            float disToTarget = Vector2.Distance(currentPosition, target);
            if (disToTarget <= 0.01f)
            {
                if (index >= 0)
                {
                    pausingTime = this.pauseTime;
                    index++;
                    // After the last point, the index switches to the return leg.
                    if (index >= trackPos.Length)
                    {
                        index = -1;
                    }
                }
                else
                {
                    ControlButtons.Instance.gameObject.SetActive(true);
                    CameraController.Instance.SetTargetY(distance);
                    CameraController.Instance.isFollowUp = !isDown;
                    CameraController.Instance.isRunning = true;
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
