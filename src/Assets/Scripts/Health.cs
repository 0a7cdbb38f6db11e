/*
 * Accumulates damage: value counts damage taken up to maxValue, not health left. Decrease adds
 * damage and either plays the hit sound and fires OnDecrease, or at the maximum fires OnEmpty,
 * spawns CreateOnDead, activates ActiveOnDead, adds a broken-sprite effect and optionally destroys
 * the object. Each Health registers with GameManager in Start and unregisters in OnDestroy, and
 * Update scales BarObject by the fraction remaining. CreateObject describes prefabs spawned in a
 * row with a spawn chance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Health : MonoBehaviour
{
    /// <summary>
    /// 0 means undamaged and maxValue means dead.
    /// </summary>
    public float value;
    public float maxValue = 100f;
    public HealthBarEventHandler OnEmpty;
    public HealthBarEventHandler OnDecrease;

    public GameObject BarObject;
    public CreateObject[] CreateOnDead;
    public GameObject[] ActiveOnDead;

    public string soundOnDecrease;
    public string soundOnDead;
    public bool isDestroyOnDead;

    public bool isAutoBrokenEffect = true;
    private bool isAllowDecrease = true;

    void Start()
    {
        GameManager.Instance.RegisterHealthObject(this);
    }

    void OnDestroy()
    {
        GameManager.Instance.RemoveHealthObject(this);
    }

    public void DisableDecrease(float time)
    {
        isAllowDecrease = false;
        // The scheduled re-enable still fires even if DisableDecrease() without a time is called
        // before it.
        Invoke("EnableDecrease", time);
    }

    public void DisableDecrease()
    {
        isAllowDecrease = false;
    }

    public void EnableDecrease()
    {
        isAllowDecrease = true;
    }

    public float GetPercent()
    {
        // Returns the remaining health in percent: value 30 with max 100 gives 70, and a dead
        // object gives 0.
        if (value >= maxValue) return 0f;
        return 100f * (maxValue - value) / maxValue;
    }

    public void ResetValue()
    {
        value = 0;
    }

    public void Decrease(float val, Vector2 force, float time)
    {
        // These checks run at call time, and the delayed Decrease checks its own conditions again
        // after the wait.
        if (!isAllowDecrease) return;

        if (!gameObject.activeSelf)
            return;
        StartCoroutine(DecreaseAfterTime(val, force, time));
    }

    IEnumerator DecreaseAfterTime(float val, Vector2 force, float time)
    {
        yield return new WaitForSeconds(time);
        Decrease(val, force);
    }

    public void Decrease(float val, Vector2 force = default(Vector2))
    {
        if (!isAllowDecrease) return;
        // Damage is ignored on every Health, not only the player's, unless the player is Alive.
        if (PlayerController.Instance.state != PlayerState.Alive) return;

        // Once at the maximum, further hits do nothing until ResetValue.
        if (value >= maxValue) return;



        value += val;


        if (value >= maxValue)
        {
            // Overshoot is clamped; 90 + 25 with max 100 becomes 100.
            value = maxValue;

            if (OnEmpty != null)
            {
                OnEmpty.Invoke(this, force);
            }

            if (CreateOnDead != null)
            {
                CreateObject.CreateObjects(CreateOnDead, transform.position);
            }

            foreach (var g in ActiveOnDead)
            {
                g.SetActive(true);
            }

            if (soundOnDead != null && soundOnDead.Length > 0)
            {
                AudioManager.Instance.Play(soundOnDead);
            }

            if (isAutoBrokenEffect)
            {
                // The broken effect is built on a new GameObject at this position from all child
                // SpriteRenderers.
                GameObject brokenObj = new GameObject();
                brokenObj.transform.position = transform.position;
                brokenObj.AddComponent<DestroyAfterTime>().time = 1;
                brokenObj.AddComponent<SpriteBroken>().CreateParticle(5, 10, GetComponentsInChildren<SpriteRenderer>());
            }

            if (isDestroyOnDead)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {

            if (soundOnDecrease != null && soundOnDecrease.Length > 0)
            {
                AudioManager.Instance.Play(soundOnDecrease);
            }

            if (OnDecrease != null)
            {
                OnDecrease.Invoke(this, force);
            }
        }
    }

    void Update()
    {
        if (BarObject != null)
        {

            Vector3 p = BarObject.transform.localScale;
            // For example, value 25 with max 100 scales the bar to 0.75 in x.
            p.x = (maxValue - value) / maxValue;
            BarObject.transform.localScale = p;
        }
    }
}

[System.Serializable]
public partial class CreateObject
{
    public GameObject Prefab;
    public int NumberObject = 1;
    public float distance = 0.5f;
    public float randomRate = 1f;

    public static List<GameObject> CreateObjects(CreateObject o, Vector3 position)
    {
        List<GameObject> list = new List<GameObject>();
        // randomRate is the spawn chance: at 0.3 nothing spawns when the roll is below 0.7, and at
        // 1 or more the objects always spawn.
        if (o.randomRate < 1 && Random.Range(0f, 1f) < 1 - o.randomRate) return list;


        for (int i = 0; i < o.NumberObject; i++)
        {
            // Objects are spaced by distance around position using integer division. With 3
            // objects and distance 0.5 the offsets are +0.5, 0 and -0.5; with 2 objects they are
            // +0.5 and 0.
            GameObject g = GameObject.Instantiate(o.Prefab, position + (o.NumberObject / 2 - i) * o.distance * Vector3.right, Quaternion.identity) as GameObject;
            g.name = o.Prefab.name;
            list.Add(g);
        }
        return list;
    }

    public static List<GameObject> CreateObjects(CreateObject[] array, Vector3 position)
    {
        List<GameObject> list = new List<GameObject>();
        foreach (var o in array)
        {
            list.AddRange(CreateObject.CreateObjects(o, position));
        }
        return list;
    }
}
