/*
 * Component that holds one InstructionInfo: an image, texts, a sound effect name and a close delay
 * that defaults to 2.
 */
using UnityEngine;

public class Instruction : MonoBehaviour
{
    public InstructionInfo info;
}

[System.Serializable]
public class InstructionInfo
{
    public Sprite image;
    public string text = string.Empty;
    public string intro = string.Empty;
    public string soundEffect = string.Empty;
    public float timeToClose = 2;
}
