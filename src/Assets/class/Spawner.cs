/*
 * Runs a group of child SpawnerNodes while active. Each frame it disables nodes that report
 * finished, and once all are done it fires OnFinished and turns itself off; otherwise enabled
 * nodes get to spawn. With isWaitAllNode, a new round is counted and announced only on frames when
 * every enabled node is ready to spawn. On a frame where any enabled node is not ready, it returns
 * before spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : TriggerActive 
{
    public bool isWaitAllNode;
    [System.NonSerialized]
    public int roundCount;
    public List<SpawnerNode> nodes = new List<SpawnerNode>();

    public System.EventHandler OnNewRound;
    public System.EventHandler OnFinished;

	// Use this for initialization
	void Start () 
    {
        // Nodes are found among the children at Start, replacing any list set in the inspector.
        nodes = new List<SpawnerNode>(GetComponentsInChildren<SpawnerNode>());
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (isActive)
        {
            bool isFinish = true;

            foreach (var item in nodes)
            {
                if (!item.enabled)
                    continue;
                bool nodeFinished = item.IsFinished();
                if (nodeFinished)
                    item.enabled = false;
                // Nodes disabled earlier are skipped, so isFinish stays true once every node has
                // finished.
                isFinish &= nodeFinished;
            }
            if (isFinish)
            {
                if (OnFinished != null)
                    OnFinished(this, new System.EventArgs());
                isActive = false;
                enabled = false;
            }
            if (isWaitAllNode && !isFinish)
            {
                foreach (var node in nodes)
                {
                    if (node.enabled && node.CheckOrSpawn(true) == false)
                        return;
                }
                // roundCount grows only when a handler is attached.
                if (OnNewRound != null)
                {
                    roundCount++;
                    OnNewRound(this, new System.EventArgs());
                }
            }
            foreach (var node in nodes)
                if (node.enabled)
                    node.CheckOrSpawn();
        }
	}

    public int RemainCount()
    {
        int counter = 0;
        foreach (var node in nodes)
        {
            counter += node.RemainCount();
        }
        return counter;
    }
}
