/*
 * Builds one 48-long section that holds a working example of each level mechanism: a lift,
 * rotators, gears with a conveyor, chains and a rope, a seesaw with falling crates and a gate, a
 * breakable crate that opens a door, an explosive barrel, spawners, flyers and a boss. It uses the
 * frame, Box, NewItem, AddHealth, AddGun and Effect helpers and reads Enemy and GrenadesItem, so
 * it runs after those are built. Objects that other parts refer to (the lift, the door hinge, the
 * seesaw body, the gears) are kept in locals and wired in as each piece is made. Picture, Fire,
 * NewCar, NewRocket and NewLaser make the smaller pieces.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class GameAssets
{
    /// <summary>A placeholder section 48 wide that holds each level part of src/ once, running there.</summary>
    static GameObject NewPartsSection()
    {
        // Length 48 spans the ground from 0 to 48 and puts NextSection at 47.
        Transform t = NewFrame("Parts", 48).transform;
        GameObject background = Ui.Thing("Background", t, 0, 4);
        Ui.Sprite(background, Blank);
        background.AddComponent<BgLoop>();
        // The background loops and follows the player.
        background.AddComponent<FollowPlayer>();

        // a lift that a floor button starts, with wheels that turn as it moves and a top one can stand on
        GameObject lift = Ui.Thing("Lift", t, 6, 3);
        Ui.Sprite(lift, Blank);
        Ui.Box(lift, 3, 0.4f);
        lift.AddComponent<Standable>();
        // The lift has a single wheel, one unit left of and 0.3 below its centre.
        GameObject[] liftWheels = { Ui.Thing("LiftWheel", lift.transform, -1, -0.3f) };
        Ui.Sprite(liftWheels[0], Blank);
        Ui.Add<WheelMoving>(lift, w => w.wheels = liftWheels);
        List<GameObject> points = new List<GameObject>();
        for (int i = 0; i < 2; i++)
        {
            // The points sit at (6, 3) and (6, 6), the first on the lift's own start.
            GameObject p = Ui.Thing("LiftPoint" + i, t, 6, 3 + 3 * i);
            p.AddComponent<MovingNodeInfo>().pauseTime = 0.5f;
            points.Add(p);
        }
        // The lift runs two-way over 2 seconds between the points and pauses 0.5 s at each.
        Ui.Add<MovingPlatform>(lift, m => { m.movingPoints = points; m.totalTime = 2; m.twoWay = true; m.activeSound = "creaking"; });
        // Under the lift at (6, 3), the button's local (−1, −2.5) puts it at (5, 0.5), near the
        // floor; the Trigger tag makes it a trigger.
        Box("LiftButton", lift.transform, -1, -2.5f, 1, 1, "Trigger");

        // The turner stops at 0, 90 and 180 degrees for 0.5 s each and carries a seat one unit
        // out.
        Ui.Add<RotatePlatform>(Picture("Turner", t, 10, 5), r => { r.stopAngle = new List<float> { 0, 90, 180 }; r.stopTime = 0.5f; r.isActive = true; r.rotateObjects = new[] { Picture("Seat", r.transform, 1, 0) }; });
        Ui.Add<RotateObject>(Picture("Fan", t, 12, 6), r => r.isActive = true);
        Picture("Mill", t, 13, 6).AddComponent<Rotate>();

        // The gears stand 3 apart at x = 14 and 17, with the 4-wide conveyor centred between them
        // at 15.5.
        RotateObject gear1 = Ui.Add<RotateObject>(Picture("Gear1", t, 14, 9.5f), r => { r.isActive = true; r.speed = 2; });
        RotateObject gear2 = Ui.Add<RotateObject>(Picture("Gear2", t, 17, 9.5f), r => { r.isActive = true; r.speed = 2; });
        GameObject conveyor = Ui.Thing("Conveyor", t, 15.5f, 9.5f);
        Ui.Box(conveyor, 4, 1);
        Ui.Add<Conveyor>(conveyor, c => { c.gear1 = gear1; c.gear2 = gear2; c.chainSprite = Blank; });

        GameObject hook = Ui.Thing("Hook", t, 19, 12);
        // The hook's kinematic body anchors a chain of 4 segments.
        Rigidbody2D hookBody = Ui.Add<Rigidbody2D>(hook, b => b.isKinematic = true);
        Ui.Add<Chain>(hook, c => { c.fromObject = hookBody; c.segment1 = Blank; c.segment2 = Blank; c.numberOfSegment = 4; });
        GameObject pulleys = Ui.Thing("Pulleys", t, 21, 8);
        Ui.Add<ChainWheels>(pulleys, c => { c.wheel1 = Picture("Wheel1", pulleys.transform, -1, 0); c.wheel2 = Picture("Wheel2", pulleys.transform, 1, 0); c.chainSprite = Blank; });
        GameObject rope = Ui.Thing("Rope", t, 23, 8);
        rope.AddComponent<LineRenderer>();
        // The rope runs from RopeTop, one unit above its own position, to the lift.
        Ui.Add<Rope>(rope, r => { r.fromObject = Ui.Thing("RopeTop", rope.transform, 0, 1); r.toObject = lift; });

        // a crate falls on a seesaw, which swings back (and a flag follows it), then onto a plate that opens a gate
        GameObject seesaw = Picture("Seesaw", t, 26, 3);
        Ui.Box(seesaw, 3, 0.3f);
        // The seesaw starts tilted 20 degrees and is kinematic.
        seesaw.transform.rotation = Quaternion.Euler(0, 0, 20);
        Rigidbody2D seesawBody = Ui.Add<Rigidbody2D>(seesaw, b => b.isKinematic = true);
        seesaw.AddComponent<RotateRestore>();
        Ui.Add<RotateByOther>(Picture("Flag", t, 26, 5), r => r.rotateBy = seesawBody);
        for (int i = 0; i < 2; i++)
        {
            // The crates fall from x = 26 and x = 28.5 at height 6; only the second gets
            // CollisionActive.
            GameObject drop = Picture("FallingCrate" + i, t, 26 + 2.5f * i, 6);
            Ui.Box(drop, 0.6f, 0.6f);
            drop.AddComponent<Rigidbody2D>();
            if (i == 1) drop.AddComponent<CollisionActive>();
        }
        GameObject gate = Picture("Gate", t, 28, 4);
        // The gate starts inactive and turns from 0 to 90 degrees at speed 3.
        Ui.Add<RotateObject>(gate, r => { r.isActive = false; r.fromArg = 0; r.toArg = 90; r.speed = 3; });
        // The Trigger tag first makes the box a trigger, and then isTrigger is set back to false,
        // leaving a solid plate that keeps the tag. At local (0.5, −1.5) under the gate at (28,
        // 4), it lies at (28.5, 2.5), beneath the second crate.
        Box("Plate", gate.transform, 0.5f, -1.5f, 1, 0.2f, "Trigger").GetComponent<Collider2D>().isTrigger = false;

        // a crate that breaks when shot and opens a door; a barrel that explodes
        GameObject door = Picture("Door", t, 31, 5);
        // The door hinge is left for TriggerOnDead to start; it turns the door from 0 to −90
        // degrees.
        RotateObject doorHinge = Ui.Add<RotateObject>(door, r => { r.fromArg = 0; r.toArg = -90; r.speed = 3; });
        GameObject crate = Picture("Crate", t, 30, 0.5f);
        Ui.Box(crate, 1, 1, true);
        // 30 health with the broken effect; the crate is destroyed on death.
        AddHealth(crate, 30, true).isDestroyOnDead = true;
        Ui.Add<TriggerOnDead>(crate, d => d.trigger = doorHinge);
        GameObject barrel = Picture("Barrel", t, 32, 0.5f);
        Ui.Box(barrel, 0.8f, 1, true);
        // The barrel gets 20 health without isDestroyOnDead, and its Explodable gets an Explosion
        // effect of its own.
        AddHealth(barrel, 20, false);
        Ui.Add<Explodable>(barrel, e => { e.explosion = Effect("Explosion", 0.5f); e.explosionSound = "explosion"; e.rangeForce = 2; });

        GameObject cameraTrigger = Ui.Thing("CameraUp", t, 34, 0);
        // The camera trigger sits at local (0, 1) under CameraUp, so at (34, 1).
        Ui.Add<TriggerCamera>(cameraTrigger, c => c.distance = 1);
        Box("CameraTrigger", cameraTrigger.transform, 0, 1, 1, 4, "Trigger");
        // The coin is a parentless asset; the spawner at x = 36 makes 3 of them, one per second.
        GameObject coin = Picture("Coin", null, 0, 0.8f);
        coin.tag = "Coin";
        Ui.Box(coin, 0.5f, 0.5f, true);
        Engine.MakeAsset(coin);
        Ui.Add<TimeSpawner>(Ui.Thing("CoinSpawner", t, 36, 0.8f), ts => { ts.Objects = new[] { new CreateObject { Prefab = coin } }; ts.TimeToSpawn = 1; ts.count = 3; });
        // NewCar runs while the spawner is being set up and builds a new Jeep asset for it.
        Ui.Add<CarSpawner>(Ui.Thing("CarSpawner", t, 14, 1), c => c.carPrefab = NewCar());

        // in the sky: a bird, a spaceship, a plane that flies in from behind and drops grenades, a boss with rockets and a laser
        GameObject bird = Picture("Bird", t, 38, 6);
        Ui.Add<SinMoving>(bird, m => m.speed = 1);
        bird.AddComponent<DestroyInvisible>();
        GameObject ship = Picture("SpaceShip", t, 42, 6);
        ship.layer = LayerMask.NameToLayer("Enemy");
        Ui.Box(ship, 2, 1, true);
        AddHealth(ship, 200, false).isDestroyOnDead = true;
        // The ship's damage effect is an inactive Fire child.
        Ui.Add<SpaceShip>(ship, sp => sp.damageEffect = Fire(ship.transform));
        // The plane starts at x = −12, behind the section start, and carries GrenadesItem.
        Ui.Add<AirPlane>(Picture("Plane", t, -12, 7), a => a.CarryItem = GrenadesItem);
        // The boss is a copy of Enemy placed at (45, 1).
        GameObject boss = Object.Instantiate(Enemy);
        boss.name = "Boss";
        boss.transform.SetParent(t, false);
        boss.transform.localPosition = new Vector3(45, 1, 0);
        // DestroyImmediate removes the copied gun right away, so the boss holds only the gun added
        // next.
        Object.DestroyImmediate(boss.GetComponentInChildren<Gun>().gameObject);
        // The new gun reuses the Enemy prefab's bullet, at speed 1.5.
        Gun bossGun = AddGun(boss.transform, Enemy.GetComponentInChildren<Gun>().bullet, 1.5f, 0.3f, 0.1f);
        // GunBoss copies the bullet and muzzle of the gun AddGun just built, and that Gun
        // component is then removed, leaving GunBoss on the same object.
        GunBoss gunBoss = bossGun.gameObject.AddComponent<GunBoss>();
        gunBoss.bullet = bossGun.bullet;
        gunBoss.gunEffect = bossGun.gunEffect;
        gunBoss.speed = 1.5f;
        gunBoss.extraRatio = 0.5f;
        gunBoss.id = "boss";
        // The boss's bullets are a rocket and a laser, each built as its own asset.
        gunBoss.bullets = new[] { NewRocket(), NewLaser() };
        gunBoss.extrasbullet = bossGun.bullet;
        Object.DestroyImmediate(bossGun);
        // The boss has 600 health, against 40 for a plain enemy.
        boss.GetComponent<Health>().maxValue = 600;

        // The shield is a child item at (33, 0.8) with an OutlineEffect, not an asset.
        GameObject shieldItem = NewItem(t, "OutlinedShield", ItemType.Shield, 10, 33, 0.8f);
        shieldItem.AddComponent<OutlineEffect>();
        GameObject brick = Picture("Brick", null, 0, 0);
        brick.AddComponent<Rigidbody2D>();
        Engine.MakeAsset(brick);
        // The brick spawner sits at the section origin.
        Ui.Add<Clickspawn>(Ui.Thing("BrickSpawner", t), c => c.Brick = brick);
        // The extra type argument adds ArmyTank to the Tank thing.
        Ui.Thing("Tank", t, 44, 0.5f, typeof(ArmyTank));
        return t.gameObject;
    }

    static GameObject Picture(string name, Transform parent, float x, float y)
    {
        GameObject g = Ui.Thing(name, parent, x, y);
        Ui.Sprite(g, Blank);
        return g;
    }

    static FireEffect Fire(Transform parent)
    {
        GameObject fire = Ui.Thing("Fire", parent);
        fire.AddComponent<ParticleSystem>().startSize = 0.1f;
        FireEffect effect = fire.AddComponent<FireEffect>();
        // The fire starts inactive; the returned FireEffect is handed to the owner's damageEffect.
        fire.SetActive(false);
        return effect;
    }

    /// <summary>A car the player drives: enter it with the EnterCar button, jump to get out.</summary>
    static GameObject NewCar()
    {
        GameObject car = Picture("Jeep", null, 0, 0);
        car.tag = "Car";
        Ui.Box(car, 3, 1);
        // Unlike the stage car, this one has drag 3 and is not an auto car.
        Ui.Add<Rigidbody2D>(car, b => { b.mass = 2; b.drag = 3; });
        GameObject[] wheels = { Picture("Wheel0", car.transform, -1, -0.5f), Picture("Wheel1", car.transform, 1, -0.5f) };
        GameObject driver = Ui.Thing("DriverPos", car.transform, 0, 1);
        car.AddComponent<Animator>();
        AddGun(car.transform, Guns[0].GetComponent<Gun>().bullet, 0.3f, 1.5f, 0.2f);
        // The car gets a Fire child as its damageEffect.
        Ui.Add<Car>(car, c => { c.wheels = wheels; c.driverPos = driver; c.isRight = true; c.damageEffect = Fire(car.transform); });
        return Engine.MakeAsset(car);
    }

    static GameObject NewRocket()
    {
        GameObject rocket = Picture("Rocket", null, 0, 0);
        rocket.tag = "Bullet";
        // Like the enemy bullet, the rocket is on BulletEnemy, kinematic and spares the Enemy
        // layer; it is 0.4 by 0.2, with damage 5 and speed 4.
        rocket.layer = LayerMask.NameToLayer("BulletEnemy");
        Ui.Box(rocket, 0.4f, 0.2f, true);
        Ui.Add<Rigidbody2D>(rocket, b => { b.isKinematic = true; b.gravityScale = 0; });
        Ui.Add<RocketEnemy>(rocket, r => { r.damage = 5; r.speed = 4; r.fireSound = "shotguns"; r.layerNotDamaged = LayerMask.GetMask("Enemy"); });
        return Engine.MakeAsset(rocket);
    }

    static GameObject NewLaser()
    {
        GameObject laser = Ui.Thing("Laser", null);
        laser.AddComponent<LineRenderer>();
        // The laser casts 8 units against the Player and Ground layers, deals 10 damage and leaves
        // a LaserHit effect that lasts 0.2 s.
        Ui.Add<LaserBullet>(laser, l => { l.damage = 10; l.distance = 8; l.layerCast = LayerMask.GetMask("Player", "Ground"); l.bulletEffect = Effect("LaserHit", 0.2f); });
        // DestroyAfterTime has isInActived set and a time of 0.5 s.
        Ui.Add<DestroyAfterTime>(laser, d => { d.isInActived = true; d.time = 0.5f; });
        return Engine.MakeAsset(laser);
    }
}
