/*
 * Plays levels on the scene's physics through console commands, checking movement, pickups,
 * sections, enemies, praise and level parts by positions, object names and screen text. Play opens
 * a level through the menu with a fixed random seed and the tutorial marked seen. Run keeps the
 * latest screen in a shared static field that later assertions and Until conditions read. Until
 * advances time a second at a time until its condition holds and fails the test otherwise, so most
 * steps wait on an outcome rather than a fixed time. This static state is shared across tests, and
 * the assembly-wide setting that disables parallel runs keeps them to one at a time.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Playing levels on the stand-in's physics, through the console's commands.</summary>
public class PlayTests
{
    /// <summary>
    /// Holds the screen from the last command Run executed; Until conditions read it after each
    /// wait.
    /// </summary>
    static string screen;

    static void Run(params string[] lines)
    {
        foreach (string line in lines) screen = Host.Execute(line);
    }

    /// <summary>Opens level n (1-based) past its dialog, the tutorial seen.</summary>
    static void Play(int level)
    {
        // Seeding Random with the level number repeats the level's random choices on every run.
        Fresh.Start();
        UnityEngine.Random.InitState(level);
        PlayerPrefs.SetInt("UNLOCKED_LEVEL", 14);
        PlayerPrefs.SetInt("SHOW_TUT", 5);
        PlayerPrefs.SetInt("CURRENT_LEVEL", level - 1);
        // The 8 second wait takes the level past its dialog, as in MainGameTests.
        Run("click Play", "wait 0.5", "click lv" + (level - 1), "wait 8");
    }

    static float X => PlayerController.Instance.transform.position.x;

    /// <summary>Runs until the condition holds, a second at a time, at most that long.</summary>
    static void Until(Func<bool> done, int seconds = 40)
    {
        // Checks the condition before each one-second wait and once more after the loop, so it
        // waits at most that many seconds and fails if the condition still does not hold.
        for (int i = 0; i < seconds && !done(); i++) Run("wait 1");
        Assert.True(done());
    }

    static GameObject Find(string name)
    {
        foreach (GameObject g in Engine.SceneObjects())
        {
            if (g.name == name) return g;
        }
        return null;
    }

    [Fact]
    public void MoveJumpFireGrenadeFreezeAndDriveACar()
    {
        Play(1);
        float x = X;
        Run("press RightArrow", "wait 1", "release RightArrow");
        // One second of RightArrow moves the player 3 to 6 units, and a tap of UpArrow lifts it
        // more than 1 unit within 0.2 seconds.
        Assert.InRange(X - x, 3f, 6f);
        float y = PlayerController.Instance.transform.position.y;
        Run("press UpArrow", "release UpArrow", "wait 0.2");
        Assert.True(PlayerController.Instance.transform.position.y > y + 1);
        Run("stick 1 0", "wait 0.5");
        // stick 1 0 fires and plays the shotguns sound; one Grenade click leaves a count of 2 and
        // spawns a grenade object.
        Assert.Contains("shotguns", screen);
        Run("stick 0 0", "wait 1", "click Grenade");
        Assert.Contains("GrenadeCount: 2", screen);
        Assert.NotNull(Find("Grenade(Clone)"));

        // Walks and fires until the frozen power reads 100, with 6 coins picked up on the way,
        // then stops firing and closes to within 8 units of an enemy.
        Run("press RightArrow", "stick 1 0");
        Until(() => screen.Contains("FrozenValue: 100"));
        Assert.Contains("Coins: 6", screen);
        Run("stick 0 0");
        Enemy enemy = null;
        Until(() => (enemy = UnityEngine.Object.FindObjectOfType<Enemy>()) != null && enemy.transform.position.x - X < 8);
        // Frozen holds the enemy still with its gun silent for at least 2.5 seconds, and one
        // second later it moves and fires again.
        Run("release RightArrow", "click Frozen");
        Assert.Contains("ice-effect", screen);
        Gun gun = enemy.GetComponentInChildren<Gun>();
        Vector3 at = enemy.transform.position;
        Run("wait 2.5");
        Assert.Equal(at, enemy.transform.position);
        Assert.False(gun.isFiring);
        Run("wait 1");
        Assert.NotEqual(at, enemy.transform.position);
        Assert.True(gun.isFiring);
        // a second freeze that misses the enemy still lets it go when it ends
        GameManager.Instance.Frozen(enemy.transform.position, 1f, 3f);
        GameManager.Instance.Frozen(enemy.transform.position + 100 * Vector3.right, 1f, 0.5f);
        Assert.False(gun.isFiring);
        Run("wait 1");
        Assert.True(gun.isFiring);
        Assert.Empty(Engine.Errors);

        // On level 2 the player walks to a car and enters it, is parented to DriverPos, and is
        // carried more than 2 units a second; a jump leaves the car and clears the parent.
        Play(2);
        Run("press RightArrow", "stick 1 0");
        Until(() => screen.Contains("EnterCar"));
        Run("click EnterCar", "wait 2");
        Assert.Contains("car-engine (loop)", screen);
        Assert.Equal("DriverPos", PlayerController.Instance.transform.parent.name);
        x = X;
        Run("wait 1");
        Assert.True(X > x + 2);
        Run("release RightArrow", "press UpArrow", "release UpArrow", "wait 1");
        Assert.Null(PlayerController.Instance.transform.parent);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CoinsGrenadesAndAGunArePickedUp()
    {
        Play(1);
        Run("press RightArrow", "stick 1 0");
        // The loop ends once gun 2 is picked up, and by then the grenades, coins and frozen power
        // have all been collected and the bullet bar shows.
        Until(() => PlayerController.Instance.gunId == "2");
        Assert.Contains("GrenadeCount: 5", screen);
        Assert.Contains("Coins: 6", screen);
        Assert.Contains("FrozenValue: 100", screen);
        Assert.True(UIManager.Instance.bulletFill.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SectionsFollowEachOtherWithCheckpointsAndBattles()
    {
        Play(1);
        Transform sections = GameManager.Instance.transform;
        // Level 1 starts with only Section1; Section2 appears past x 21, and once checkpoint 1 is
        // saved Section1 is gone and an enemy count of 2 is stored for level 0.
        Assert.NotNull(sections.Find("Section1(Clone)"));
        Run("press RightArrow");
        Until(() => screen.Contains("MissionCount: 2"));
        Run("stick 1 0");
        Until(() => sections.Find("Section2(Clone)") != null);
        Assert.True(X > 21);
        Until(() => PlayerPrefs.GetInt("LAST_CHECKPOINT_0") == 1);
        Assert.Null(sections.Find("Section1(Clone)"));
        Assert.Equal(2, PlayerPrefs.GetInt("LAST_ENEMY_COUNT_0"));
        Until(() => screen.Contains("Round 2"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EnemiesShootThePlayerAndAreDefeated()
    {
        Play(1);
        // Standing still after 2.5 seconds of walking lets enemies hit the player; firing defeats
        // one, and standing without firing lets the player die within 60 seconds.
        Run("press RightArrow", "wait 2.5", "release RightArrow");
        Until(() => PlayerController.Instance.GetHealthPercent() < 100);
        Run("stick 1 0");
        Until(() => GameManager.Instance.GetDefeatedEnemyCount() == 1);
        Run("stick 0 0");
        Until(() => PlayerController.Instance.state == PlayerState.Dead, 60);
        Assert.Equal(2, GameManager.Instance.GetEnemyCount());
        Assert.Contains("GAME OVER", Host.Execute("wait 2"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PraiseFollowsDefeatsInARowAndBloodLossStartsOver()
    {
        Play(1);
        // Index 0 stays unused, so said[i] lines up with the i-th defeat in a row.
        string[] said = new string[10];
        Run("wait 3");
        for (int i = 1; i <= 9; i++)
        {
            GameManager.Instance.IncDefeatedEnemy();
            Run("wait 0.1");
            // 17 is the length of "InstructionText: ", so the substring starts at the text itself
            // and is cut at the line end; a screen without the field gives null.
            said[i] = screen.Contains("InstructionText") ? screen.Substring(screen.IndexOf("InstructionText: ") + 17).Split('\n')[0] : null;
            Run("wait 1");
        }
        Assert.Null(said[1]);
        Assert.Null(said[2]);
        // The first two defeats bring no praise and the third picks one of three phrases; the
        // fifth, seventh and ninth each have a fixed phrase, and the fourth has none.
        Assert.Contains(said[3], new[] { "Good job!", "Well done!", "Cool!" });
        Assert.Null(said[4]);
        Assert.Equal("Great job!", said[5]);
        Assert.Equal("Excellent!", said[7]);
        Assert.Equal("Fantastic!", said[9]);
        // BloodLose ends the streak, so after two defeats and a blood loss the next defeat counts
        // as the first again and shows no text.
        GameManager.Instance.IncDefeatedEnemy();
        GameManager.Instance.IncDefeatedEnemy();
        GameManager.Instance.BloodLose();
        GameManager.Instance.IncDefeatedEnemy();
        Run("wait 0.1");
        Assert.DoesNotContain("InstructionText", screen);
    }

    [Fact]
    public void TheEndlessLevelDrivesInAndWinsWhenItsNodesAreCleared()
    {
        Play(10);
        // Play saved 14 unlocked, and lowering it to 9 lets the win's unlock to 10 show; level 10
        // starts in the car at DriverPos and may take up to 90 seconds.
        PlayerPrefs.SetInt("UNLOCKED_LEVEL", 9);
        Assert.Contains("car-engine (loop)", screen);
        Assert.Equal("DriverPos", PlayerController.Instance.transform.parent.name);
        Run("stick 1 0.3");
        Until(() => screen.Contains("Mission completed!"), 90);
        Assert.Equal(10, PlayerPrefs.GetInt("UNLOCKED_LEVEL"));
        Assert.True(GameManager.Instance.GetInGameCoin() > 0);
        // The saved total equals the coins gained in the level.
        Assert.Equal(GameManager.Instance.GetInGameCoin(), PlayerPrefs.GetInt("TOTAL_COIN"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLevelPartsRunInTheirSection()
    {
        Play(2);
        Run("press RightArrow", "stick 1 0");
        // Walks until the Parts object exists and the player is past x 32.
        Until(() => Find("Parts(Clone)") != null && X > 24 + 8);
        // the plane starts behind the view (x 12) and drops its grenades only once it is seen
        Assert.Contains(Engine.SceneObjects(), g => g.name == "GrenadesItem(Clone)");
        Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "GrenadesItem(Clone)" && g.transform.position.x < 14);
        // a boss gun with alternate bullets and no extra one always fires one of them
        Find("Boss").GetComponentInChildren<GunBoss>().extrasbullet = null;
        // Records the lift position and fan angle so the second of waiting can show that both
        // moved.
        Vector3 lift = Find("Lift").transform.position;
        float fan = Find("Fan").transform.eulerAngles.z;
        Run("release RightArrow", "wait 1");
        Assert.NotEqual(lift, Find("Lift").transform.position);
        Assert.NotEqual(fan, Find("Fan").transform.eulerAngles.z);
        // The conveyor needs more than four links laid evenly, and after the Pulleys are moved and
        // 0.1 seconds pass, the chains must still lie along their path.
        Assert.True(Find("Conveyor").transform.childCount > 4);
        AssertChainEven(Find("Conveyor").transform, Find("Gear1"), Find("Gear2"));
        Find("Pulleys").transform.position = new Vector3(-5, 8, 0);
        Run("wait 0.1");
        AssertChainEven(Find("Chains").transform, Find("Wheel1"), Find("Wheel2"));
        // The hook's fifth link, the seesaw's rotation, the gate and the flag each settle within
        // the checked ranges.
        Assert.InRange(Find("Hook").transform.GetChild(4).position.y, 7f, 13f);
        Assert.InRange(Find("Seesaw").GetComponent<Rigidbody2D>().rotation, 0f, 19f);
        Assert.Equal(90f, Find("Gate").transform.eulerAngles.z, 1);
        Assert.NotEqual(0f, Find("Flag").transform.eulerAngles.z);
        Run("press RightArrow");
        Until(() => screen.Contains("EnterCar"));
        Run("press UpArrow", "release UpArrow");
        // After jumping past the car, waits until the crate and barrel are destroyed and the
        // player is past x 58 with the shield on; a second later the door has turned to 270
        // degrees and CameraUp is gone.
        Until(() => Find("Crate") == null && Find("Barrel") == null && X > 24 + 34);
        Assert.True(PlayerController.Instance.shield.activeSelf);
        Run("wait 1");
        Assert.Equal(270f, Find("Door").transform.eulerAngles.z, 1);
        Assert.Null(Find("CameraUp"));
        // Standing still brings a jeep; once a rocket or laser appears within 20 seconds, a Mouse0
        // click spawns a brick, and the shield ends within 12 seconds.
        Run("release RightArrow", "stick 0 0", "wait 3");
        Assert.NotNull(Find("Jeep(Clone)"));
        Until(() => Find("Rocket") != null || Find("Laser") != null, 20);
        Run("press Mouse0", "release Mouse0");
        Assert.NotNull(Find("Brick(Clone)"));
        Until(() => !PlayerController.Instance.shield.activeSelf, 12);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>A chain's links go evenly round its path: between the wheels only along its top and bottom, as many
    /// along one as along the other, and as many round the first wheel as round the second.</summary>
    static void AssertChainEven(Transform links, GameObject wheel1, GameObject wheel2)
    {
        // Links are sorted by x against the two wheel centres with a 0.01 tolerance, and a link
        // between the wheels must sit one radius above or below wheel1's centre; both wheels are
        // read as level, with wheel1 on the left.
        Vector3 from = wheel1.transform.position, to = wheel2.transform.position;
        float radius = wheel1.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        int left = 0, right = 0, top = 0, bottom = 0;
        foreach (Transform link in links)
        {
            Vector3 p = link.position;
            if (p.x < from.x - 0.01f) left++;
            else if (p.x > to.x + 0.01f) right++;
            else if (Mathf.Abs(p.y - from.y - radius) < 0.01f) top++;
            else if (Mathf.Abs(p.y - from.y + radius) < 0.01f) bottom++;
            else Assert.Fail("a link off the chain's path at " + p);
        }
        // Counts may differ by one: 5 left and 4 right pass, while 5 and 3 fail.
        Assert.InRange(left - right, -1, 1);
        Assert.InRange(top - bottom, -1, 1);
    }
}
