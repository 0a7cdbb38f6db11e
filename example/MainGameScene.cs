using UnityEngine;

/// <summary>The MainGame scene, built in code.</summary>
public static class MainGameScene
{
    public static void Build()
    {
    }
}
