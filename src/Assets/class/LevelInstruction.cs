/*
 * Serializable data pairing a level number, default 1, with timed messages, each flagged as
 * boss-related by default.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelInstruction
{
    public int level = 1;
    public List<LevelInstructionInfo> Infos = new List<LevelInstructionInfo>();
}

[System.Serializable]
public class LevelInstructionInfo
{
    public string message;
    public float time;
    public bool isBoss = true;
}
