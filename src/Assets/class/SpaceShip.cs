/*
 * Enemy that hovers at a horizontal offset from the camera while drifting up and down within
 * moveRangeY. FixedUpdate runs only while the player is alive. It alternates random spells of 2 to
 * 4 seconds between holding height and moving toward the top or bottom of the range, and it eases
 * its offset toward a point 2 units inside the right edge of the screen. Damage callbacks from
 * Health first show a fire effect, then set the effect's level from the health percent.
 */
using UnityEngine;

public class SpaceShip : EnemyBase 
{
    public float[] moveRangeY = new float[] { 0, 3 };
    public float distance;
    public FireEffect damageEffect;

    private float timeMoveY = 4;
    private float target;
    private float timeAttack;
    private int moveAction;
    // Use this for initialization
    void Start () 
	{
        float height = 2 * Camera.main.orthographicSize;
        float width = height * Camera.main.aspect;
        // Example: an orthographic size of 5 at 16:9 gives a width of about 17.8, so target is
        // about 6.9 and the ship starts at 1.5 times 8.9, about 13.3, off screen.
        target = width / 2 - 2.0f;
        distance = 1.5f * width / 2;

        Health health = GetComponent<Health>();
        health.OnDecrease = OnDecrease;
    }

    private void OnDecrease(Health h, Vector2 force)
    {
        if(damageEffect != null)
        {
            // fire damage show
            if(damageEffect.gameObject.activeSelf == false)
                damageEffect.gameObject.SetActive(true);
            else
            {
                damageEffect.SetLevel(h.GetPercent());
            }
        }
    }

    void FixedUpdate()
    {
        if (PlayerController.Instance == null ||  PlayerController.Instance.state != PlayerState.Alive)
            return;

        float y = transform.position.y;
        if (timeMoveY > 0)
        {
            timeMoveY -= Time.deltaTime;
            if(moveAction == 1)
                y = Mathf.MoveTowards(y, moveRangeY[1], 0.2f);
            else if(moveAction == 2)
                y = Mathf.MoveTowards(y, moveRangeY[0], 0.2f);
        }
        else
        {
            timeMoveY = Random.Range(2, 5);
            if(moveAction == 1 || moveAction == 2)
            {
                moveAction = 0;
            }
            else if(moveAction == 0)
            {
                // Coming out of a pause, the ship heads to the bottom when it is above it and
                // otherwise to the top.
                if(y > moveRangeY[0])
                    moveAction = 2;
                else
                    moveAction = 1;
            }
        }

        if(timeAttack <= 10)
        {
            distance = Mathf.MoveTowards(distance, target, 0.1f);
            timeAttack += Time.deltaTime;
        }
        else
        {
            distance = Mathf.MoveTowards(distance, target, 0.1f);
            if (Mathf.Abs(distance - target) <= 0.01f)
                timeAttack = 0;
        }
        
        transform.position = new Vector3(Camera.main.transform.position.x + distance, y, 0);
    }
}
