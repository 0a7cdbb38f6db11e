/*
 * References to a section's markers, walls, checkpoint and battle spawner, plus a runtime-only
 * index.
 */
using UnityEngine;


public class Section : MonoBehaviour 
{
    [System.NonSerialized]
    public int sectionIndex;
    public GameObject SectionStart;
    public GameObject SectionEnd;

    public GameObject SectionWall;
    public GameObject SectionWallEnd;

    public GameObject CheckPoint;
    public Spawner battle;
}
