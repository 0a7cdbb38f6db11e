/*
 * Spawns one randomly chosen CreateObject at its own position every TimeToSpawn seconds, but only
 * while the player exists and is alive.
 */
using System;
using UnityEngine;

public class TimeSpawner : MonoBehaviour
{

    float currentTime = 0;
    public CreateObject[] Objects;
    public float TimeToSpawn = 10f;
    public int count = -1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerController.Instance == null || PlayerController.Instance.state != PlayerState.Alive) return;
        if (currentTime >= TimeToSpawn)
        {
            currentTime = 0;
            if(count>0)
                count--;
            int i = UnityEngine.Random.Range(0, Objects.Length);
            CreateObject.CreateObjects(Objects[i], transform.position);
        }

        // A negative count spawns forever. A positive count allows that many spawns, e.g. 3 stops
        // after three because the timer freezes at 0.
        if (count<0 || count > 0)
        {
            currentTime += Time.deltaTime;
        }
    }
}
