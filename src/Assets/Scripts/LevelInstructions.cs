/*
 * ScriptableObject asset that holds the list of LevelInstruction entries for the levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInstructions : ScriptableObject
{
    public List<LevelInstruction> levels;

}
