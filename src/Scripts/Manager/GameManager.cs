/*
 * Runs one play session of a level. On start it flattens the configured worlds into a single level
 * list and reads the saved level, checkpoint, coins and lives from PlayerPrefs, and it may hold
 * play behind a countdown that refills lives. Level sections are loaded from Resources one after
 * another and joined end to start. Checkpoints, battles and calls from other components (coins,
 * kills, freezing, win, game over) then update the counters held here, while Update drives the
 * per-frame work. Winning, losing, continuing and replaying write progress back, so keys such as
 * PLAY_COUNT, START_TICK and LAST_CHECKPOINT_ must stay consistent between Start, GameOver and
 * GameWin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

/// <summary>
/// Scene-wide manager reached through the static Instance property rather than through references.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in the constructor and again in Start; Instance simply returns it.
    /// </summary>
    private static GameManager _instance;
    public WorldConfig worlds;
    public LevelInstructions instructions;
    public GameObject bloodItem;
    public GameObject[] gunItems;
    public GameObject[] gunParachuteItems;
    public Material frozenMaterial;
    public Material spriteMaterial;
    public GameObject carryItem;
    public GameObject grenadesItem;
    /// <summary>
    /// Seconds spent at low health that must build up between rolls for a blood item; see
    /// GenerateBloodItem.
    /// </summary>
    public float bloodItemTime = 20f;
    /// <summary>
    /// Seconds that must build up while the player holds no grenades before the per-frame grenade
    /// rolls begin.
    /// </summary>
    public float grenadesTime = 60f;
    public float bulletTime = 20f;
    /// <summary>
    /// Seconds since the scene loaded before a gun item can be rolled for.
    /// </summary>
    public float gunTime = 40f;
    /// <summary>
    /// Instantiated sections still in the scene, oldest first; older entries are destroyed as the
    /// player moves on.
    /// </summary>
    List<GameObject> listSectionGenerated = new List<GameObject>();

    /// <summary>
    /// Multiplies every coin pickup in HitCoin; nothing in this class changes it, so pickups count
    /// at face value.
    /// </summary>
    int coinMultiplier = 1;
    /// <summary>
    /// Minimum coin balance at which ReplayGame offers the restore panel instead of a full restart.
    /// </summary>
    public const int restoreSectionCost = 50;
    /// <summary>
    /// Index of the next section to load in a non-endless level; Start seeds it from the saved
    /// checkpoint, and StartGame and GenerateNextSection advance it.
    /// </summary>
    int lastSectionIndex;
    /// <summary>
    /// Round counter for the current section's battle; RegisterBattle resets it to 0.
    /// </summary>
    int battleRound = 1;
    Section currentSection;
    Level currentLevel;
    /// <summary>
    /// Registered objects for the range queries; destroyed entries are pruned only when a query
    /// reaches them.
    /// </summary>
    List<Health> healthList = new List<Health>();
    List<EnemyBase> frozenAblelist = new List<EnemyBase>();
    /// <summary>
    /// Every level of every world in order, so one saved index addresses a level across worlds.
    /// </summary>
    List<Level> levels = new List<Level>();
    /// <summary>
    /// World position of the last placed section's SectionEnd; the next section's SectionStart is
    /// aligned to it.
    /// </summary>
    public Vector3 lastSectionPosition;
    public GameObject fireWork;
    int checkPointCount;
    /// <summary>
    /// Base price of a continue; the nth continue costs n times this.
    /// </summary>
    int continueCoin = 200;
    /// <summary>
    /// Coins picked up in this run; they are added to totalCoin only when the level is won.
    /// </summary>
    int coin;
    float totalTimeGeneratedBlood;
    float totalTimeGeneratedGrenades;
    bool isGenerateGun;
    /// <summary>
    /// Reused for kill-streak messages; its text and sound are overwritten before each display.
    /// </summary>
    InstructionInfo infoEngate = new InstructionInfo();
    int currentLevelIndex;
    /// <summary>
    /// When non-empty, shown on the completion panel in place of the defeated/total count.
    /// </summary>
    public string defectedSpecial = string.Empty;

    /// <summary>
    /// Saved coin balance (TOTAL_COIN), spent on continues and lives.
    /// </summary>
    int totalCoin;
    /// <summary>
    /// Continues bought in this run; each one raises the price of the next.
    /// </summary>
    int continueCount;
    int enemyCount;
    int defeatedEnemyCount;
    int bloodLoseCount;
    /// <summary>
    /// Current kill streak; BloodLose clears it.
    /// </summary>
    int defeatContinueCount;

    /// <summary>
    /// Items of each kind spawned in this run, capped by the level's item counts.
    /// </summary>
    int itemBloodCount;
    int itemGrenadesCount;
    int itemBulletCount;

    /// <summary>
    /// GameWin sets this with about a 30% chance; it makes ShowWinPanel open the lucky wheel first.
    /// </summary>
    public bool isLuckyLevel;

    /// <summary>
    /// Endless-mode prefab cache keyed by resource path, so a section drawn again at random is not
    /// reloaded.
    /// </summary>
    Dictionary<string, GameObject> lsCachedPrefab = new Dictionary<string, GameObject>();

    public GameManager()
    {
        _instance = this;
    }

    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Minutes a player with no lives left must wait, growing with the level: indexes up to 5 wait
    /// 1, 6–8 wait 2, 9–10 wait 5, 11–12 wait 10, and later ones 15. Only indexes from 4 up use
    /// lives, so index 4 or 5 waits 1 minute and index 9 waits 5.
    /// </summary>
    private int GetWaitMinutes()
    {
        if (currentLevelIndex <= 5)
        {
            return 1;
        }
        else if (currentLevelIndex <= 8)
        {
            return 2;
        }
        else if (currentLevelIndex <= 10)
        {
            return 5;
        }
        else if (currentLevelIndex <= 12)
        {
            return 10;
        }
        else
        {
            return 15;
        }
    }

    /// <summary>
    /// Builds the level list and restores saved progress. It then either shows the countdown or
    /// starts loading the section at the checkpoint, and InitGame runs once that section is in
    /// place.
    /// </summary>
    void Start()
    {
        AudioManager.Instance.StopMusic();
        UIManager.Instance.InitMenu();
        UIManager.Instance.ShowHideLoading(true);
        foreach (World w in worlds.worlds)
        {
            foreach (Level l in w.levels)
            {
                levels.Add(l);
            }
        }

        // Read here only to decide at the end whether to request an interstitial ad.
        int unlockedLevel = PlayerPrefs.GetInt("UNLOCKED_LEVEL", 0);
        UpdateTotalCoin();
        currentLevelIndex = PlayerPrefs.GetInt("CURRENT_LEVEL", 0);
        // Only indexes 0–14 are playable; any other index shows the sorry panel instead.
        if (currentLevelIndex < 15)
        {
            currentLevel = levels[currentLevelIndex];
            _instance = this;
            checkPointCount = currentLevel.sections.Length;
            if (!currentLevel.endLess)
            {
                lastSectionIndex = PlayerPrefs.GetInt("LAST_CHECKPOINT_" + currentLevelIndex, 0);
                // A saved checkpoint beyond this level's sections restarts the level from 0; for
                // example, a saved 6 in a five-section level becomes 0.
                if (lastSectionIndex >= currentLevel.sections.Length)
                {
                    lastSectionIndex = 0;
                }
                // Resuming past the first section restores the enemy and kill counts saved at that
                // checkpoint, so the final tally covers the whole level.
                if (lastSectionIndex > 0 && lastSectionIndex < currentLevel.sections.Length)
                {
                    enemyCount += PlayerPrefs.GetInt("LAST_ENEMY_COUNT_" + currentLevelIndex, 0);
                    defeatedEnemyCount += PlayerPrefs.GetInt("LAST_DEFEATED_COUNT_" + currentLevelIndex, 0);
                }
            }
            ControlButtons.Instance.gameObject.SetActive(false);
            UIManager.Instance.UpdateLevel(currentLevelIndex + 1);
            UIManager.Instance.UpdateCoin(0, 0);
            UIManager.Instance.ShowHideTopPanel(false);
            GameObject playerPrefab = PlayerController.Instance.GetCurrentPlayerPrefab();
            Sprite avatar = playerPrefab.GetComponent<PlayerInfo>().normalFace;
            UIManager.Instance.SetAvatar(avatar);
            // From index 4 the lives system applies: if CheckTimer starts a countdown, loading
            // waits for OnTimerFinished. Earlier levels hide the lives display.
            if (currentLevelIndex >= 4)
            {
                bool isEnableTicks = CheckTimer(avatar);
                if (!isEnableTicks)
                {
                    return;
                }
            }
            else
            {
                UIManager.Instance.DisableLive();
            }

            // InitGame is invoked once this section has been instantiated and placed.
            StartCoroutine(GenerateSectionAsync(lastSectionIndex, currentLevel, new EventHandler(InitGame)));
            
            if (unlockedLevel >= 1)
            {
                AdsManager.RequestInterstitial(0.6f);
            }
        }
        else
        {
	       UIManager.Instance.ShowSorryPanel();
        }
    }

    /// <summary>
    /// Returns true when play may start. With lives left it only hides the timer. With none, it
    /// uses a saved START_TICK deadline or stores now plus the wait as a new one. If the deadline
    /// has passed it removes the key and refills lives; otherwise it shows the countdown and
    /// returns false.
    /// </summary>
    bool CheckTimer(Sprite avatar)
    {
        int gameoverCount = GetGameOverCount();
        UIManager.Instance.SetLive(gameoverCount);
        if (gameoverCount <= 0)
        {
            // Wait in seconds; for example, 2 minutes gives 120.
            float timeToWait = GetWaitMinutes() * 60;
            // Fresh deadline in ticks, used when no saved deadline is available.
            long startTick = System.DateTime.Now.Ticks + System.TimeSpan.FromSeconds(timeToWait).Ticks;
            if (PlayerPrefs.HasKey("START_TICK"))
            {
                string sStartTick = PlayerPrefs.GetString("START_TICK", string.Empty);
                // When the saved string is empty, the fresh deadline is stored in its place.
                if (sStartTick.Length == 0 || !long.TryParse(sStartTick, out startTick))
                {
                    PlayerPrefs.SetString("START_TICK", startTick.ToString());
                }
            }
            else
            {
                PlayerPrefs.SetString("START_TICK", startTick.ToString());
            }
            // Time already elapsed in the wait; with a 60-second wait and 45 seconds remaining,
            // this is 15.
            float seconds = timeToWait - (float)System.TimeSpan.FromTicks(startTick - System.DateTime.Now.Ticks).TotalSeconds;
            // The deadline has been reached, so it is dropped and lives are refilled so play
            // starts at once.
            if (startTick - System.DateTime.Now.Ticks <= 0)
            {
                PlayerPrefs.DeleteKey("START_TICK");
                ClearGameOver();
                UIManager.Instance.SetLive(GetGameOverCount());
            }
            else
            {
                // Start returns early while this panel counts down; OnTimerFinished resumes
                // loading afterwards.
                UIManager.Instance.ShowTimerPanel(seconds, timeToWait, totalCoin, avatar, OnTimerFinished);
                return false;
            }
        }
        UIManager.Instance.DisableTimer();
        return true;
    }

    /// <summary>
    /// Runs when the countdown ends: refills lives and starts the section load that Start skipped.
    /// </summary>
    void OnTimerFinished(GameObject g)
    {
        AudioManager.Instance.StopLongEffect("clock");
        AudioManager.Instance.Play("win", 1);
        ClearGameOver();
        UIManager.Instance.SetLive(GetGameOverCount());
        StartCoroutine(GenerateSectionAsync(lastSectionIndex, currentLevel, new EventHandler(InitGame)));
    }

    /// <summary>
    /// Callback after the first section loads. Index 0 shows the tutorial, indexes 4 and up of
    /// non-endless levels show the store, and the rest start directly; the first two reach
    /// StartGame through OnStoreClosed.
    /// </summary>
    void InitGame(object sender, EventArgs e)
    {
        if (currentLevelIndex == 0)
        {
            UIManager.Instance.ShowTutorial(OnStoreClosed);
        }
        else if (currentLevelIndex >= 4 && !currentLevel.endLess)
        {
            UIManager.Instance.ShowHideStore(true, OnStoreClosed);
        }
        else
        {
            StartGame();
        }
    }

    void OnStoreClosed(GameObject g)
    {
        StartGame();
    }

    /// <summary>
    /// Creates the player at the loaded section's checkpoint, hides that checkpoint and raises the
    /// section's wall.
    /// </summary>
    void StartGame()
    {
        PlayerController.Instance.CreatePlayer(currentLevel.maxBlood);
        // listSectionGenerated[0] is the section loaded at the checkpoint; only z differs from the
        // checkpoint's position.
        PlayerController.Instance.transform.position = listSectionGenerated[0].GetComponent<Section>().CheckPoint.transform.position + new Vector3(0f, 0f, -0.1f);
        currentSection = listSectionGenerated[0].GetComponent<Section>();
        currentSection.CheckPoint.SetActive(false);
        currentSection.SectionWall.SetActive(true);
        RegisterBattle();
        // From here lastSectionIndex names the next section to load; it equals 1 only on a fresh
        // start from section 0.
        lastSectionIndex++;
        UIManager.Instance.ShowHideLoading(false);
        if (lastSectionIndex == 1)
        {
            // The first entry whose 1-based level number matches plays its dialog, and
            // FinishIntruction then runs when the dialog ends rather than straight away.
            foreach (LevelInstruction l in instructions.levels)
            {
                if (l.level == currentLevelIndex + 1)
                {
                    PlayerController.Instance.PlayStart();
                    DialogMessage.Instance.OnFinishDialog = FinishIntruction;
                    DialogMessage.Instance.StartDialog(l);
                    return;
                }
            }
        }
        FinishIntruction(this.gameObject);
    }

    /// <summary>
    /// Hands control to the player once any intro dialog is over. Endless levels disable continues,
    /// shift the camera, and may spawn a stage prefab whose completion calls FinishedStage and
    /// therefore GameWin.
    /// </summary>
    void FinishIntruction(GameObject g)
    {
        AudioManager.Instance.PlayMusic();
        UIManager.Instance.ShowHideTopPanel(true);
        ControlButtons.Instance.gameObject.SetActive(true);
        if (currentLevel.endLess)
        {
            PlayerController.Instance.DisableContinue();
            Camera.main.GetComponent<CameraController>().ChangePlayerToLeft();
            if (currentLevel.stagePrefab != null && currentLevel.stagePrefab.Length > 0)
            {
                GameObject cur = Instantiate(Resources.Load<GameObject>(GetLevelSectionPrefabPath(currentLevel.stagePrefab)), PlayerController.Instance.transform.position, Quaternion.identity);
                Stage stage = cur.GetComponent<Stage>();
                stage.OnFinished = FinishedStage;
                stage.OnFinishedNode = FinishedStageNode;
                stage.Init();
            }
            PlayerController.Instance.state = PlayerState.Alive;
        }
        else
        {
            PlayerController.Instance.state = PlayerState.Alive;
            PlayerController.Instance.Idle();
        }
        if (currentLevelIndex == 0)
        {
            UIManager.Instance.ShowGoIntruction();
        }
    }

    /// <summary>
    /// Set as the stage's per-node callback; its body is empty.
    /// </summary>
    public void FinishedStageNode(GameObject g)
    {
    }

    public void FinishedStage(GameObject g)
    {
        GameWin();
    }

    public int GetInGameCoin()
    {
        return coin;
    }

    public int GetTotalCoin()
    {
        return totalCoin;
    }

    /// <summary>
    /// The price grows with each continue bought: 200, then 400, then 600.
    /// </summary>
    public int GetContinueCoin()
    {
        return (continueCount + 1) * continueCoin;
    }

    public int GetLivesCoin()
    {
        return 1500;
    }

    /// <summary>
    /// Charges the price, saves the balance and continues, and only afterwards counts the purchase,
    /// so the next call's price is one step higher. Returns false without changes when coins fall
    /// short.
    /// </summary>
    public bool BuyContinueGame()
    {
        int continueCoin = GetContinueCoin();
        if (totalCoin >= continueCoin)
        {
            totalCoin = totalCoin - continueCoin;
            PlayerPrefs.SetInt("TOTAL_COIN", totalCoin);
            ContinueGame();
            continueCount++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flat 1500-coin purchase that removes any running countdown deadline and refills lives to 3.
    /// </summary>
    public bool BuyLives()
    {
        int buyLiveCoin = GetLivesCoin();
        if (totalCoin >= buyLiveCoin)
        {
            totalCoin = totalCoin - buyLiveCoin;
            PlayerPrefs.SetInt("TOTAL_COIN", totalCoin);
            PlayerPrefs.DeleteKey("START_TICK");
            ClearGameOver();
            UIManager.Instance.SetLive(GetGameOverCount());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives back one life, capped at 3, before respawning; 1 life left becomes 2, while 3 stays 3.
    /// </summary>
    public void ContinueGame()
    {
        int gameoverCount = GetGameOverCount();
        if (gameoverCount < 3)
        {
            PlayerPrefs.SetInt("PLAY_COUNT", gameoverCount + 1);
        }
        PlayerController.Instance.Respawn();
        UIManager.Instance.ShowControlsPanel();
    }

    /// <summary>
    /// Health objects and freezable enemies register here so the range queries below can find them.
    /// </summary>
    public void RegisterHealthObject(Health health)
    {
        healthList.Add(health);
    }

    public void RemoveHealthObject(Health health)
    {
        healthList.Remove(health);
    }

    public void RegisterFrozenObject(EnemyBase enemy)
    {
        frozenAblelist.Add(enemy);
    }

    public void RemoveFrozenObject(EnemyBase enemy)
    {
        frozenAblelist.Remove(enemy);
    }

    public void IncCountEnemy()
    {
        enemyCount++;
    }

    /// <summary>
    /// Taking damage breaks the kill streak counted in IncDefeatedEnemy.
    /// </summary>
    public void BloodLose()
    {
        defeatContinueCount = 0;
    }

    /// <summary>
    /// Counts a kill and extends the streak. At 3 one of three praises is shown at random; 5, 7 and
    /// 9 show fixed ones, and 9 also restarts the streak. Any other count returns silently, so a
    /// streak of 4 shows nothing.
    /// </summary>
    public void IncDefeatedEnemy()
    {
        defeatedEnemyCount++;
        defeatContinueCount++;
        infoEngate.timeToClose = 1f;
        if (defeatContinueCount >= 3)
        {
            if (defeatContinueCount == 3)
            {
                // The int overload excludes the upper bound, so randomD is 0, 1 or 2.
                int randomD = UnityEngine.Random.Range(0, 3);
                if (randomD == 0)
                {
                    infoEngate.text = "Good job!";
                    infoEngate.soundEffect = "goodjob";
                }
                else if (randomD == 1)
                {
                    infoEngate.text = "Well done!";
                    infoEngate.soundEffect = "welldone";
                }
                else if (randomD == 2)
                {
                    infoEngate.text = "Cool!";
                    infoEngate.soundEffect = "cool";
                }
            }
            else if (defeatContinueCount == 5)
            {
                infoEngate.text = "Great job!";
                infoEngate.soundEffect = "greatjob";
            }
            else if (defeatContinueCount == 7)
            {
                infoEngate.text = "Excellent!";
                infoEngate.soundEffect = "excellent";
            }
            else if (defeatContinueCount == 9)
            {
                infoEngate.text = "Fantastic!";
                infoEngate.soundEffect = "fantastic";
                defeatContinueCount = 0;
            }
            else
            {
                if (defeatContinueCount > 9)
                {
                    defeatContinueCount = 0;
                }
                return;
            }
            UIManager.Instance.ShowInstructionIfAvaiable(infoEngate);
        }
    }

    public int GetEnemyCount()
    {
        return enemyCount;
    }

    public int GetDefeatedEnemyCount()
    {
        return defeatedEnemyCount;
    }

    /// <summary>
    /// Freezes every registered enemy within range and restarts the shared thaw timer. Enemies
    /// still frozen from an earlier call stay in lsFrozen, so the single timer thaws them all
    /// together.
    /// </summary>
    public void Frozen(Vector3 position, float range, float time)
    {
        frozenTime = time;
        List<EnemyBase> earlier = lsFrozen;
        lsFrozen = GetAllFrozenableByRange(position, range);
        foreach (EnemyBase enemy in lsFrozen)
        {
            enemy.OnFrozen();
            FrozenSprite(enemy.gameObject);
        }
        // Earlier entries that were not hit again are added back, so no enemy appears twice.
        if (earlier != null) lsFrozen.AddRange(earlier.FindAll(e => !lsFrozen.Contains(e)));
    }

    /// <summary>
    /// Swaps every child sprite to the frozen material; Defrozen(GameObject) puts spriteMaterial
    /// back.
    /// </summary>
    public void FrozenSprite(GameObject g)
    {
        SpriteRenderer[] spRenders = g.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer s in spRenders)
        {
            s.sharedMaterial = frozenMaterial;
        }
    }

    /// <summary>
    /// Returns registered enemies within range of center, comparing only x and y because
    /// Vector2.Distance drops z. Destroyed entries are removed in place, and the i-- keeps the loop
    /// from skipping the element that shifts into the freed slot.
    /// </summary>
    public List<EnemyBase> GetAllFrozenableByRange(Vector3 center, float range)
    {
        List<EnemyBase> frozenable = new List<EnemyBase>();
        for (int i = 0; i < frozenAblelist.Count; i++)
        {
            EnemyBase enemy = frozenAblelist[i];
            // Unity's overloaded equality makes a destroyed component compare equal to null.
            if (enemy == null || enemy.gameObject == null)
            {
                frozenAblelist.RemoveAt(i);
                i--;
                continue;
            }
            if (Vector2.Distance(center, enemy.transform.position) <= range)
            {
                frozenable.Add(enemy);
            }
        }
        return frozenable;
    }

    /// <summary>
    /// Same scan as GetAllFrozenableByRange, applied to registered Health objects.
    /// </summary>
    public List<Health> GetAllHealthByRange(Vector3 center, float range)
    {
        List<Health> healthInRange = new List<Health>();
        for (int i = 0; i < healthList.Count; i++)
        {
            Health health = healthList[i];
            if (health == null || health.gameObject == null)
            {
                healthList.RemoveAt(i);
                i--;
                continue;
            }
            if (Vector2.Distance(center, health.transform.position) <= range)
            {
                healthInRange.Add(health);
            }
        }
        return healthInRange;
    }

    public void ResetSavePoint()
    {
        ResetSavePointStatic(currentLevelIndex);
    }

    /// <summary>
    /// Static so a level's saved checkpoint and counts can be reset without a running instance.
    /// </summary>
    public static void ResetSavePointStatic(int level)
    {
        PlayerPrefs.SetInt("LAST_CHECKPOINT_" + level, 0);
        PlayerPrefs.SetInt("LAST_ENEMY_COUNT_" + level, 0);
        PlayerPrefs.SetInt("LAST_DEFEATED_COUNT_" + level, 0);
    }

    /// <summary>
    /// Starts the one-second walk toward pos that ends in GameWin.
    /// </summary>
    public void GameWinWithPos(Vector3 pos)
    {
        StartCoroutine(WinByTime(1f, pos));
    }

    /// <summary>
    /// Seconds left before frozen enemies thaw; Defrozen() counts it down each frame.
    /// </summary>
    float frozenTime;
    /// <summary>
    /// Enemies currently frozen; null until Frozen is first called.
    /// </summary>
    List<EnemyBase> lsFrozen;

    /// <summary>
    /// Stops the camera following, then moves the player toward pos in 0.1-second steps of at most
    /// 0.4 units; a time of 1 gives about ten steps, or roughly 4 units. The camera is then placed
    /// over the player, 2 units higher, before the win is processed.
    /// </summary>
    IEnumerator WinByTime(float time, Vector3 pos)
    {
        CameraController.Instance.isRunning = false;
        while (time > 0)
        {
            PlayerController.Instance.transform.position = Vector3.MoveTowards(PlayerController.Instance.transform.position, pos, 0.4f);
            time = time - 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        Vector3 vPos = CameraController.Instance.transform.position;
        vPos.x = PlayerController.Instance.transform.position.x;
        vPos.y = PlayerController.Instance.transform.position.y + 2.0f;
        CameraController.Instance.transform.position = vPos;
        GameWin();
    }

    /// <summary>
    /// Records the win: unlocks the next level unless it is already unlocked or this is the last
    /// level, clears the save point and countdown, makes the next level current, banks the run's
    /// coins and plays the celebration.
    /// </summary>
    public void GameWin()
    {
        int unlockedLevel = PlayerPrefs.GetInt("UNLOCKED_LEVEL", 0);
        if (unlockedLevel <= currentLevelIndex && currentLevelIndex < levels.Count - 1)
        {
            PlayerPrefs.SetInt("UNLOCKED_LEVEL", currentLevelIndex + 1);
            PlayerPrefs.Save();
            FBManager.SubmitScore(currentLevelIndex + 1);
        }
        PlayerPrefs.DeleteKey("START_TICK");
        ResetSavePoint();
        PlayerPrefs.SetInt("CURRENT_LEVEL", currentLevelIndex + 1);
        totalCoin += coin;
        PlayerPrefs.SetInt("TOTAL_COIN", totalCoin);
        PlayerController.Instance.WinGame();
        ControlButtons.Instance.gameObject.SetActive(false);
        // Lives are refilled only on levels that use them.
        if (currentLevelIndex >= 4)
        {
            ClearGameOver();
        }
        // Rolls from 0.2 to 0.5 count as lucky, about a 30% chance.
        float randomLucky = UnityEngine.Random.Range(0f, 1f);
        if (randomLucky <= 0.5f && randomLucky >= 0.2f)
        {
            isLuckyLevel = true;
        }

        UIManager.Instance.ShowLevelCompletedInstruction();
        Instantiate(fireWork, PlayerController.Instance.transform.position, Quaternion.identity);
        AudioManager.Instance.PlayLongEffect("firework");
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("LEVEL", currentLevelIndex + 1);
        FBManager.LogAppEvent(AppEventsName.WinGame, 1f, eventParameters);
    }

    /// <summary>
    /// Stops the fireworks sound and, after a lucky win, shows the lucky wheel first; either way
    /// OnLuckyClosed shows the results.
    /// </summary>
    public void ShowWinPanel()
    {
        AudioManager.Instance.StopLongEffect("firework");
        if (isLuckyLevel)
        {
            UIManager.Instance.ShowLuckyWheel(OnLuckyClosed);
        }
        else
        {
            OnLuckyClosed(this.gameObject);
        }
    }

    void OnLuckyClosed(GameObject g)
    {
        // For example, 7 kills out of 10 counted enemies shows 7/10.
        UIManager.Instance.ShowCompletedLevel(defectedSpecial.Length > 0 ? defectedSpecial : defeatedEnemyCount.ToString() + "/" + enemyCount.ToString());
    }

    /// <summary>
    /// Lives left, stored as PLAY_COUNT; a missing key counts as a full 3.
    /// </summary>
    public int GetGameOverCount()
    {
        return PlayerPrefs.GetInt("PLAY_COUNT", 3);
    }

    /// <summary>
    /// Uses one life, never going below 0.
    /// </summary>
    public void SaveGameOverCount()
    {
        int gameover = PlayerPrefs.GetInt("PLAY_COUNT", 3);
        gameover = gameover - 1;
        if (gameover <= 0)
        {
            gameover = 0;
        }
        PlayerPrefs.SetInt("PLAY_COUNT", gameover);
    }

    public void ClearGameOver()
    {
        PlayerPrefs.SetInt("PLAY_COUNT", 3);
    }

    public int GetCurrentLevelIndex()
    {
        return currentLevelIndex;
    }

    /// <summary>
    /// From index 4 a loss uses a life, and losing the last one stores a START_TICK deadline that
    /// CheckTimer reads on the next start. On every level it then shows the game-over panel and
    /// logs a loss event with the player's position.
    /// </summary>
    public void GameOver(bool canContinue)
    {
        if (currentLevelIndex >= 4)
        {
            SaveGameOverCount();
            int gameoverCount = GetGameOverCount();
            if (gameoverCount <= 0)
            {
                float timeToWait = GetWaitMinutes() * 60;
                long startTick = System.DateTime.Now.Ticks + System.TimeSpan.FromSeconds(timeToWait).Ticks;
                PlayerPrefs.SetString("START_TICK", startTick.ToString());
            }
        }
        UIManager.Instance.ShowGameOver(defeatedEnemyCount, canContinue);
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("LEVEL", currentLevelIndex + 1);
        // Position is sent as "x,y,z" text.
        eventParameters.Add("POS", PlayerController.Instance.transform.position.x.ToString() + "," + PlayerController.Instance.transform.position.y.ToString() + "," + PlayerController.Instance.transform.position.z.ToString());
        FBManager.LogAppEvent(AppEventsName.LoseGame, 1f, eventParameters);
    }

    /// <summary>
    /// If the player has passed the first section and holds at least restoreSectionCost coins, the
    /// replay panel is shown with that cost. Otherwise the checkpoint is cleared and the scene
    /// reloads from section 0.
    /// </summary>
    public void ReplayGame()
    {
        int unlockedLevel = PlayerPrefs.GetInt("UNLOCKED_LEVEL", 0);
        if (unlockedLevel >= 1)
        {
            AdsManager.ShowInsterstitials();
        }
        if (lastSectionIndex > 1 && totalCoin >= restoreSectionCost)
        {
            UIManager.Instance.HideGameOverPanel();
            UIManager.Instance.ShowReplayPanel(restoreSectionCost, currentLevelIndex);
        }
        else
        {
            ResetSavePoint();
            Dictionary<string, object> eventParameters = new Dictionary<string, object>();
            eventParameters.Add("LEVEL", currentLevelIndex + 1);
            FBManager.LogAppEvent(AppEventsName.ReplayGame, 1f, eventParameters);

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
    
	/// <summary>
	/// Turns the current section's end wall into a trigger so the player can pass through it, and
	/// shows the go hint; a section without an end wall is left unchanged.
	/// </summary>
	public void SectionMissionCompleted()
    {
        if (currentSection.SectionWallEnd != null)
        {
            currentSection.SectionWallEnd.GetComponent<Collider2D>().isTrigger = true;
            UIManager.Instance.ShowGoIntruction();
        }
    }

    /// <summary>
    /// Endless levels add a random section each time. Other levels load the next section in order,
    /// and a request past the last one wins the level.
    /// </summary>
    public void GenerateNextSection()
    {
        if (currentLevel.endLess)
        {
            GenerateSection(UnityEngine.Random.Range(0, currentLevel.sections.Length));
        }
        else
        {
            if (lastSectionIndex < currentLevel.sections.Length)
            {
                StartCoroutine(GenerateSectionAsync(lastSectionIndex, currentLevel, null));
                lastSectionIndex++;
            }
            else
            {
                GameWin();
            }
        }
    }

    /// <summary>
    /// When two or more sections exist, destroys the oldest before loading. It then polls the async
    /// load every 0.1 seconds, places the instance with InitSection and invokes callBack if one was
    /// given. The currentLevel parameter shadows the field.
    /// </summary>
    IEnumerator GenerateSectionAsync(int index, Level currentLevel, EventHandler callBack)
    {
        if (listSectionGenerated.Count >= 2)
        {
            Destroy(listSectionGenerated[0]);
            listSectionGenerated.RemoveAt(0);
        }
        string path = GetLevelSectionPrefabPath(currentLevel.sections[index]);
        ResourceRequest request = Resources.LoadAsync<GameObject>(path);
        while (!request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        GameObject prefab = request.asset as GameObject;
        InitSection(Instantiate(prefab), index);
        if (callBack != null)
        {
            callBack(this, new EventArgs());
        }
    }
    
    /// <summary>
    /// For example, level index 2 and section "A" give Levels\Level-3\A.
    /// </summary>
    string GetLevelSectionPrefabPath(string section)
    {
        return "Levels\\Level-" + (currentLevelIndex + 1) + "\\" + section;
    }

    /// <summary>
    /// Loads a section synchronously from the same path that GetLevelSectionPrefabPath builds.
    /// Endless levels cache each prefab after its first load and instantiate it through
    /// InitSectionAsync; other levels instantiate it at once.
    /// </summary>
    void GenerateSection(int index)
    {
        GameObject prefab = null;
        string path = "Levels\\Level-" + (currentLevelIndex + 1) + "\\" + currentLevel.sections[index];
        if (currentLevel.endLess)
        {
            if (lsCachedPrefab.ContainsKey(path))
            {
                prefab = lsCachedPrefab[path];
            }
            else
            {
                prefab = Resources.Load<GameObject>(path);
                lsCachedPrefab.Add(path, prefab);
            }
        }
        else
        {
            prefab = Resources.Load<GameObject>(path);
        }
        if (currentLevel.endLess)
        {
            StartCoroutine(InitSectionAsync(prefab, index));
        }
        else
        {
            InitSection(Instantiate(prefab), index);
        }
    }

    /// <summary>
    /// Keeps endless mode to at most three sections by destroying the oldest after the new one is
    /// added.
    /// </summary>
    IEnumerator InitSectionAsync(GameObject prefab, int index)
    {
        InitSection(Instantiate(prefab), index);
        if (listSectionGenerated.Count >= 3)
        {
            Destroy(listSectionGenerated[0]);
            listSectionGenerated.RemoveAt(0);
        }
        yield return null;
    }

    /// <summary>
    /// Moves the new section so its SectionStart lands on lastSectionPosition, then records its
    /// SectionEnd for the next one. With lastSectionPosition at (10,0,0), the root at (0,0,0) and
    /// SectionStart at (-5,0,0), the root moves to (15,0,0) and the start sits at 10.
    /// </summary>
    void InitSection(GameObject newSection, int index)
    {
        newSection.SetActive(true);
        Section s = newSection.GetComponent<Section>();
        newSection.transform.position = lastSectionPosition + (newSection.transform.position - s.SectionStart.transform.position);
        lastSectionPosition = s.SectionEnd.transform.position;
        listSectionGenerated.Add(newSection);
        s.sectionIndex = index;
        // Later sections start with their wall off; HitCheckPoint turns it on when the player
        // reaches their checkpoint.
        if (index > 0)
        {
            s.SectionWall.SetActive(false);
        }
        newSection.transform.SetParent(this.transform);

        // Endless sections never block movement: the entry wall is off and both walls become
        // triggers.
        if (currentLevel.endLess)
        {
            s.SectionWall.SetActive(false);
            s.SectionWall.GetComponent<Collider2D>().isTrigger = true;
            if (s.SectionWallEnd != null)
            {
                s.SectionWallEnd.GetComponent<Collider2D>().isTrigger = true;
            }
        }
    }

    /// <summary>
    /// Makes the checkpoint's section current and saves it (non-endless only) with the running
    /// counts so Start can resume there. It then hides the checkpoint, raises the section wall and
    /// hooks up the battle. Past section 0, the oldest loaded section is destroyed.
    /// </summary>
    public void HitCheckPoint(GameObject g)
    {
        currentSection = g.GetComponentInParent<Section>();
        if (!currentLevel.endLess)
        {
            PlayerPrefs.SetInt("LAST_CHECKPOINT_" + currentLevelIndex, currentSection.sectionIndex);
        }
        PlayerPrefs.SetInt("LAST_ENEMY_COUNT_" + currentLevelIndex, enemyCount);
        PlayerPrefs.SetInt("LAST_DEFEATED_COUNT_" + currentLevelIndex, defeatedEnemyCount);
        g.SetActive(false);
        currentSection.SectionWall.SetActive(true);
        RegisterBattle();

        if (currentSection.sectionIndex > 0)
        {
            Destroy(listSectionGenerated[0]);
            listSectionGenerated.RemoveAt(0);
        }
    }

    /// <summary>
    /// Resets the round count and subscribes to the current section's battle if it has one; Unity's
    /// object-to-bool conversion treats a missing battle as false.
    /// </summary>
    private void RegisterBattle()
    {
        battleRound = 0;
        if (currentSection.battle)
        {
            currentSection.battle.OnFinished = BattleCompleted;
            currentSection.battle.OnNewRound = BattleNewRound;
        }
    }

    /// <summary>
    /// Adds count times coinMultiplier to this run's coins and passes both the new total and the
    /// gain to the UI.
    /// </summary>
    public void HitCoin(int count)
    {
        int earnCoin = coinMultiplier * count;
        coin += earnCoin;
        UIManager.Instance.UpdateCoin(coin, earnCoin);
    }

    /// <summary>
    /// The first round event brings battleRound to 1 and shows nothing; from the second on it shows
    /// "Round 2" and so on.
    /// </summary>
    void BattleNewRound(object sender, EventArgs e)
    {
        battleRound++;
        if (battleRound > 1)
        {
            InstructionInfo instructionInfo = new InstructionInfo();
            instructionInfo.text = "Round " + battleRound;
            UIManager.Instance.ShowInstruction(instructionInfo);
        }
    }

    /// <summary>
    /// Once the battle ends, the section's exit opens.
    /// </summary>
    void BattleCompleted(object sender, EventArgs e)
    {
        SectionMissionCompleted();
    }

    /// <summary>
    /// Counts frozenTime down by the frame time. When it runs out, it thaws each enemy in lsFrozen
    /// that still exists, restores its sprites and clears the list.
    /// </summary>
    void Defrozen()
    {
        if (frozenTime > 0f)
        {
            frozenTime -= Time.deltaTime;
            if (frozenTime <= 0f)
            {
                frozenTime = 0f;
                for (int i = 0; i < lsFrozen.Count; i++)
                {
                    if (lsFrozen[i] == null || lsFrozen[i].gameObject == null)
                    {
                        continue;
                    }
                    EnemyBase enemy = lsFrozen[i];
                    enemy.OnDeFrozen();
                    Defrozen(enemy.gameObject);
                }
                lsFrozen.Clear();
            }
        }
    }

    /// <summary>
    /// Restores the normal material and re-enables every child sprite.
    /// </summary>
    public void Defrozen(GameObject g)
    {
        SpriteRenderer[] spRenders = g.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer s in spRenders)
        {
            s.sharedMaterial = spriteMaterial;
            s.enabled = true;
        }
    }

    /// <summary>
    /// Called every frame from Update; each generator keeps its own timers and caps.
    /// </summary>
    private void GenerateItems()
    {
        GenerateBloodItem();
        GenerateGrenadesItem();
        GenerateGunItem();
    }

    /// <summary>
    /// Rolls only while the player holds gun "1", before any gun has dropped in this run, and after
    /// gunTime seconds. Each frame a roll between 0.5 and 0.55, about a 5% chance, drops a random
    /// gun item 20 units to the left of the player and 3 units along negative z.
    /// </summary>
    private void GenerateGunItem()
    {
        if (PlayerController.Instance.gunId == "1"
            && !isGenerateGun
            && Time.timeSinceLevelLoad >= gunTime)
        {
            float rate = UnityEngine.Random.Range(0f, 1f);
            if (rate >= 0.5f && rate <= 0.55f)
            {
                int randomIndex = UnityEngine.Random.Range(0, gunItems.Length);
                Instantiate(gunItems[randomIndex], PlayerController.Instance.transform.position - Vector3.right * 20f + 3 * Vector3.back, Quaternion.identity);
                isGenerateGun = true;
            }
        }
    }

    /// <summary>
    /// While under the level's cap and the player has no grenades, time builds up. Once it reaches
    /// grenadesTime, each frame rolls about a 1% chance (0.50–0.51) to spawn a carrier holding
    /// grenadesItem, and the timer restarts.
    /// </summary>
    private void GenerateGrenadesItem()
    {
        if (itemGrenadesCount < currentLevel.grenadesItemCount && PlayerController.Instance.grenadeCount == 0)
        {
            if (totalTimeGeneratedGrenades >= grenadesTime)
            {
                float rate = UnityEngine.Random.Range(0f, 1f);
                if (rate >= 0.50f && rate <= 0.51)
                {
                    totalTimeGeneratedGrenades = 0;
                    GameObject generated = Instantiate(carryItem, PlayerController.Instance.transform.position - Vector3.right * 20f + 2 * Vector3.back, Quaternion.identity);
                    AirPlane airPlane = generated.GetComponent<AirPlane>();
                    airPlane.CarryItem = grenadesItem;
                    itemGrenadesCount++;
                }
            }
            totalTimeGeneratedGrenades += Time.deltaTime;
        }
    }

    /// <summary>
    /// At 45% health or below, time builds up. Every bloodItemTime seconds one roll is made and the
    /// timer restarts whether or not it succeeds. The item spawns when the roll is at least 1 −
    /// 0.01 × health, so at 40% health the threshold is 0.6, about a 40% chance.
    /// </summary>
    private void GenerateBloodItem()
    {
        if (itemBloodCount < currentLevel.bloodItemCount)
        {
            float health = PlayerController.Instance.GetHealthPercent();
            if (health <= 45)
            {
                if (totalTimeGeneratedBlood >= bloodItemTime)
                {
                    totalTimeGeneratedBlood = 0;
                    float rate = UnityEngine.Random.Range(0f, 1f);
                    if (rate >= 1.0 - 0.01 * health)
                    {
                        Instantiate(bloodItem, PlayerController.Instance.transform.position - Vector3.right * 20f + 3 * Vector3.back, Quaternion.identity);
                        itemBloodCount++;
                    }
                }
                totalTimeGeneratedBlood += Time.deltaTime;
            }
        }
    }

    public void UpdateTotalCoin()
    {
        // A missing key gives 0.
        totalCoin = PlayerPrefs.GetInt("TOTAL_COIN");
    }

    /// <summary>
    /// Nothing runs unless a player exists and is alive; endless levels skip the thaw timer, item
    /// spawns and mission count.
    /// </summary>
    void Update()
    {
        if (PlayerController.Instance == null || PlayerController.Instance.state != PlayerState.Alive)
        {
            return;
        }
        if (!currentLevel.endLess)
        {
            Defrozen();
            GenerateItems();
            if (currentSection.battle != null && currentSection.battle.isActive)
            {
                UIManager.Instance.UpdateMission(currentSection.battle.RemainCount());
            }
        }
    }
}
