/*
 * Drives the boss encounters through a scripted scene host: each test builds a level with
 * Host.Build, advances simulated time with Host.Run or Host.Step, moves the player with At, and
 * then checks positions, health, static boss flags and the boss bar UI. Arena lays out the shared
 * pieces, which are the corner markers, a slider with two image children for the bar, a name text
 * and the player at x = -20. It then runs a per-test callback that adds the boss objects before
 * the first 0.05 s of simulation. Hit simulates a projectile or weapon touching a point by
 * dropping a tagged box with a gravity-free body there.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Assigned inside Arena, so At and every player check are valid only after Arena has run.
    /// </summary>
    GameObject player;
    PlayerHealth Health => PlayerHealth.instance;
    /// <summary>
    /// The boss tests expect this flag to turn true when a boss dies. The wall and gate tests set
    /// it directly to stand for a finished level.
    /// </summary>
    static bool LevelDone => PlayerDamage.instance.isDead;
    /// <summary>
    /// True only when every Image under the BossHealth object is enabled. Arena always adds the
    /// Fill and Back images, so the check never passes on an empty set.
    /// </summary>
    static bool BarShown => GameObject.FindGameObjectWithTag("BossHealth").GetComponentsInChildren<Image>().All(i => i.enabled);
    static Text BossName => GameObject.FindGameObjectWithTag("BossName").GetComponent<Text>();
    /// <summary>
    /// Reads 22 after one FireBall hits the first boss's weak spot and 0 once that boss is dead.
    /// </summary>
    static float BarValue => GameObject.FindGameObjectWithTag("BossHealth").GetComponent<Slider>().value;

    /// <summary>An arena from (0, 10) to (30, -10) with the boss bar; the player waits outside at x = -20.</summary>
    void Arena(System.Action boss)
    {
        // The trailing 0.05 s run lets the components set themselves up before any test asserts,
        // so the first checks already see started behaviour.
        Host.Build(() =>
        {
            player = Make.Player(-20);
            Make.Inventory();
            // The two corner markers bound the fight area. The tests expect the boss to engage
            // only while the player is between x = 0 and x = 30, and to ignore the player at x =
            // -20.
            Make.Obj("LeftUpCorner", 0, 10);
            Make.Obj("DownRightCorner", 30, -10);
            var bar = Make.Obj("BossHealth");
            bar.Add<Slider>();
            bar.Child(Make.Obj("Fill")).Add<Image>();
            bar.Child(Make.Obj("Back")).Add<Image>();
            Make.Text("BossName");
            // Runs inside the same build, so the boss objects exist alongside the arena pieces
            // from the first frame.
            boss();
        });
        Host.Run(0.05f);
    }

    /// <summary>
    /// Teleports the player, then runs 0.05 s so triggers and distance checks see the new position
    /// before the next assertion.
    /// </summary>
    void At(float x, float y = 0) { player.transform.position = new Vector3(x, y); Host.Run(0.05f); }

    /// <summary>
    /// A gravity scale of 0 keeps the object at its placed height unless a component changes it.
    /// The spider boss test expects gravityScale 1 once that fight starts.
    /// </summary>
    static GameObject Body(string tag, float x, float y = 0)
    {
        var g = Make.Obj(tag, x, y);
        g.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        g.Add<SpriteRenderer>();
        return g;
    }

    /// <summary>
    /// The Rigidbody2D lets Unity deliver trigger and collision callbacks even when the target it
    /// lands on has no body of its own.
    /// </summary>
    static GameObject Hit(string tag, Vector3 at)
    {
        var g = Make.Box(tag, at.x, at.y);
        g.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        return g;
    }

    /// <summary>
    /// The weak spot's name "Golem" is what the boss bar shows. The Block sits at x = 35 and is
    /// expected to lose its collider when the boss dies.
    /// </summary>
    void FirstBoss()
    {
        Arena(() =>
        {
            var boss = Body("Boss1", 20, 0);
            boss.Add<BoxCollider2D>(b => b.isTrigger = true);
            boss.Add<Seeker>();
            // Speed 100 makes movement visible within a few tenths of a second. minDistance 3 lets
            // the player at x = 1 be reached by contact in the second test.
            boss.Add<Boss1>(b => { b.damage = 1; b.damageFreq = 1; b.minDistance = 3; b.attackRate = 1; b.speed = 100; });
            Make.Box("WeakSpot", 20, 0).Add<Boss1Weakspot>(w => w.name = "Golem");
            var ball = Body("BossBall1", 20, 0);
            ball.Add<CircleCollider2D>();
            ball.Add<Seeker>();
            ball.Add<BossAttack1>(a => { a.damage = 1; a.animationTime = 0.1f; a.speed = 100; });
            Make.Obj("BossBall2", 20, 0).Add<SpriteRenderer>();
            var laser = Body("Laser", 20, 0);
            laser.Add<BoxCollider2D>(b => b.size = new Vector2(0.3f, 0.3f));
            laser.Add<BossAttack2>(l => { l.damage = 2; l.bulletSpeed = 30; });
            Make.Box("Block", 35, 0).Add<SpriteRenderer>().gameObject.Add<BossBlock>();
            Make.Obj("HandSpinner", 20, 0).Add<bossSpin>(s => s.angle1 = 3);
        });
    }

    [Fact]
    public void FirstBossFightsInsideItsArenaAndFallsToItsWeakSpot()
    {
        FirstBoss();
        var boss = GameObject.FindGameObjectWithTag("Boss1");
        Host.Run(0.5f);
        // With the player still outside the corners after 0.5 s, no zone flag, bar or name may
        // show, and the boss must not have left x = 20.
        Assert.False(Boss1.isInZone || BarShown || BossName.enabled);
        Assert.Equal(20f, boss.transform.position.x);
        At(5);
        Host.Run(0.3f);
        Assert.True(Boss1.isInZone && BarShown && Boss1.isBallLaunching);
        Assert.Equal("Golem", BossName.text);
        Assert.True(boss.transform.position.x < 20);
        // A FireBall on the weak spot is the only damage the bar sees here, and it must leave the
        // bar at 22.
        Hit("FireBall", GameObject.Find("WeakSpot").transform.position);
        Host.Run(0.05f);
        Assert.Equal(22f, BarValue);
        At(-20);
        float x = boss.transform.position.x;
        Host.Run(0.5f);
        // Compares to 3 decimal places. Once the player leaves, the boss must hold still rather
        // than keep chasing, and the bar must hide.
        Assert.Equal(x, boss.transform.position.x, 3);
        Assert.False(BarShown);
        // A value below zero, not exactly zero, still has to trigger the death handling checked
        // next.
        GameObject.Find("WeakSpot").GetComponent<Boss1Weakspot>().bossHp = -5;
        Host.Run(0.1f);
        Assert.True(LevelDone && Boss1Weakspot.isDead);
        Assert.Equal(0f, BarValue);
        // Destroyed Unity objects convert to false, so this passes only if both the hand spinner
        // and the ball are gone.
        Assert.False(GameObject.FindGameObjectWithTag("HandSpinner") || GameObject.FindGameObjectWithTag("BossBall1"));
        Assert.False(GameObject.Find("Block").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void FirstBossHurtsOnContactAndItsBallAndLaserReachThePlayer()
    {
        FirstBoss();
        // Standing on the boss for 0.05 s must not yet cost health. The loss appears only after
        // staying close for 1.2 s.
        At(20);
        Assert.Equal(5, Health.currentHealth);
        At(10, 0);
        Host.Run(1.2f);
        Assert.Equal(4, Health.currentHealth);
        // Fails only if the ball and the laser are both launching at the same moment.
        Assert.False(Boss1.isBallLaunching && Boss1.isLaserLaunching);
        // Health is raised to 6 and invincibility cleared, so the forced laser shot below starts
        // from a known state.
        Health.currentHealth = 6;
        Health.isInvincible = false;
        At(-20);
        Host.Run(1.5f);
        // Forces a laser volley while the player is outside the arena. The laser's damage of 2
        // takes health from 6 to 4, and the flag must clear afterwards.
        Boss1.isLaserLaunching = true;
        Host.Run(2);
        Assert.Equal(4, Health.currentHealth);
        Assert.False(Boss1.isLaserLaunching);
        // With following off, the boss stays at x = 20 while its ball and attacks reach the player
        // at x = 1. Health must drop from 4 to 1 within 0.6 s.
        GameObject.FindGameObjectWithTag("Boss1").GetComponent<Boss1>().followEnable = false;
        At(1);
        Host.Run(0.6f);
        Assert.Equal(1, Health.currentHealth);
    }

    [Fact]
    public void IceBossDropsBlocksSlidesItsSpikeAndDies()
    {
        GameObject boss = null, wall = null;
        Arena(() =>
        {
            boss = Body("IceBoss", 20, 5);
            boss.Add<PolygonCollider2D>();
            boss.Add<IceBoss>(b => { b.hp = 10; b.blockRate = 0.5f; b.icePicDuration = 0.5f; b.icePicSpeed = 10; b.name = "Frost"; });
            Make.Obj("IcePic", 20, 3);
            var block = Body("IceBlock", 50, 50);
            block.Add<BoxCollider2D>();
            // The disabled block at (50, 50) serves as a template. After 0.5 s only that one
            // IceBlock may exist, because block drops start only once the player is in range.
            block.Add<IceBlock>(b => { b.enabled = false; b.minX = 5; b.maxX = 6; b.y = 6; b.damage = 1; b.grav = 1; });
            wall = Make.Box("IceWall", 40, 0);
            wall.Add<SpriteRenderer>();
            // The wall starts at 2 hp with wallRegen 1. After a FireBall disables its collider,
            // one second later it must show again with hp 8.
            wall.Add<IceWall>(w => { w.hp = 2; w.wallRegen = 1; w.isActivated = true; });
        });
        Host.Run(0.5f);
        Assert.Single(GameObject.FindGameObjectsWithTag("IceBlock"));
        At(5, -3);
        Assert.True(IceBoss.isInRange && BarShown);
        Host.Run(0.75f);
        Assert.True(GameObject.FindGameObjectWithTag("IcePic").transform.position.x < 20);
        Host.Run(1);
        Assert.Equal(5, Health.currentHealth);
        Hit("W1", boss.transform.position);
        Host.Run(0.05f);
        // A W1 hit takes the ice boss from 10 to 7, the same 3 points W1 costs an ordinary enemy.
        Assert.Equal(7, boss.GetComponent<IceBoss>().hp);
        Hit("FireBall", wall.transform.position);
        Host.Run(0.05f);
        Assert.False(wall.GetComponent<BoxCollider2D>().enabled);
        Host.Run(1);
        Assert.Equal(8, wall.GetComponent<IceWall>().hp);
        Assert.True(wall.GetComponent<SpriteRenderer>().enabled);
        boss.GetComponent<IceBoss>().hp = 0;
        Host.Run(0.05f);
        Assert.True(LevelDone);
        // Each destroyed object or component converts to false, so the single assertion confirms
        // that the spike, the wall and the IceBoss component are all gone.
        Assert.False(GameObject.FindGameObjectWithTag("IcePic") || wall || boss.GetComponent<IceBoss>());
    }

    [Fact]
    public void MageBossFiresBouncesAndZonesAndItsHandHealsIt()
    {
        GameObject boss = null, hand = null;
        Arena(() =>
        {
            boss = Body("MageBoss", 20, 0);
            boss.Add<BoxCollider2D>();
            boss.Add<MageBoss>(m => { m.bounceRate = 1; m.zoneSpeed = 1; });
            var zone = Body("MageZone", 50, 50);
            zone.Add<CapsuleCollider2D>();
            // A disabled zone at (50, 50) acts as a template. Stage1 is the warning sprite with a
            // disabled collider, and Stage2 is the active sprite.
            zone.Add<AttackZone>(z => { z.enabled = false; z.bulletSpeed = 20; z.duration = 0.5f; z.animation = 0.1f; });
            zone.Child(Make.Obj("Stage1", 50, 50)).Add<SpriteRenderer>().gameObject.Add<CircleCollider2D>(c => c.enabled = false);
            zone.Child(Make.Obj("Stage2", 50, 50)).Add<SpriteRenderer>();
            var bounce = Body("MageBounce", 50, 50);
            bounce.Add<CircleCollider2D>(c => c.sharedMaterial = new PhysicsMaterial2D { bounciness = 1 });
            bounce.Add<AttackBounce>(b => { b.enabled = false; b.speed = 5; b.bounceLimit = 3; });
            hand = Make.Box("Hand", 25, 8);
            hand.Add<MageHand>();
        });
        At(10);
        Host.Run(0.1f);
        // Two of each tag means the template plus one spawned copy. The test treats the last one
        // found as the spawned zone.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("MageBounce").Length);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("MageZone").Length);
        var zone = GameObject.FindGameObjectsWithTag("MageZone").Last().GetComponent<AttackZone>();
        Host.Run(0.8f);
        // After 0.9 s the zone must be colliding, with Stage2 showing and Stage1 hidden. Another
        // 0.6 s later it is destroyed, past its 0.5 s duration.
        Assert.True(zone.isColliding && zone.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled);
        Assert.False(zone.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
        Host.Run(0.6f);
        Assert.False(zone);
        var shot = GameObject.FindGameObjectsWithTag("MageBounce").Last();
        At(shot.transform.position.x, shot.transform.position.y);
        Assert.Equal(4, Health.currentHealth);
        shot = GameObject.FindGameObjectsWithTag("MageBounce").Last();
        // A W2 hit must destroy a bouncing shot outright.
        Hit("W2", shot.transform.position);
        Host.Run(0.05f);
        Assert.False(shot);
        Make.Box("Wall", 97, 0);
        Make.Box("Wall", 103, 0);
        shot = GameObject.FindGameObjectsWithTag("MageBounce").Last();
        // The shot is placed between walls at x = 97 and x = 103 and moving +5, so it meets the
        // wall at 103. It must come back at -5 with its bounce count raised by exactly one.
        shot.transform.position = new Vector3(100, 0);
        var body = shot.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(5, 0);
        var bounces = shot.GetComponent<AttackBounce>();
        int before = bounces.bounce;
        Host.Run(0.5f);
        Assert.Equal((-5f, before + 1), (body.velocity.x, bounces.bounce));
        Host.Run(1.6f);
        Assert.False(shot);
        // Spiders reaching the hand must set the boss hp to 62. The following W5 hit costs 6,
        // giving 56.
        Hit("Spiders", hand.transform.position);
        Host.Run(0.05f);
        Assert.Equal(62, MageBoss.hp);
        Hit("W5", boss.transform.position);
        Host.Run(0.05f);
        Assert.Equal(56, MageBoss.hp);
        MageBoss.hp = 0;
        Host.Run(0.05f);
        Assert.True(LevelDone);
        Assert.False(boss.GetComponent<MageBoss>() || boss.GetComponent<SpriteRenderer>().enabled);
        // Only copies with another name may remain, so no object named exactly MageBounce is left
        // after the boss dies.
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("MageBounce"), b => b.name == "MageBounce");
    }

    [Fact]
    public void SpiderBossWaitsForItsSpidersThenFights()
    {
        GameObject boss = null, spider = null, fly = null;
        Arena(() =>
        {
            // The ground at y = -1 lets the boss and the spider land. The boss is expected to
            // switch to gravityScale 1 once its fight starts.
            Make.Box("Ground", 15, -1, w: 40);
            boss = Body("SpiderBoss", 20, 0);
            boss.Add<CapsuleCollider2D>();
            boss.Add<Seeker>();
            boss.Add<SpyderBoss>(b => { b.attackRate = 1; b.minDistance = 3; b.speed = 100; });
            var zone = Body("SpiderZone", 50, 50);
            zone.Add<CapsuleCollider2D>();
            zone.Add<SpyderZoneAttack>(z => { z.enabled = false; z.bulletSpeed = 20; z.duration = 0.5f; });
            zone.Child(Make.Obj("Area", 50, 50)).Add<SpriteRenderer>().gameObject.Add<CircleCollider2D>(c => c.enabled = false);
            spider = Body("Spiders", 10, 0);
            spider.Add<BoxCollider2D>();
            spider.Add<Seeker>();
            spider.Add<SpyderMob>(m => m.speed = 100);
            fly = Make.Obj("Fly");
            fly.Add<SpriteRenderer>();
            fly.Add<SpyderFly>();
        });
        Host.Run(0.5f);
        Assert.Equal(10f, spider.transform.position.x);
        At(5);
        Host.Run(0.5f);
        // The spider must chase the player at x = 5 while the boss stays hidden, the bar stays off
        // and only the template SpiderZone exists.
        Assert.True(spider.transform.position.x < 10 && SpyderMob.isInRange);
        Assert.False(boss.GetComponent<SpriteRenderer>().enabled || BarShown);
        Assert.Single(GameObject.FindGameObjectsWithTag("SpiderZone"));
        var legs = spider.GetComponent<Rigidbody2D>();
        // Placing the player 6 units above the spider must make it jump, with vertical speed above
        // 5.
        At(spider.transform.position.x, 6);
        Host.Run(0.7f);
        Assert.True(legs.velocity.y > 5);
        (spider.transform.position, legs.velocity) = (new Vector3(spider.transform.position.x, 0), Vector2.zero);
        At(spider.transform.position.x);
        Assert.Equal(4, Health.currentHealth);
        // W5 and W2 together must kill the spider. That hides the fly and reveals the boss and its
        // bar.
        Hit("W5", spider.transform.position);
        Hit("W2", spider.transform.position);
        Host.Run(0.1f);
        Assert.False(spider);
        Assert.False(fly.GetComponent<SpriteRenderer>().enabled);
        Assert.True(boss.GetComponent<SpriteRenderer>().enabled && BarShown);
        Host.Run(0.5f);
        Assert.True(GameObject.FindGameObjectsWithTag("SpiderZone").Length >= 2);
        Assert.True(boss.transform.position.x < 20);
        Assert.Equal(1f, boss.GetComponent<Rigidbody2D>().gravityScale);
        // With gravity now on, the boss must rest on the ground at y ≈ 0 before the jump check
        // above it.
        Assert.Equal(0f, boss.transform.position.y, 3);
        At(boss.transform.position.x, 6);
        Host.Run(0.7f);
        Assert.True(boss.transform.position.y > 0.5f);
        boss.GetComponent<SpyderBoss>().hp = 0;
        Host.Run(0.05f);
        Assert.True(LevelDone);
        Assert.False(boss);
    }

    [Fact]
    public void ArenaWallClosesBehindThePlayerUntilTheLevelIsDone()
    {
        GameObject wall = null;
        Arena(() =>
        {
            Make.Box("Detector", 0, 0, trigger: true).Add<WallDetection>();
            wall = Make.Box("Wall", -2, 0);
            wall.Add<SpriteRenderer>();
            wall.Add<WallBoss>();
        });
        // The wall starts open. Stepping onto the detector at x = 0 does not close it yet, but
        // moving past it to x = 5 enables both collider and sprite behind the player.
        Assert.False(wall.GetComponent<BoxCollider2D>().enabled);
        At(0);
        Assert.False(wall.GetComponent<SpriteRenderer>().enabled);
        At(5);
        Assert.True(wall.GetComponent<BoxCollider2D>().enabled && wall.GetComponent<SpriteRenderer>().enabled);
        PlayerDamage.instance.isDead = true;
        // Once the level counts as done, moving again must reopen the wall.
        At(6);
        Assert.False(wall.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void FinalGateOpensOnceTheLevelIsDoneAndSaves()
    {
        GameObject gate = null;
        Arena(() =>
        {
            Make.Text("InteractUI");
            var save = Make.Obj("Save");
            save.Add<SaveData>(); save.Add<Position>();
            gate = Make.Box("Gate", 5, 0, trigger: true);
            gate.Add<SpriteRenderer>();
            gate.Add<FinalGate>();
        });
        At(5);
        Host.Press("e");
        Host.Step();
        // Before the level is done, pressing e at the gate changes nothing and its sprite stays
        // hidden.
        Assert.False(FinalGate.AsBeenActivate || gate.GetComponent<SpriteRenderer>().enabled);
        PlayerDamage.instance.isDead = true;
        // Leaves and re-enters the gate's trigger after the flag is set, before pressing e again.
        At(-20);
        At(5);
        Host.Press("e");
        Host.Step();
        Assert.True(FinalGate.AsBeenActivate);
        Assert.Equal("Victory !", GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>().text);
        Assert.Equal(5f, Position.instance.player_x);
        // Activation must record the player's x of 5 and write Position.json under the persistent
        // data path.
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/Position.json"));
    }
}
