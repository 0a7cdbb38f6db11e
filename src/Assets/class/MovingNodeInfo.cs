/*
 * Marks a MovingPlatform waypoint and gives its pause in seconds.
 */
using UnityEngine;

public class MovingNodeInfo : MonoBehaviour 
{
    public float pauseTime = 1.0f;
}
