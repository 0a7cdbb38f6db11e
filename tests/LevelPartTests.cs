/*
 * Each test starts from Engine.Reset, builds its objects inside Engine.Build, advances time with
 * Engine.Run and then checks positions, flags, event counts or child counts. NewPlatform lines its
 * points up at x = 0, 1, 2 and so on, with no pause and a totalTime of 1, so positions after a run
 * can be read against those whole numbers. The spawner test wires its event handlers before it
 * switches the battle on. The sprite test calls CreateParticle directly, without running time.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules that level parts rest on: a moving platform's laps, a wait-all battle's rounds, a broken sprite's pieces.</summary>
public class LevelPartTests
{
    static MovingPlatform NewPlatform(bool twoWay, int loop, int points)
    {
        MovingPlatform platform = null;
        Engine.Build(() =>
        {
            platform = new GameObject("Platform").AddComponent<MovingPlatform>();
            platform.twoWay = twoWay;
            platform.loop = loop;
            platform.totalTime = 1;
            platform.isActive = true;
            for (int i = 0; i < points; i++)
            {
                GameObject point = new GameObject("Point" + i);
                point.transform.position = new Vector3(i, 0, 0);
                point.AddComponent<MovingNodeInfo>().pauseTime = 0;
                platform.movingPoints.Add(point);
            }
        });
        return platform;
    }

    [Fact]
    public void MovingPlatformsEndTheirLapsAndStartOverForward()
    {
        Engine.Reset();
        // oneWay has three points, two laps and one direction, and twoWay has two points, two laps
        // and goes back and forth. restarted has two points and a loop of -1, and is stopped and
        // started again after 1.5 seconds.
        MovingPlatform oneWay = NewPlatform(false, 2, 3);
        MovingPlatform twoWay = NewPlatform(true, 2, 2);
        MovingPlatform restarted = NewPlatform(true, -1, 2);
        Engine.Run(1.5f);
        restarted.OnDeActive();
        restarted.OnActive(null);
        Engine.Run(0.5f);
        // Half a second after OnActive, the restarted platform is expected between x 0.3 and 0.7,
        // roughly midway between its points at 0 and 1.
        Assert.InRange(restarted.transform.position.x, 0.3f, 0.7f);
        Engine.Run(3f);
        Assert.False(oneWay.isActive);
        // After 5 seconds in all, the one-way platform is expected to have stopped exactly on its
        // last point at x 2.
        Assert.Equal(2f, oneWay.transform.position.x);
        Assert.False(twoWay.isActive);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWaitAllBattleGoesOnWhenOneNodeRunsOutFirst()
    {
        Engine.Reset();
        GameObject enemy = Engine.MakeAsset(new GameObject("Enemy"));
        Spawner battle = null;
        SpawnerNode[] nodes = new SpawnerNode[2];
        Engine.Build(() =>
        {
            battle = new GameObject("Battle").AddComponent<Spawner>();
            battle.isWaitAllNode = true;
            for (int i = 0; i < 2; i++)
            {
                nodes[i] = new GameObject("Node" + i).AddComponent<SpawnerNode>();
                nodes[i].transform.SetParent(battle.transform);
                nodes[i].prefab = enemy;
                // Node 0 gets a spawncount of 2 and node 1 a spawncount of 1, so node 1 is the one
                // that runs out first.
                nodes[i].spawncount = 2 - i;
                nodes[i].spawntime = 0.3f;
                nodes[i].info = new SpawnerEnemy[0];
            }
        });
        int rounds = 0;
        bool finished = false;
        // Both handlers are set before isActive turns the battle on, so no round or finish event
        // can be missed.
        battle.OnNewRound = (s, e) => rounds++;
        battle.OnFinished = (s, e) => finished = true;
        battle.isActive = true;
        for (int round = 0; round < 2; round++)
        {
            Engine.Run(0.5f);
            foreach (SpawnerNode node in nodes)
            {
                // The test treats spawned enemies as children of their node and destroys them
                // after each half-second run, so the battle can move on to its next round.
                foreach (Transform spawned in node.transform) Object.Destroy(spawned.gameObject);
            }
        }
        // One more run after the two rounds is expected to raise OnFinished, with exactly two
        // OnNewRound calls counted.
        Engine.Run(0.5f);
        Assert.True(finished);
        Assert.Equal(2, rounds);
    }

    [Fact]
    public void ASmallSpriteBreaksIntoPiecesOfItsOwnScale()
    {
        Engine.Reset();
        SpriteRenderer crate = null;
        SpriteBroken broken = null;
        Engine.Build(() =>
        {
            crate = new GameObject("Crate").AddComponent<SpriteRenderer>();
            // A 10 by 10 pixel texture at 50 pixels per unit gives a sprite 0.2 units wide.
            crate.sprite = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), new Vector2(0.5f, 0.5f), 50);
            broken = new GameObject("Broken").AddComponent<SpriteBroken>();
        });
        broken.CreateParticle(5, 10, new[] { crate });
        // CreateParticle is expected to leave four pieces as children of the broken object.
        Assert.Equal(4, broken.transform.childCount);
        // Each piece should be 0.1 units wide, half the crate's 0.2, compared to three decimal
        // places.
        foreach (Transform piece in broken.transform) Assert.Equal(0.1f, piece.GetComponent<SpriteRenderer>().bounds.size.x, 3);
    }
}
