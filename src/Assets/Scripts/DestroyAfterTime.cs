/*
 * Counts down time seconds after start or each enable, then destroys the object or, with
 * isInActived, only deactivates it. Because OnEnable restarts the countdown, it runs again on
 * reactivation. A time of zero or below never fires.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public bool isInActived;
    public float time = -1;

    private float waitTime = -1;

    // Start is called before the first frame update
    void Start()
    {
        if (time >= 0)
        {
            waitTime = time;
        }
    }

    void OnEnable()
    {
        waitTime = time;
    }

    void DestroyMe()
    {
        if (isInActived)
        {
            this.gameObject.SetActive(false);
        } else
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                DestroyMe();
                waitTime = -1;
            }
        }
    }
}
