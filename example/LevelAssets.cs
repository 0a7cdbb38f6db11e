using UnityEngine;

public static partial class GameAssets
{
    /// <summary>The game scene's assets: level sections in Resources, enemies, items, effects.</summary>
    static void BuildLevelAssets()
    {
    }
}
