/*
 * Drives a 2D vehicle that a player-controlled rigidbody can board. EnterCar seats the driver
 * under driverPos with its physics and collider switched off, and StartDrive then sets
 * isFollowDriver so FixedUpdate pushes the car and pins the driver in place. ExitCar or
 * ExitDeadCar undo the seating and restore the driver's saved z. Each physics step FixedUpdate
 * also decides whether the car is grounded and spins the wheel sprites from the distance
 * travelled. Health losses scale a fire effect, and emptying the health ejects the driver.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public GameObject[] wheels;
    public bool isFollowDriver;
    public bool isRight;
    public GameObject driverPos;
    public FireEffect damageEffect;

    Rigidbody2D driver;

    private Rigidbody2D body;
    private float zPlayer;
    private Health health;
    private float wheelAngle;
    private float currentX;

    public bool isAutoCar;
    public float[] rotateRange;
    public GameObject shield;

    private const string carSound = "car-engine";    
    private Gun gun;
    private Animator animator;
    private bool isGround;
    private float wheelRadius;
    public float speed;
    private float inertial;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        // Half the wheel sprite's width is used as the rolling radius, both for the ground ray
        // length and for turning distance into wheel angle.
        wheelRadius = wheels[0].GetComponent<SpriteRenderer>().sprite.bounds.size.x/2;
        health = GetComponent<Health>();

        if (health != null)
        {
            health.OnEmpty += OnExplode;
            health.OnDecrease = OnDecrease;
        }
        animator = GetComponent<Animator>();
        gun = GetComponentInChildren<Gun>();

        // Seeds the last-seen x so the first grounded step turns the wheels only by real movement.
        currentX = transform.position.x;

        if (shield != null)
        {
            shield.SetActive(false);
        }
    }

    /// <summary>
    /// The first hit only switches the effect on; later hits set its size from a 0..1 fraction,
    /// e.g. 40 percent health gives level 0.4.
    /// </summary>
    private void OnDecrease(Health h, Vector2 force)
    {
        if (damageEffect != null)
        {
            if (damageEffect.gameObject.activeSelf == false)
            {
                damageEffect.gameObject.SetActive(true);
            }
            else
            {
                if (isAutoCar)
                {
                    // sync with player
                    damageEffect.SetLevel(PlayerController.Instance.GetHealthPercent() / 100f);
                }
                else
                {
                    damageEffect.SetLevel(h.GetPercent() / 100f);
                }
            }
        }
    }

    private void OnExplode(Health h, Vector2 force)
    {
        // Only a car that is being driven reacts to running out of health, and an auto car also
        // deals the player its full max health as damage.
        if (isFollowDriver)
        {
            ExitDeadCar();
            if (isAutoCar)
            {
                Health playerHealth = PlayerController.Instance.GetComponent<Health>();
                playerHealth.Decrease(playerHealth.maxValue, Vector3.up);
            }
        }
    }

    public void DisableShield()
    {    
        this.shield.SetActive(false);

        Health[] healthComponent = GetComponentsInChildren<Health>();
        foreach (Health health in healthComponent)
        {
            health.EnableDecrease();
        }
    }

    /// <summary>
    /// Blocks damage on every Health in this object and its children; DisableShield reverses both
    /// steps.
    /// </summary>
    public void EnableShield()
    {
        this.shield.SetActive(true);

        Health[] healthComponent = GetComponentsInChildren<Health>();
        foreach (Health health in healthComponent)
        {
            health.DisableDecrease();
        }
    }

    void ExitDeadCar()
    {
        // Does nothing unless someone is seated; the driver gets back its z, physics and collider
        // and is pushed up with a force of 600.
        if (driver == null)
        {
            return;
        }
        isFollowDriver = false;
        Vector3 pos = driver.transform.position;
        pos.z = zPlayer;
        driver.transform.parent = null;
        driver.transform.rotation = Quaternion.identity;
        driver.transform.position = pos;
        driver.isKinematic = false;
        driver.gameObject.GetComponent<Collider2D>().enabled = true;
        driver.AddForce(600 * Vector3.up);

        PlayerController.Instance.ExitCar();
        ControlButtons.Instance.ExitCar();
        AudioManager.Instance.StopLongEffect(carSound);
    }

    /// <summary>
    /// The seated driver's collider is off, so triggers the car hits are handed to the player
    /// controller, while a Dead-tagged trigger ejects the driver.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Dead")
        {
            ExitDeadCar();
        }
        else
        {
            PlayerController.Instance.ProcessTrigger(collider);
        }
    }

    public void EnterCar(Rigidbody2D driver)
    {
        driver.gameObject.GetComponent<Collider2D>().enabled = false;

        // The car's z is put 3 below the driver's, and the driver's own z is saved in zPlayer so
        // that exiting can restore it.
        Vector3 pos = transform.position;
        pos.z = driver.transform.position.z - 3;
        transform.position = pos;

        this.driver = driver;
        zPlayer = driver.transform.position.z;

        pos = driverPos.transform.position;
        driver.transform.position = pos;
        // The driver keeps its scale size but faces by the car's x sign, flipped when isRight is
        // false; car scale x -1 with isRight true gives the driver -|x|.
        driver.transform.localScale = new Vector3(
            Mathf.Sign(transform.localScale.x) * (isRight?1:-1) * Mathf.Abs(driver.transform.localScale.x), 
           driver.transform.localScale.y, driver.transform.localScale.z);
        driver.isKinematic = true;
       driver.transform.parent = driverPos.transform;

        if (isAutoCar)
        {            
            ControlButtons.Instance.ChangeToRacingCar();
        }
        else
        {
            PlayerController.Instance.GetComponent<Health>().DisableDecrease();
            ControlButtons.Instance.ShowHideEnterCar(false);
        }
    }

    /// <summary>
    /// Must follow EnterCar, because once isFollowDriver is set FixedUpdate writes to the driver's
    /// velocity.
    /// </summary>
    public void StartDrive()
    {
        isFollowDriver = true;
        AudioManager.Instance.PlayLongEffect(carSound);
    }

    /// <summary>
    /// A manual car stores the speed for FixedUpdate's push; an auto car ignores it and pans the
    /// camera instead.
    /// </summary>
    public void MoveLeft(float speed)
    {
        if (isAutoCar == false)
        {
            this.speed = speed;
        }
        else
        {
            CameraController.Instance.MoveLeft();
        }
    }

    public void MoveRight(float speed)
    {
        if (isAutoCar == false)
        {
            this.speed = speed;
        }
        else
        {
            CameraController.Instance.MoveRight();
        }
    }

    /// <summary>
    /// Needs a seated driver; it also restores player damage and stops the car dead.
    /// </summary>
    public void ExitCar()
    {
        isFollowDriver = false;
        PlayerController.Instance.GetComponent<Health>().EnableDecrease();

        Vector3 pos = driver.transform.position;
        pos.z = zPlayer;
        driver.transform.parent = null;
        driver.transform.rotation = Quaternion.identity;
        driver.transform.position = pos;
        driver.isKinematic = false;
        driver.gameObject.GetComponent<Collider2D>().enabled = true;
        driver = null;

        body.velocity = Vector2.zero;
        ControlButtons.Instance.ExitCar();
        speed = 0;
    }

    public void SetFire(float vertical, float horizontal)
    {
        if (animator != null && gun != null)
        {
            animator.SetFloat("Vertical", vertical);
            animator.SetFloat("Horizontal", horizontal);
            // Inputs under 0.01 on both axes count as released and stop the gun.
            if (Mathf.Abs(vertical) >= 0.01f || Mathf.Abs(horizontal) >= 0.01f)
            {
                gun.Fire();
            }
            else
            {
                gun.Stop();
            }
        }
    }

    public void Jump()
    {
        if (isGround)
        {
            body.AddForce(1800 * Vector2.up);
            body.AddTorque(300);
        }
    }
    
    private void FixedUpdate()
    {
        // Tilt is clamped only when exactly two bounds are given, as min then max degrees.
        if (rotateRange != null && rotateRange.Length == 2)
        {
            body.rotation = Mathf.Clamp(body.rotation, rotateRange[0], rotateRange[1]);
        }

        isGround = false;
        foreach (var wheel in wheels)
        {
            // One wheel with ground within radius plus 0.3 below it, on Default or Ground, is
            // enough.
            if (Physics2D.Raycast(wheel.transform.position, Vector3.down, wheelRadius + 0.3f, LayerMask.GetMask("Default", "Ground")))
            {
                isGround = true;
                break;
            }
        }

        if (isFollowDriver)
        {
            // An auto car holds 9 units per second even in the air; a manual car is pushed only
            // when grounded, with force 5·mass·speed, an acceleration of 5·speed whatever its
            // mass.
            if (isGround || isAutoCar)
            {
                if (isAutoCar)
                {
                    body.velocity = new Vector2(9, body.velocity.y);
                    inertial = isRight ? -10 : 10;
                }
                else
                {
                    body.AddForce(5 * body.mass * speed * Vector3.right);                    
                }
            } else
            {
                inertial = isRight ? -10 : 10;
            }
            driver.velocity = Vector2.zero;
        }

        if (isGround)
        {
            // Moving 0.1 right on radius 0.5 gives -0.2 rad, about -11.5 degrees, so the wheels
            // turn clockwise.
            float angle = -Mathf.Rad2Deg * (transform.position.x - currentX) / wheelRadius;
            currentX = transform.position.x;
            inertial = angle;

            wheelAngle += angle;
            if (wheelAngle >= 360)
            {
                wheelAngle = wheelAngle - 360;
            } else if (wheelAngle <= -360)
            {
                wheelAngle = wheelAngle + 360;
            }
            Quaternion q = Quaternion.Euler(0, 0, wheelAngle);
            foreach (var wheel in wheels)
            {                
                wheel.transform.rotation = q;
            }
        } else
        {
            foreach (var wheel in wheels)
            {
                // Airborne wheels keep spinning at the last rate, which decays by 1 degree per
                // step, so 10 stops after 10 steps; currentX keeps up so landing adds no jump.
                wheel.transform.Rotate(0, 0, inertial);
            }
            inertial = Mathf.MoveTowards(inertial, 0, 1);
            currentX = transform.position.x;
        }
    }
}
