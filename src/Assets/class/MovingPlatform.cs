/*
 * Moves the object along a chain of waypoints, spending totalTime on one full pass and giving each
 * segment a share proportional to its length, with pauses at waypoints that ask for them. Start
 * caches waypoint positions and pauses, then destroys the waypoint objects. OnActive and
 * OnDeActive from TriggerActive start and stop the run, and Update advances it each frame while
 * isActive holds. A one-way path restarts from the first point, a two-way path reverses at each
 * end, and a positive loop ends the run after that many passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingPlatform : TriggerActive 
{
	/// <summary>
	/// Each waypoint needs a MovingNodeInfo; null entries are dropped in Start, and the rest are
	/// destroyed once they have been read.
	/// </summary>
	public List<GameObject> movingPoints = new List<GameObject>();
	public float totalTime = 5.0f;
    public bool twoWay;
	/// <summary>
	/// Number of passes before stopping; zero or a negative value keeps it moving until it is
	/// deactivated.
	/// </summary>
	public int loop = -1;

	/// <summary>
	/// Cached waypoint positions, index-aligned with pointParams, which holds each waypoint's pause
	/// time.
	/// </summary>
	List<Vector3> posPoints = new List<Vector3>();
	List<float> pointParams = new List<float>();
    private bool direction = true;
    private int loopCount;
    
    /// <summary>
    /// True while waiting at a waypoint; currentTime then counts pause time instead of travel time.
    /// </summary>
    private bool isSleep;
    private Animator animator;

	int index = 0;
    /// <summary>
    /// times[i] is the travel time between waypoint i and i+1, used in both directions.
    /// </summary>
    private float[] times;
	float currentTime = 0.0f;

	// Use this for initialization
	void Start () 
	{
		// Nulls are dropped before times is sized so that segments and waypoints stay aligned; i--
		// rechecks the entry that shifted into slot i.
		for(int i =0; i < movingPoints.Count; i++)
		{
			if(movingPoints[i] == null)
			{
				movingPoints.RemoveAt(i);
				i--;
			}
		}
		times = new float[movingPoints.Count - 1];
		float distance = 0.0f;
		for(int i =0; i < movingPoints.Count; i++)
		{
			GameObject obj = movingPoints[i];
			pointParams.Add(obj.GetComponent<MovingNodeInfo>().pauseTime);
			posPoints.Add(obj.transform.position);
			if(i > 0)
				distance += Vector3.Distance(posPoints[i], posPoints[i-1]);
		}
		for (int i = 1; i < movingPoints.Count; i++)
		{
			// Example: waypoints at x=0, 3 and 5 with totalTime 5 give distance 5 and segment
			// times 3 and 2.
			times[i-1] = Vector3.Distance(posPoints[i], posPoints[i-1]) * totalTime / distance;
		}
		for(int i =0; i < movingPoints.Count; i++)
		{
			// Positions are already copied into posPoints, so the waypoint objects are no longer
			// needed.
			Destroy(movingPoints[i]);
		}
        if (isActive)
            OnActive(null);
	}     

    public override void OnActive(Collider2D collider)
    {
        // Repeat triggers are ignored while a run is in progress, so a second touch does not
        // restart the path.
        if (isActive)
            return;
        base.OnActive(collider);
        // The animator comes from the activating collider, and only when activeOnce is unset;
        // OnDeActive and the end of a loop send it the Unpressed trigger.
        if (!activeOnce)
            animator = collider.GetComponent<Animator>();
        // Each activation restarts from the first waypoint, moving forward.
        index = 0;
        direction = true;
        currentTime = 0.0f;
    }

	public override void OnDeActive () 
	{
		isActive = false;
        // Clearing the pass count gives the next activation its full loop budget.
        loopCount = 0;
        index = 0;
        if(animator != null)
            animator.SetTrigger("Unpressed");
        base.OnDeActive();
	}

    void MovingInSection()
    {
        // With no waypoints there is nothing to move along.
        if (pointParams.Count == 0)
            return;
        currentTime += Time.deltaTime;

        // Once the pause has elapsed, the excess time carries into the next segment.
        if (isSleep)
        {
            // is sleep
            if (currentTime < pointParams[index])
                return;
            currentTime = currentTime - pointParams[index];
            isSleep = false;
            return;
        }
        // Forward travel from index uses segment index; backward travel uses segment index-1,
        // because it heads to waypoint index-1.
        float timeToIndex = direction ? times[index] : times[index - 1];

        if (currentTime < timeToIndex)
        {
            // if not reach to node, move to
            if (direction)
                transform.position = Vector3.Lerp(posPoints[index], posPoints[index + 1], currentTime / timeToIndex);
            else
                transform.position = Vector3.Lerp(posPoints[index], posPoints[index - 1], currentTime / timeToIndex);
        }
        else
        {
            // reached
            currentTime = currentTime - timeToIndex;
            // Forward: index now names the waypoint just reached, so index Count-1 means the end
            // of the path.
            if (direction)
            {
                index++;
                // Example with 4 waypoints: reaching index 3 exceeds 2, so the end of the path is
                // handled here.
                if (index > posPoints.Count - 2)
                {

                    // Two-way paths turn around at the last waypoint and travel back over the same
                    // segments.
                    if (twoWay)
                    {
                        direction = !direction;
                        index = posPoints.Count - 1;
                    }
                    else if (loop > 0)
                    {
                        // Each completed pass is counted; on the loop-th pass the platform parks
                        // at the last waypoint and deactivates.
                        loopCount++;
                        if (loop == loopCount)
                        {
                            transform.position = posPoints[index];
                            isActive = false;
                            loopCount = 0;
                            index = 0;
                            if (animator != null)
                                animator.SetTrigger("Unpressed");
                            return;
                        }
                        // If passes remain, the path restarts from the first waypoint.
                        index = 0;
                    }
                    else
                        index = 0;
                }
            }
            else
            {
                // Backward: reaching waypoint 0 turns the platform forward again; with a loop
                // limit each round trip counts as one pass, and the last one stops it at the
                // start.
                index--;
                if (index <= 0)
                {
                    index = 0;
                    if (loop > 0)
                    {
                        loopCount++;
                        if (loop == loopCount)
                        {
                            direction = !direction;                            
                            loopCount = 0;
                            index = 0;
                            isActive = false;
                            if (animator != null)
                                animator.SetTrigger("Unpressed");

                            return;
                        }
                        direction = !direction;
                    }
                    else
                        direction = !direction;
                }
            }
            // Recomputed because index and direction may have changed above.
            timeToIndex = direction ? times[index] : times[index - 1];
            // At a waypoint with a pause, the object snaps onto it and sleeps; otherwise the
            // leftover time is spent on the next segment at once.
            if (pointParams[index] > 0)
            {
                isSleep = true;
                transform.position = posPoints[index];
            }
            else
            {
                if (direction)
                    transform.position = Vector3.Lerp(posPoints[index], posPoints[index + 1], currentTime / timeToIndex);
                else
                    transform.position = Vector3.Lerp(posPoints[index], posPoints[index - 1], currentTime / timeToIndex);
            }
        }        
    }
	
	
	// Update is called once per frame
	void Update () 
	{
		// Motion runs only while active; deactivation leaves the object where it stopped.
		if (!isActive)
            return;
        MovingInSection();

	}
}
