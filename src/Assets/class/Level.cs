using UnityEngine;

/// <summary>
/// Level class
/// </summary>
[System.Serializable]
public class Level
{
    /// <summary>
    /// name of level
    /// </summary>
    public string name;
    /// <summary>
    /// sections in level
    /// </summary>
    public string[] sections;
    /// <summary>
    /// Description
    /// </summary>
	public string desc;
    /// <summary>
    /// Prefab of the stage, kept as a name string rather than an object reference.
    /// </summary>
    public string stagePrefab;
    /// <summary>
    /// is endless stage
    /// </summary>
    public bool endLess;
    /// <summary>
    /// max blood
    /// </summary>
    public float maxBlood = 100;
    /// <summary>
    /// Blood potion count
    /// </summary>
    public int bloodItemCount = -1;
    /// <summary>
    /// grenades count
    /// </summary>
    public int grenadesItemCount = -1;
}
