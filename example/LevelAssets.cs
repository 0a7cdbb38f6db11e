/*
 * Builds the game scene's assets into static fields and registers the level sections under
 * Resources paths. BuildLevelAssets creates the enemy, pick-ups, effects, carrier plane, grenade
 * and tutorial first, because the section builders read those fields (Enemy above all) while they
 * run. Each section is one shared object, built once and registered under every level that lists
 * it. The helpers keep two rules: a Box with a tag is a tagged trigger and one without is a solid
 * collider, and a NewItem with no parent becomes an asset while one with a parent stays a child.
 * The car, stage and tutorial builders also read Guns[0], which must already exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameAssets
{
    /// <summary>
    /// These fields stay null until BuildLevelAssets fills them; the builders below read several of
    /// them, so the order of assignment matters.
    /// </summary>
    public static LevelInstructions Instructions;
    public static GameObject Enemy;
    public static GameObject BloodItem;
    public static GameObject GrenadesItem;
    public static GameObject GunItem;
    public static GameObject BulletItem;
    public static GameObject ShieldItem;
    public static GameObject FireWork;
    public static GameObject Carrier;
    public static GameObject CoinEffect;
    public static GameObject IceEffect;
    public static GameObject Grenade;
    public static GameObject Tutorial;

    /// <summary>The game scene's assets: level sections in Resources, enemies, items, effects.</summary>
    static void BuildLevelAssets()
    {
        // LevelInstructions is created through ScriptableObject.CreateInstance. Only levels 1 and
        // 2 get dialogs.
        Instructions = ScriptableObject.CreateInstance<LevelInstructions>();
        Instructions.levels = new List<LevelInstruction>
        {
            Dialog(1, "Welcome to the jungle, hero!", "Walk right, shoot every enemy and reach the end."),
            Dialog(2, "They are back, and there are more of them.")
        };
        // Built first, because NewSection's spawner nodes and NewPartsSection's boss both read
        // Enemy.
        Enemy = NewEnemy();
        // Each pick-up is given a null parent, so NewItem returns it through Engine.MakeAsset.
        BloodItem = NewItem(null, "BloodItem", ItemType.Blood, 0);
        GrenadesItem = NewItem(null, "GrenadesItem", ItemType.Grenade, 2);
        GunItem = NewItem(null, "GunItem", ItemType.Gun, 2);
        BulletItem = NewItem(null, "BulletItem", ItemType.Bullet, 20);
        ShieldItem = NewItem(null, "ShieldItem", ItemType.Shield, 10);
        CoinEffect = Effect("CoinEffect", 0.5f);
        IceEffect = Effect("IceEffect", 1f);
        FireWork = Effect("FireWork", 3f);
        // FireWork gets a ParticleSystem on top of the plain effect.
        FireWork.AddComponent<ParticleSystem>();
        Carrier = Ui.Thing("AirPlane", null);
        Ui.Sprite(Carrier, Blank);
        // The carrier reads GrenadesItem, so it must come after that field is set.
        Ui.Add<AirPlane>(Carrier, a => a.CarryItem = GrenadesItem);
        Engine.MakeAsset(Carrier);
        // This Explosion is reachable only through the Grenade's Grenades component; the barrel in
        // NewPartsSection builds its own.
        GameObject explosion = Effect("Explosion", 0.5f);
        Grenade = Ui.Thing("Grenade", null);
        Grenade.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        Ui.Sprite(Grenade, Blank);
        Ui.Add<Rigidbody2D>(Grenade, b => b.gravityScale = 0.6f);
        Ui.Add<Grenades>(Grenade, g =>
        {
            g.explosion = explosion;
            g.explosionSound = "explosion";
            g.rangeForce = 4;
            g.minDamage = 20;
            // Objects on the Player layer are left out of grenade damage.
            g.layerNotDamage = LayerMask.GetMask("Player");
        });
        Engine.MakeAsset(Grenade);
        Tutorial = NewTutorial();

        // Keys are the names that the levels list in Worlds. A section name or stagePrefab missing
        // from this dictionary throws KeyNotFoundException at parts[s].
        Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>
        {
            { "Section1", NewSection("Section1", "Enemies ahead! Shoot them all.", ItemType.Grenade, 2) },
            { "Section2", NewSection("Section2", "A better gun is waiting.", ItemType.Gun, 2) },
            { "Section3", NewSection("Section3", "Last stand: reach the end!", ItemType.Blood, 0) },
            { "Road1", NewSection("Road1", "Drive!", ItemType.Bullet, 20) },
            { "Road2", NewSection("Road2", string.Empty, ItemType.Shield, 10) },
            { "Parts", NewPartsSection() },
            { "Stage", NewStage() }
        };
        // n counts levels across all worlds from 1, without restarting per world: if the first
        // world has 3 levels, the next world's first level registers under Level-4.
        int n = 0;
        foreach (World w in Worlds.worlds)
        {
            foreach (Level l in w.levels)
            {
                n++;
                List<string> names = new List<string>(l.sections);
                // An empty stagePrefab adds no extra name.
                if (l.stagePrefab.Length > 0) names.Add(l.stagePrefab);
                // The escaped string yields paths such as Levels\Level-3\Section2, and the same
                // section object is registered under every level that lists it.
                foreach (string s in names) Resources.Register("Levels\\Level-" + n + "\\" + s, parts[s]);
            }
        }
    }

    static LevelInstruction Dialog(int level, params string[] lines)
    {
        LevelInstruction d = new LevelInstruction { level = level };
        // Each line becomes one info with time 1, kept in the given order.
        foreach (string l in lines) d.Infos.Add(new LevelInstructionInfo { message = l, time = 1 });
        return d;
    }

    static GameObject Effect(string name, float time)
    {
        GameObject g = Ui.Thing(name, null);
        Ui.Sprite(g, Blank);
        // The lifetime goes on DestroyAfterTime; the caller's time sets how long each effect
        // stays.
        Ui.Add<DestroyAfterTime>(g, d => d.time = time);
        return Engine.MakeAsset(g);
    }

    /// <summary>A pick-up (prefab when parent is null): tag Item, trigger box, Item script.</summary>
    static GameObject NewItem(Transform parent, string name, ItemType type, int data, float x = 0, float y = 0)
    {
        // x and y place the item within its parent; prefabs keep 0, 0.
        GameObject g = Ui.Thing(name, parent, x, y);
        g.tag = "Item";
        Ui.Sprite(g, Blank);
        // The true argument makes the 0.6 by 0.6 box a trigger, so pick-ups are walked through
        // rather than stood on.
        Ui.Box(g, 0.6f, 0.6f, true);
        Ui.Add<Item>(g, i =>
        {
            i.type = type;
            i.data = data;
            i.pickUpSound = "ClickOrPickup";
            i.createdObject = new CreateObject[0];
        });
        // Only parentless items go through MakeAsset; items inside a section are returned as plain
        // children.
        return parent == null ? Engine.MakeAsset(g) : g;
    }

    static Health AddHealth(GameObject g, float max, bool broken)
    {
        return Ui.Add<Health>(g, h =>
        {
            h.maxValue = max;
            h.isAutoBrokenEffect = broken;
            // Empty arrays are set here, so nothing is created or activated on death unless a
            // caller fills them.
            h.CreateOnDead = new CreateObject[0];
            h.ActiveOnDead = new GameObject[0];
        });
    }

    static Gun AddGun(Transform parent, GameObject bullet, float speed, float x, float y)
    {
        // Under a RectTransform parent the gun is a UI node named TutGun and x, y are not used;
        // otherwise it is a Gun thing placed at x, y.
        GameObject gun = parent is RectTransform ? Ui.Node("TutGun", parent) : Ui.Thing("Gun", parent, x, y);
        // The gun takes its owner's layer, for example Enemy.
        gun.layer = parent.gameObject.layer;
        Ui.Sprite(gun, Blank);
        // The muzzle sits half a unit ahead of the gun and serves as its gunEffect.
        GameObject muzzle = Ui.Thing("Muzzle", gun.transform, 0.5f, 0);
        Ui.Sprite(muzzle, Blank);
        return Ui.Add<Gun>(gun, g =>
        {
            // Every gun built here gets the id "enemy", the car and tutorial guns included; the
            // boss in NewPartsSection gets "boss" through GunBoss.
            g.id = "enemy";
            g.bullet = bullet;
            g.gunEffect = muzzle;
            g.speed = speed;
        });
    }

    /// <summary>The enemy: walks to the player and shoots bullets on layer BulletEnemy that spare layer Enemy; dies with its Health.</summary>
    static GameObject NewEnemy()
    {
        GameObject bullet = Ui.Thing("EnemyBullet", null);
        bullet.tag = "Bullet";
        // Bullets sit on the BulletEnemy layer and are kinematic with no gravity; with speed 10
        // and damage 20 they spare anything on the Enemy layer.
        bullet.layer = LayerMask.NameToLayer("BulletEnemy");
        Ui.Sprite(bullet, Blank);
        Ui.Box(bullet, 0.2f, 0.2f, true);
        Ui.Add<Rigidbody2D>(bullet, b => { b.isKinematic = true; b.gravityScale = 0; });
        Ui.Add<Bullet>(bullet, b => { b.damage = 20; b.speed = 10; b.layerNotDamaged = LayerMask.GetMask("Enemy"); });
        Engine.MakeAsset(bullet);

        GameObject enemy = Ui.Thing("Enemy", null);
        enemy.layer = LayerMask.NameToLayer("Enemy");
        Ui.Sprite(enemy, Blank);
        Ui.Box(enemy, 0.8f, 1.6f);
        Ui.Add<Rigidbody2D>(enemy, b => b.freezeRotation = true);
        // 40 health with no broken effect; the two lines after it are set on the Health returned
        // by AddHealth.
        Health health = AddHealth(enemy, 40, false);
        health.isDestroyOnDead = true;
        health.soundOnDead = "die";
        // The gun sits at (0.3, 0.1) on the enemy with speed 1.
        AddGun(enemy.transform, bullet, 1, 0.3f, 0.1f);
        Ui.Add<Enemy>(enemy, e => e.velocity = new Vector2(1.5f, 0));
        return Engine.MakeAsset(enemy);
    }

    static GameObject Box(string name, Transform parent, float x, float y, float w, float h, string tag = null)
    {
        GameObject g = Ui.Thing(name, parent, x, y);
        // Giving a tag makes the box a trigger: CheckPoint and NextSection are tagged triggers,
        // while Ground and the walls stay solid.
        Ui.Box(g, w, h, tag != null);
        if (tag != null) g.tag = tag;
        return g;
    }

    /// <summary>A placeholder section 24 wide: ground, walls, checkpoint, coins, instruction, battle (not on roads), item, next-section trigger.</summary>
    static GameObject NewSection(string name, string hint, ItemType item, int data)
    {
        Section s = NewFrame(name, 24);
        Transform t = s.transform;
        // Three coins at x = 4, 5 and 6, at height 0.8.
        for (int i = 0; i < 3; i++) Ui.Sprite(Box("Coin", t, 4 + i, 0.8f, 0.5f, 0.5f, "Coin"), Blank);
        // Only a non-empty hint adds an Instruction, so Road2 has none.
        if (hint.Length > 0) Box("Instruction", t, 7, 1, 1, 4, "Instruction").AddComponent<Instruction>().info = new InstructionInfo { text = hint };
        NewItem(t, "Item", item, data, 12, 0.8f);
        // Road sections get no battle and no SectionWallEnd, so battle and SectionWallEnd stay
        // unset on them.
        if (!name.StartsWith("Road"))
        {
            GameObject battle = Ui.Thing("Battle", t, 14, 0);
            s.battle = battle.AddComponent<Spawner>();
            // Only Section3 sets isWaitAllNode.
            s.battle.isWaitAllNode = name == "Section3";
            // The trigger sits at local −4 under the battle at 14, which is x = 10 in the section,
            // ahead of the item at 12.
            Box("BattleTrigger", battle.transform, -4, 1, 1, 4, "Trigger");
            Ui.Add<SpawnerNode>(Ui.Thing("Node", battle.transform, 5, 1), node =>
            {
                node.prefab = Enemy;
                // The node sits at section x = 19 and spawns 2 of the Enemy prefab, 0.3 s apart,
                // with two SpawnerEnemy entries: 40 blood at speed 1.5, and 60 blood at speed 2.
                node.spawncount = 2;
                node.spawntime = 0.3f;
                node.info = new[] { new SpawnerEnemy { Blood = 40, Speed = 1.5f, GunSpeed = 1 }, new SpawnerEnemy { Blood = 60, Speed = 2, GunSpeed = 0.8f } };
            });
            // SectionWallEnd stands at x = 21, three units before a 24-long section ends.
            s.SectionWallEnd = Box("SectionWallEnd", t, 21, 4, 1, 10);
        }
        return s.gameObject;
    }

    /// <summary>What every section has: start and end, ground, the wall behind, the checkpoint, the next-section trigger at the end.</summary>
    static Section NewFrame(string name, float length)
    {
        Transform t = Ui.Thing(name, null).transform;
        Section s = t.gameObject.AddComponent<Section>();
        s.SectionStart = Ui.Thing("SectionStart", t);
        // For length 24: the end is at x = 24, and the ground is centred at 12 and 24 wide,
        // spanning 0 to 24 with its top at y = 0.
        s.SectionEnd = Ui.Thing("SectionEnd", t, length, 0);
        Box("Ground", t, length / 2, -0.5f, length, 1).layer = LayerMask.NameToLayer("Ground");
        // The wall sits at −0.5, just behind the start.
        s.SectionWall = Box("SectionWall", t, -0.5f, 4, 1, 10);
        s.CheckPoint = Box("CheckPoint", t, 2, 1, 1, 4, "CheckPoint");
        // NextSection sits one unit before the end, at 23 for length 24.
        Box("NextSection", t, length - 1, 1, 1, 4, "NextSection");
        return s;
    }

    /// <summary>The endless level's stage: the auto car it drives in and three nodes of flying enemies made by time.</summary>
    static GameObject NewStage()
    {
        GameObject car = Ui.Thing("Car", null);
        car.tag = "Car";
        Ui.Sprite(car, Blank);
        Ui.Box(car, 3, 1);
        Ui.Add<Rigidbody2D>(car, b => b.mass = 2);
        car.AddComponent<Animator>();
        GameObject[] wheels = new GameObject[2];
        // 2 * i - 1 puts the two wheels at x = −1 and x = 1, half a unit below the car's centre.
        for (int i = 0; i < 2; i++) Ui.Sprite(wheels[i] = Ui.Thing("Wheel" + i, car.transform, 2 * i - 1, -0.5f), Blank);
        GameObject driver = Ui.Thing("DriverPos", car.transform, 0, 1);
        // The car's gun fires the bullet of Guns[0], so Guns must be built before this.
        AddGun(car.transform, Guns[0].GetComponent<Gun>().bullet, 0.3f, 1.5f, 0.2f);
        Ui.Add<Car>(car, c =>
        {
            c.wheels = wheels;
            c.driverPos = driver;
            c.isAutoCar = true;
            c.isRight = true;
            // isAutoCar and isRight are set, with rotateRange from −15 to 15.
            c.rotateRange = new[] { -15f, 15f };
        });
        Engine.MakeAsset(car);

        GameObject drone = Ui.Thing("Drone", null);
        drone.layer = LayerMask.NameToLayer("Enemy");
        Ui.Sprite(drone, Blank);
        Ui.Box(drone, 0.8f, 0.8f);
        AddHealth(drone, 40, false).isDestroyOnDead = true;
        drone.AddComponent<EnemyBase>();
        Ui.Add<SinMoving>(drone, m => m.height = 1);
        Engine.MakeAsset(drone);

        GameObject stage = Ui.Thing("Stage", null);
        Ui.Add<Stage>(stage, s =>
        {
            s.vehiclePrefab = car;
            s.Nodes = new List<StageNode>();
            // Three nodes, each with one drone at time 2, 4 and 6.
            for (int i = 1; i <= 3; i++)
            {
                StageObject o = new StageObject { Object = new CreateObject { Prefab = drone }, time = 2 * i };
                s.Nodes.Add(new StageNode { Objects = new[] { o } });
            }
        });
        // The stage itself is returned without MakeAsset, unlike the car and drone; it is
        // registered through the parts dictionary.
        return stage;
    }

    /// <summary>The tutorial prefab: a step per TutAction, fingers, texts, a small hero with a gun, an enemy, a road, the fire stick.</summary>
    static GameObject NewTutorial()
    {
        GameObject root = Ui.Node("Tutorial", null, typeof(Animator));
        TutorialManager tut = root.AddComponent<TutorialManager>();
        // Row i is paired with (TutAction)i, so the rows must follow the TutAction order; each
        // step also gets the animation "Step0" to "Step7".
        string[,] steps =
        {
            { "MOVE LEFT", "Hold the left arrow to walk left" }, { "MOVE RIGHT", "Hold the right arrow to walk right" },
            { "CAR", "Tap Enter to drive, jump to get out" }, { "FROZEN", "Collect coins, then freeze the enemies" },
            { "JUMP", "Tap Jump to jump" }, { "GRENADE", "Tap Grenade to throw one" },
            { "FIRE", "Drag the fire stick to aim and shoot" }, { "FIRE AND JUMP", "Shoot while you jump" }
        };
        tut.steps = new TutStep[8];
        // The count 8 must match both the rows above and the size of the steps array.
        for (int i = 0; i < 8; i++) tut.steps[i] = new TutStep { action = (TutAction)i, actionName = steps[i, 0], actionTitle = steps[i, 1], time = 3, animation = "Step" + i };
        Text intro = Ui.Text("TutIntro", root.transform, "Learn to play in 8 steps");
        GameObject scene = Ui.Node("TutScene", root.transform);
        ((RectTransform)scene.transform).anchoredPosition = new Vector2(0, 200);
        GameObject road = Ui.Node("TutRoad", scene.transform);
        ((RectTransform)road.transform).sizeDelta = new Vector2(600, 50);
        tut.ways = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            RectTransform way = Ui.Image("Way" + i, road.transform).rectTransform;
            way.sizeDelta = new Vector2(200, 50);
            // 200 * i - 200 puts the three 200-wide ways at −200, 0 and 200, filling the 600-wide
            // road.
            way.anchoredPosition = new Vector2(200 * i - 200, 0);
            tut.ways[i] = way.gameObject;
        }
        GameObject body = Ui.Node("TutBody", scene.transform);
        tut.player = Ui.Node("TutHero", body.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        // The hero is a UI node, so AddGun builds a TutGun node and ignores the 0, 0 position.
        AddGun(tut.player.transform, Guns[0].GetComponent<Gun>().bullet, 0.3f, 0, 0);
        tut.enemy = Ui.Node("TutEnemy", scene.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        tut.finger1 = Ui.Node("Finger1", scene.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        tut.finger2 = Ui.Node("Finger2", scene.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        tut.fireStick = Ui.Image("TutStick", scene.transform).gameObject;
        tut.fireStick.transform.localPosition = new Vector3(1, 1, 0);
        tut.arrow = Ui.Image("TutArrow", scene.transform).gameObject;
        tut.actionName = Ui.Text("TutAction", scene.transform);
        tut.actionTitle = Ui.Text("TutHint", scene.transform);
        // The tutorial scene is listed under showObjects and the intro text under hideObjects.
        tut.showObjects = new[] { scene };
        tut.hideObjects = new[] { intro.gameObject };
        // The three buttons call the manager's start, next and close methods.
        tut.buttonStart = Ui.Button("TutStart", root.transform, tut.OnStartButton).gameObject;
        tut.buttonNext = Ui.Button("TutNext", root.transform, tut.PlayNext).gameObject;
        tut.buttonClose = Ui.Button("TutClose", root.transform, tut.OnCloseButton).gameObject;
        GameObject toy = Ui.Thing("TutGrenade", null);
        Ui.Sprite(toy, Blank);
        toy.AddComponent<Rigidbody2D>();
        Ui.Add<DestroyAfterTime>(toy, d => d.time = 1);
        // The toy grenade is removed one second after it is spawned.
        tut.grenades = Engine.MakeAsset(toy);
        return Engine.MakeAsset(root);
    }
}
