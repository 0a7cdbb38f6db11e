/*
 * Tests of GameManager's enemy bookkeeping. Setup resets Engine and builds a GameManager and a
 * player with physics parts, a child Health, a PlayerController and its shield. It then sets the
 * player Alive through PlayerController.Instance, after that build has finished. Each test then
 * adds enemies with NewEnemy inside Engine.Build and reads counts and range queries back from the
 * shared manager.
 */
using UnityEngine;
using Xunit;

/// <summary>Enemies count themselves with GameManager, count a defeat when their Health empties, and leave when destroyed.</summary>
public class EnemyTests
{
    /// <summary>
    /// Static and overwritten by every Setup call, so each test must call Setup before it reads
    /// this field.
    /// </summary>
    static GameManager manager;

    static Enemy NewEnemy(float x)
    {
        GameObject g = new GameObject("Enemy");
        g.transform.position = new Vector3(x, 0, 0);
        // Each enemy's Health sits on a child object, which is why the tests later reach it with
        // GetComponentInChildren.
        Health health = new GameObject("Health").AddComponent<Health>();
        health.isAutoBrokenEffect = false;
        health.transform.SetParent(g.transform, false);
        return g.AddComponent<Enemy>();
    }

    static void Setup()
    {
        Engine.Reset();
        Engine.Build(() =>
        {
            manager = new GameObject("GameManager").AddComponent<GameManager>();
            GameObject player = new GameObject("Player");
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<BoxCollider2D>();
            new GameObject("Health").AddComponent<Health>().transform.SetParent(player.transform, false);
            PlayerController controller = player.AddComponent<PlayerController>();
            controller.shield = new GameObject("Shield");
        });
        PlayerController.Instance.state = PlayerState.Alive;
    }

    [Fact]
    public void AnEnemyWhoseHealthEmptiesIsCountedAsDefeated()
    {
        Setup();
        Enemy enemy = null;
        Engine.Build(() => enemy = NewEnemy(3));
        Assert.Equal(1, manager.GetEnemyCount());
        Health health = enemy.GetComponentInChildren<Health>();
        // Half of maxValue leaves health above empty, so no defeat is expected yet. The following
        // full maxValue brings the total taken to 1.5 times the maximum, and the test expects one
        // defeat and the percent to stop at 0.
        health.Decrease(health.maxValue / 2);
        Assert.Equal(0, manager.GetDefeatedEnemyCount());
        health.Decrease(health.maxValue);
        Assert.Equal(1, manager.GetDefeatedEnemyCount());
        Assert.Equal(0f, health.GetPercent());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FreezingReachesOnlyEnemiesInRangeAndDestroyedOnesLeave()
    {
        Setup();
        Enemy near = null, far = null;
        Engine.Build(() =>
        {
            near = NewEnemy(10);
            far = NewEnemy(60);
        });
        // near is 10 units from the origin, inside the range of 40, while far at 60 is outside, so
        // near should be the only result.
        Assert.Single(manager.GetAllFrozenableByRange(Vector3.zero, 40f), near);
        // DestroyImmediate removes near at once, so the very next query is expected to be empty.
        Object.DestroyImmediate(near.gameObject);
        Assert.Empty(manager.GetAllFrozenableByRange(Vector3.zero, 40f));
        // A range of 100 covers far at 60, showing that far is still counted after near was
        // destroyed.
        Assert.Single(manager.GetAllFrozenableByRange(Vector3.zero, 100f), far);
    }
}
