/*
 * Runs a stage as a sequence of spawn waves. Each StageNode holds timed StageObjects. Every frame,
 * Update ticks the current node's timers through Create at the player's position. When IsFinished
 * reports that the tracked spawns are gone, Update advances to the next node and raises
 * OnFinishedNode, or, after the last node, raises OnFinished and destroys the stage. Init must run
 * first: with a vehiclePrefab it stages a five-second car-entry intro before the first node
 * starts, and without one it starts immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class StageNode
{
    public StageObject[] Objects;
    private bool isGenerated = false;

    // All generated but not dead entites in Node
    List<GameObject> listGenerated = new List<GameObject>();

    public void Create(Vector3 pos)
    {
        for (int i = 0; i < Objects.Length; i++)
        {
            var stageObject = Objects[i];
            // Once a one-shot object has fired, its timeCount sits at time + 1 and fails this
            // test, so it never spawns again; e.g. with time 2 it fires on the first frame past 2
            // and is parked at 3.
            if (stageObject.timeCount <= stageObject.time)
            {
                stageObject.timeCount += Time.deltaTime;
                if (stageObject.timeCount > stageObject.time)
                {
                    if (stageObject.loop)
                    {
                        // Looping spawns are not added to listGenerated, so they never keep the
                        // node open; resetting to 0 makes them fire every time seconds.
                        CreateObject.CreateObjects(stageObject.Object, pos);
                        stageObject.timeCount = 0;
                        isGenerated = true;
                    }
                    else
                    {
                        listGenerated.AddRange(CreateObject.CreateObjects(stageObject.Object, pos));
                        stageObject.timeCount = stageObject.time + 1;

                        isGenerated = true;
                    }
                }
            }
        }
    }

    public bool IsFinished()
    {
        // Returns false until at least one spawn has fired, so a node does not count as finished
        // before its timers run.
        if (!isGenerated) return false;

        // Clean out dead enties in list
        for(int i = 0; i < listGenerated.Count;i++)
        {
            // A destroyed GameObject compares equal to null through Unity's equality, and i--
            // re-checks the element that shifted into this slot.
            if (listGenerated[i] == null)
            {
                listGenerated.RemoveAt(i);
                i--;
            }
        }
        return listGenerated.Count == 0;
    }
}

[Serializable]
public class StageObject
{
    public CreateObject Object;
    public float time;
    /// <summary>
    /// Runtime counter only, so it starts at 0 on each play rather than keeping a saved value.
    /// </summary>
    [System.NonSerialized]
    public float timeCount;
    public bool loop = false;
}

public class Stage : MonoBehaviour
{

    public GameObject vehiclePrefab;
    public UIEventHandler OnFinished;
    public UIEventHandler OnFinishedNode;
    Car vehicle;
    public List<StageNode> Nodes = new List<StageNode>();
    /// <summary>
    /// -1 means the stage has not started; Update then only keeps the player in the driver seat.
    /// </summary>
    public int currentNodeIndex = -1;

    // Use this for initialization
    void Start()
    {

    }

    public void Init()
    {
        if (vehiclePrefab != null)
        {
            ControlButtons.Instance.gameObject.SetActive(false);

            // The car spawns 5 units right of the player, and its driver seat is moved 5 units
            // back left, onto the player's position.
            var vehicleObj = Instantiate(vehiclePrefab, PlayerController.Instance.transform.position + 5 * Vector3.right, Quaternion.identity);
            vehicle = vehicleObj.GetComponent<Car>();
            vehicle.driverPos.transform.position = vehicle.transform.position + 5 * Vector3.left;
            vehicleObj.GetComponent<Animator>().SetTrigger("EnterCar");

            PlayerController.Instance.GetComponentInChildren<Animator>().SetTrigger("Run");
            PlayerController.Instance.EnterCar(vehicle);

            // Controls stay hidden for these 5 seconds while the entry animations play.
            this.Invoke("InitFirstNode", 5);
        }
        else InitFirstNode();
    }

    void InitFirstNode()
    {
        if (vehicle != null)
        {
            ControlButtons.Instance.gameObject.SetActive(true);
            PlayerController.Instance.StartDriveCar();
        }
        currentNodeIndex = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // During the intro, pins the player to the driver seat each frame instead of ticking
        // nodes.
        if (currentNodeIndex < 0 && vehicle != null)
        {
            PlayerController.Instance.transform.position = vehicle.driverPos.transform.position;
            return;
        }
        Nodes[currentNodeIndex].Create(PlayerController.Instance.transform.position);
        if (Nodes[currentNodeIndex].IsFinished())
        {
            if (currentNodeIndex < Nodes.Count - 1)
            {
                // The index is advanced before OnFinishedNode fires, so listeners see the new
                // node.
                currentNodeIndex++;
                OnFinishedNode.Invoke(this.gameObject);
            }
            else
            {
                OnFinished.Invoke(this.gameObject);
                Destroy(this.gameObject);
            }
        }
    }
}
