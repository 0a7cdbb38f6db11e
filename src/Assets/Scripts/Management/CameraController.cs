/*
 * Keeps the camera at a horizontal offset from the player and eases it vertically so the player
 * stays inside a margin band. It only does this while isRunning is set and the player is Alive or
 * ArrivalWait. ChangePlayerToLeft, MoveLeft and MoveRight set a target offset, which LateUpdate
 * approaches by 0.1 units per frame. Shake adds a decaying jitter that alternates direction. Start
 * needs PlayerController.Instance to exist.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    private static CameraController _Instance;
    public static CameraController Instance
    {
        get
        {
            return _Instance;
        }
    }
	public bool isFollowUp = true;
	public float moveLeftRange = 1f;
	public float marginY = 0.3f;
	public bool isRunning = true;
	
    public CameraController()
    {
        _Instance = this;
    }
    
	float offsetX;
    Vector2 shake;
    bool isSkaking = false;

    float targetY;
	// Use this for initialization
	void Start () {
		// LateUpdate eases this offset toward targetX, which stays 0 until ChangePlayerToLeft,
		// MoveLeft or MoveRight sets it.
		offsetX = PlayerController.Instance.transform.position.x - transform.position.x;
        // orthographicSize is half the view height, so the sizeY/2 used below is a quarter of the
        // view height.
        sizeY = GetComponent<Camera>().orthographicSize;
        targetY = transform.position.y;
        
    }
    
    public void SetTargetY(float d)
	{
		targetY = PlayerController.Instance.transform.position.y + d;
	}

    public void ChangePlayerToLeft()
    {
        // Puts the player two units from the left edge. For example, size 5 and aspect 16/9 give a
        // width of about 17.78 and an offset of about -6.89, so the camera centre sits 6.89 right
        // of the player.
        float height = 2 * UnityEngine.Camera.main.orthographicSize;
        float width = height * UnityEngine.Camera.main.aspect;
        offsetX = 2f - width / 2f;
        xCenter = offsetX;
        targetX = offsetX;
    }

    float xCenter;
	float targetX;
    float sizeY;
    public void MoveLeft()
    {
		// The guards keep targetX within xCenter ± moveLeftRange. With a range of 1, a second
		// MoveLeft from the centre returns without changing anything.
		if(targetX <= xCenter - moveLeftRange)
        {
            return;
        }
		targetX -= moveLeftRange;
    }
    
    public void MoveRight()
    {
		if(targetX >= xCenter + moveLeftRange)
        {
			return;
        }
		targetX += moveLeftRange;
	}

    public void Shake()
    {
        shake = new Vector2(0.5f, 0.5f);
        isSkaking = true;
    }

    void ShakeCamera(ref Vector3 pos)
    {
        if (isSkaking)
        {
            pos.x += shake.x;
            pos.y += shake.y;
            // Each frame the offset flips sign and shrinks by 0.01: +0.5, -0.49, +0.48 and so on.
            // It stops after about 47 frames, when each axis reaches 0.03 and the magnitude falls
            // to about 0.042.
            shake.x = -(shake.x - Mathf.Sign(shake.x) * 0.01f);
            shake.y = -(shake.y - Mathf.Sign(shake.y) * 0.01f);
            if (shake.magnitude <= 0.05)
            {
                shake = Vector2.zero;
                isSkaking = false;
            }
        }
    }

    void LateUpdate()
    {
        if (PlayerController.Instance == null)
        {
            return;
        }
        
        if (isRunning)
        {

            if (PlayerController.Instance.state == PlayerState.Alive ||
               PlayerController.Instance.state == PlayerState.ArrivalWait)
            {
                Vector3 pos = transform.position;

                // The offset approaches its target by 0.1 per frame and snaps once within 0.1, so
                // a one-unit change takes about ten frames.
                if (Mathf.Abs(offsetX - targetX) > 0.1f)
                {
                    offsetX = Mathf.MoveTowards(offsetX, targetX, 0.1f);
                }
                else
                {
                    offsetX = targetX;
                }

                Vector3 playerPos = PlayerController.Instance.transform.position;
                pos.x = playerPos.x - offsetX;
                ShakeCamera(ref pos);

                if (isFollowUp)
                {
                    // In follow-up mode, both branches aim to put the player on the lower band
                    // line, leaving room above. For example, sizeY 5 and marginY 0.3 give target =
                    // player + 2.2.
                    if (pos.y + sizeY / 2f - marginY < playerPos.y)
                    {
                        targetY = playerPos.y + sizeY / 2f - marginY; // follow up
                    }
                    else if (pos.y - sizeY / 2f + marginY > playerPos.y)
                    {
                        targetY = playerPos.y + sizeY / 2f - marginY; // follow down
                    }
                }
                else {
                    // This mode puts the player on the upper band line (target = player - 2.2 in
                    // the same example). It retargets as soon as the player drops below the camera
                    // centre.
                    if (pos.y + sizeY / 2f - marginY < playerPos.y)
                    {
                        targetY = playerPos.y - sizeY / 2f + marginY;
                    }
                    else if (pos.y > playerPos.y)
                    {
                        targetY = playerPos.y - sizeY / 2f + marginY; // follow down
                    }
                }


                // Vertical movement is capped at 0.2 units per frame.
                pos.y = Mathf.MoveTowards(pos.y, targetY, 0.2f);
                transform.position = pos;
            }

        }
	}
}
