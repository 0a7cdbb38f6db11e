/*
 * Builds, inside one Engine.Build call, the objects both scenes draw on: one blank 32×32 sprite,
 * one audio clip per name in clipNames, a three-world level config, three gun prefabs each with
 * its own bullet prefab, two player prefabs, and a store model whose items point at those prefabs.
 * The order inside Build matters: Blank must exist before the worlds, guns and players use it, and
 * Guns and Players must be filled before the store items take them by index. Audio later reads
 * Clips and puts Clips[0] on each scene's looping music source, so Build has to run before any
 * scene calls it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The assets Unity would load from the project: configs, prefabs, placeholder clips and blank sprites.</summary>
public static partial class GameAssets
{
    /// <summary>
    /// These fields are set only inside Build and stay null until it has run.
    /// </summary>
    public static WorldConfig Worlds;
    public static StoreModel Store;
    public static Sprite Blank;
    public static AudioClip[] Clips;
    public static GameObject[] Players;
    public static GameObject[] Guns;

    /// <summary>
    /// The order here is each clip's index in Clips; "bg" has to stay first because Audio takes
    /// Clips[0] as the music.
    /// </summary>
    static readonly string[] clipNames =
    {
        "bg", "click1", "coin", "jump", "die", "uup", "ouch", "win", "win1", "win2", "go", "goodjob", "welldone", "cool",
        "greatjob", "excellent", "fantastic", "typing", "clock", "firework", "car-engine", "airplane", "ice-effect",
        "ClickOrPickup", "buycoin", "luckyrotate", "getluckyitem", "falling", "shotguns", "creaking", "explosion"
    };

    public static void Build()
    {
        Engine.Build(() =>
        {
            Blank = NewSprite("blank");
            List<AudioClip> clips = new List<AudioClip>();
            // Clips are mono at 44100 Hz and not streamed, so "bg" gets 44100 * 60 = 2,646,000
            // samples, which is 60 seconds, and every other clip gets 22050 samples, which is half
            // a second.
            foreach (string n in clipNames) clips.Add(AudioClip.Create(n, n == "bg" ? 44100 * 60 : 22050, 1, 44100, false));
            Clips = clips.ToArray();
            Worlds = BuildWorlds();
            // Arguments are id, gun speed and bullet damage, so Gun2 has speed 0.2 and damage 30;
            // every bullet moves at the fixed speed 15 that NewGun sets.
            Guns = new[] { NewGun("1", 0.3f, 20), NewGun("2", 0.2f, 30), NewGun("3", 0.5f, 60) };
            Players = new[] { NewPlayer("Gunner"), NewPlayer("Ranger") };
            Store = ScriptableObject.CreateInstance<StoreModel>();
            // Store items match the prefabs by array index, so reordering Players or Guns changes
            // what each priced item sells; the first item of each list costs 0.
            Store.players = new List<StoreItem>
            {
                new StoreItem { prefab = Players[0], name = "Gunner", desc = "The first hero", price = 0 },
                new StoreItem { prefab = Players[1], name = "Ranger", desc = "Tough and fast", price = 1000 }
            };
            Store.guns = new List<StoreItem>
            {
                new StoreItem { prefab = Guns[0], name = "Pistol", desc = "Free bullets", price = 0 },
                new StoreItem { prefab = Guns[1], name = "Rifle", desc = "Fast shots", price = 500 },
                new StoreItem { prefab = Guns[2], name = "Bazooka", desc = "Heavy damage", price = 1500 }
            };
            // Runs last, once Blank, Clips, Worlds, Guns, Players and Store are all set.
            BuildLevelAssets();
        });
    }

    /// <summary>
    /// Each call makes its own new texture; the centred pivot and 32 pixels per unit make the
    /// sprite one world unit square, and the name goes on the texture, not on the sprite.
    /// </summary>
    public static Sprite NewSprite(string name)
    {
        Texture2D tex = new Texture2D(32, 32);
        tex.name = name;
        return Sprite.Create(tex, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 32);
    }

    /// <summary>3 worlds of 5 levels; the last level of world 2 is the endless level; level 2 passes the level parts.</summary>
    static WorldConfig BuildWorlds()
    {
        WorldConfig config = ScriptableObject.CreateInstance<WorldConfig>();
        config.worlds = new List<World>();
        string[] names = { "Jungle", "Desert", "City" };
        for (int w = 0; w < 3; w++)
        {
            World world = new World { name = names[w], icon = Blank, levels = new Level[5] };
            for (int i = 0; i < 5; i++)
            {
                // Levels are numbered 1 to 15 across the worlds; for example w = 1 and i = 4 give
                // n = 10, the one endless level, and w = 0 and i = 1 give n = 2, the only level
                // with the "Parts" section.
                int n = w * 5 + i + 1;
                bool endless = n == 10;
                // maxBlood grows 10 per level, from 110 at level 1 to 250 at level 15; only the
                // endless level names a stagePrefab, all others get an empty string.
                world.levels[i] = new Level
                {
                    name = "Level " + n,
                    desc = endless ? "Endless road" : "Mission " + n,
                    sections = endless ? new[] { "Road1", "Road2" } : n == 2 ? new[] { "Section1", "Parts", "Section3" } : new[] { "Section1", "Section2", "Section3" },
                    stagePrefab = endless ? "Stage" : string.Empty,
                    endLess = endless,
                    maxBlood = 100 + 10 * n,
                    bloodItemCount = 1,
                    grenadesItemCount = 1
                };
            }
            config.worlds.Add(world);
        }
        return config;
    }

    static GameObject NewGun(string id, float speed, float damage)
    {
        // The bullet is built and made an asset first so the gun's bullet field can hold it; it is
        // a 0.2 × 0.2 trigger on a kinematic body with no gravity.
        GameObject bullet = Ui.Thing("Bullet" + id, null);
        bullet.tag = "Bullet";
        bullet.layer = LayerMask.NameToLayer("BulletPlayer");
        Ui.Sprite(bullet, Blank);
        Ui.Box(bullet, 0.2f, 0.2f, true);
        Ui.Add<Rigidbody2D>(bullet, b => { b.isKinematic = true; b.gravityScale = 0; });
        // layerNotDamaged is the mask of the "Player" layer, which MainGameScene puts the player
        // object on.
        Ui.Add<Bullet>(bullet, b => { b.damage = damage; b.speed = 15; b.layerNotDamaged = LayerMask.GetMask("Player"); });
        Engine.MakeAsset(bullet);

        GameObject gun = Ui.Thing("Gun" + id, null);
        Ui.Sprite(gun, Blank);
        // Muzzle sits 0.5 units along x from the gun and is also the gun's gunEffect object.
        GameObject muzzle = Ui.Thing("Muzzle", gun.transform, 0.5f, 0);
        Ui.Sprite(muzzle, Blank);
        // Every gun starts with a bulletCount of 50, whatever its id.
        Ui.Add<Gun>(gun, g => { g.id = id; g.speed = speed; g.bullet = bullet; g.gunEffect = muzzle; g.bulletCount = 50; });
        return Engine.MakeAsset(gun);
    }

    static GameObject NewPlayer(string name)
    {
        GameObject player = Ui.Thing(name, null);
        Ui.Sprite(player, Blank);
        Ui.Add<Animator>(player);
        // Face sits 0.3 units above the player's origin and GunHolder 0.2 units to its right; the
        // three face sprites are new blank textures named after the player.
        GameObject face = Ui.Thing("Face", player.transform, 0, 0.3f);
        SpriteRenderer faceRenderer = Ui.Sprite(face, Blank);
        GameObject holder = Ui.Thing("GunHolder", player.transform, 0.2f, 0);
        Ui.Add<PlayerInfo>(player, p =>
        {
            p.normalFace = NewSprite(name + "-normal");
            p.funFace = NewSprite(name + "-fun");
            p.sadFace = NewSprite(name + "-sad");
            p.face = faceRenderer;
            p.gunHolder = holder;
        });
        return Engine.MakeAsset(player);
    }

    /// <summary>The AudioManager object both scenes hold: named clips, effect sources, long-effect sources and music.</summary>
    public static AudioManager Audio(Transform parent)
    {
        // The manager object goes under the given parent, or at the root when parent is null as
        // both scenes pass; its sources are children named Effect0 to Effect2, LongEffect0 and
        // LongEffect1, and Music.
        GameObject g = Ui.Thing("AudioManager", parent);
        AudioSource[] effects = new AudioSource[3];
        for (int i = 0; i < effects.Length; i++) effects[i] = Ui.Thing("Effect" + i, g.transform).AddComponent<AudioSource>();
        AudioSource[] longEffects = new AudioSource[2];
        for (int i = 0; i < longEffects.Length; i++) longEffects[i] = Ui.Thing("LongEffect" + i, g.transform).AddComponent<AudioSource>();
        AudioSource music = Ui.Thing("Music", g.transform).AddComponent<AudioSource>();
        // Needs Clips from Build; with Build not yet run, Clips is null here.
        music.clip = Clips[0];
        music.loop = true;
        return Ui.Add<AudioManager>(g, a =>
        {
            a.Clips = Clips;
            a.Effects = effects;
            a.LongEffects = longEffects;
            a.BgMusic = music;
        });
    }
}
