/*
 * Serializable mission targets: coin, enemy and shield counts.
 */
using UnityEngine;

[System.Serializable]
public class Mission 
{
    public int coinCount;
    public int numberOfEnemy;
    public int numberOfShield;
}
