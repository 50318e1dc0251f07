/*
 * Exercises ordinary enemies and traps against a player with a fresh inventory. Level builds the
 * scene plus a per-test callback and runs 0.05 s. Chaser makes a pathfinding enemy that activates
 * within 15 units and deals 2 DPS. Each test places objects, advances simulated time, and asserts
 * movement, facing, flags or PlayerHealth, where a reading of 5 means the player is untouched.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Set by Level. At depends on it, so At may only be used after Level.
    /// </summary>
    GameObject player;
    PlayerHealth Health => PlayerHealth.instance;

    void Level(System.Action more)
    {
        Host.Build(() => { player = Make.Player(); Make.Inventory(); more(); });
        Host.Run(0.05f);
    }

    static GameObject Chaser(float x, float y)
    {
        var e = Make.Enemy(x, y);
        e.Add<Seeker>();
        e.Add<EnemyAI>(a => a.activateDistance = 15);
        e.Add<EnemyAttack>(a => a.DPS = 2);
        return e;
    }

    /// <summary>
    /// Teleports the player and runs 0.05 s so triggers and range checks see the new position.
    /// </summary>
    void At(float x, float y = 0) { player.transform.position = new Vector3(x, y); Host.Run(0.05f); }

    [Fact]
    public void ChasingEnemyFollowsPathsFacesItsWayAndHurtsOnContact()
    {
        GameObject e = null;
        Level(() => e = Chaser(10, 0));
        Host.Run(1);
        var body = e.GetComponent<Rigidbody2D>();
        // After 1 s the enemy starting at x = 10 must have moved left past 9.5 toward the player,
        // with negative x velocity. Its negative x scale shows it faces its direction of travel.
        Assert.True(e.transform.position.x < 9.5f && body.velocity.x < 0);
        Assert.True(e.transform.localScale.x < 0);
        e.transform.position = new Vector3(0.5f, 0);
        Host.Run(0.05f);
        Assert.Equal(4, Health.currentHealth);
    }

    [Fact]
    public void ChasingEnemyStaysOutOfRangeJumpsUpAndKeepsItsPathOnAFailure()
    {
        GameObject e = null;
        Level(() => e = Chaser(20, 0));
        Host.Run(1);
        // x = 20 lies beyond activateDistance 15 from the player, so the enemy must not move.
        Assert.Equal(20f, e.transform.position.x);
        var body = e.GetComponent<Rigidbody2D>();
        e.transform.position = new Vector3(0, -5);
        Host.Run(0.6f);
        // Without ground under it, an enemy below the player only drifts upward slowly, between
        // 0.5 and 5. With the ground box added below, it must jump faster than 5.
        Assert.InRange(body.velocity.y, 0.5f, 5);
        Make.Box("Ground", 0, -6);
        (e.transform.position, body.velocity) = (new Vector3(0, -5), Vector2.zero);
        Host.Run(0.6f);
        Assert.True(body.velocity.y > 5);
        var ai = e.GetComponent<EnemyAI>();
        // Reflection reaches the private path field and OnPathComplete. Renaming either one breaks
        // this test at run time rather than at compile time.
        var field = typeof(EnemyAI).GetField("path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var kept = field.GetValue(ai);
        typeof(EnemyAI).GetMethod("OnPathComplete", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(ai, new object[] { new Path { error = true } });
        // A path that arrives with an error must leave the stored path object unchanged.
        Assert.Same(kept, field.GetValue(ai));
    }

    [Fact]
    public void EnemyHealthTakesFireballAndWeaponDamageAndDies()
    {
        GameObject e = null;
        Level(() => e = Make.Enemy(5, health: 21));
        Assert.Equal(21, e.Hp());
        foreach (var tag in new[] { "FireBall", "W1", "W2", "W3", "W5", "Arrow" })
            Make.Box(tag, 5, 0);
        Host.Run(0.05f);
        // Tags FireBall, W1, W2, W3, W5 and Arrow cost 2, 3, 5, 2, 6 and 2, so 21 ends at 1. The
        // sprite alpha of 0 comes from the hit feedback.
        Assert.Equal(21 - 2 - 3 - 5 - 2 - 6 - 2, e.Hp());
        Assert.Equal(0f, e.GetComponent<SpriteRenderer>().color.a);
        var health = e.GetComponent<EnemyHealth>();
        health.TakeDamage(-3);
        health.invincible = true;
        health.TakeDamage(5);
        // Neither the negative amount nor the hit taken while invincible may change hp from 1.
        Assert.Equal(1, e.Hp());
        health.invincible = false;
        health.TakeDamage(1);
        // The final point of damage destroys the enemy by the next frame.
        Host.Step();
        Assert.False(e);
    }

    [Fact]
    public void PatrolLoopsItsWaypointsFlippingTheBallAndHurts()
    {
        GameObject ball = null, patrol = null;
        Level(() =>
        {
            ball = Make.Obj("BallPic1");
            ball.Add<SpriteRenderer>();
            patrol = Make.Obj("Patrol", 10, 0);
            patrol.Add<BoxCollider2D>();
            // At speed 10, the leg from x = 10 to A at 12 takes 0.2 s and each 6-unit A–B leg
            // takes 0.6 s. At 0.3 s the patrol heads to B with flipX true, at 0.9 s it heads back
            // to A with flipX false, and by 1.4 s it has turned at A.
            patrol.Add<Ennemy_Patrol>(p => { p.speed = 10; p.collDamage = 1; p.angle1 = 5; p.waypoints = new[] { Make.Obj("A", 12, 0).transform, Make.Obj("B", 6, 0).transform }; });
        });
        Host.Run(0.3f);
        Assert.True(ball.GetComponent<SpriteRenderer>().flipX);
        // angle1 tilts the patrol, so its z rotation must be nonzero while it moves.
        Assert.NotEqual(0f, patrol.transform.eulerAngles.z);
        Host.Run(0.6f);
        Assert.False(ball.GetComponent<SpriteRenderer>().flipX);
        Host.Run(0.5f);
        Assert.True(ball.GetComponent<SpriteRenderer>().flipX);
        At(patrol.transform.position.x);
        Assert.Equal(5, Health.currentHealth);
    }

    [Fact]
    public void CanonRefiresFromItsStartAndAFireballCancelsTheShot()
    {
        Canon canon = null;
        Level(() =>
        {
            var bullet = Make.Box("Bullet", 10, 0);
            // The Canon sits on its own bullet object. With speed 10, the 6-unit trip toward the
            // target at x = 4 ends within 0.6 s of firing, and the bullet returns to x = 10.
            canon = bullet.Add<Canon>(c => { c.bullet = bullet.transform; c.target = Make.Obj("Target", 4, 0).transform; c.bulletSpeed = 10; c.bulletDamage = 1; c.fireRate = 0.5f; });
        });
        Assert.False(canon.isFiring);
        Host.Run(0.5f);
        Assert.True(canon.isFiring);
        Assert.True(canon.bullet.position.x < 10);
        Host.Run(0.6f);
        Assert.Equal(10f, canon.bullet.position.x);
        At(9);
        Host.Run(0.5f);
        Assert.Equal(5, Health.currentHealth);
        Host.Run(0.15f);
        var ball = Make.Box("FireBall", canon.bullet.position.x, 0);
        ball.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        // A FireBall touching the bullet must send it straight back to its start within one step.
        Host.Step();
        Assert.Equal(10f, canon.bullet.position.x);
        Object.Destroy(ball);
        canon.target.position = new Vector3(9, 0);
        At(-20);
        int shots = 0;
        // Counts rising edges of isFiring, that is, new shots. The test expects exactly 3 over 120
        // steps once the target is moved to x = 9.
        for (int i = 0; i < 120; i++) { bool was = canon.isFiring; Host.Step(); if (!was && canon.isFiring) shots++; }
        Assert.Equal(3, shots);
    }

    [Fact]
    public void MushroomAnimatesAndHurtsWhileInsideAndOnLeaving()
    {
        List<SpriteRenderer> sprites = null;
        Level(() =>
        {
            var m = Make.Box("Champi", 5, 0, trigger: true);
            sprites = new List<SpriteRenderer>();
            for (int i = 0; i < 4; i++) sprites.Add(m.Child(Make.Obj("Sprite")).Add<SpriteRenderer>());
            // Four sprites form the animation. duration 1 controls the reset, and damageFreq 0.5
            // spaces the hits.
            m.Add<Champi>(c => { c.champis = sprites; c.duration = 1; c.damage = 1; c.damageFreq = 0.5f; });
        });
        At(5);
        // Entering switches from the first sprite to the second.
        Assert.True(!sprites[0].enabled && sprites[1].enabled);
        Host.Run(0.5f);
        Assert.Equal(5, Health.currentHealth);
        Assert.True(sprites[3].enabled || sprites[2].enabled);
        At(20);
        // Leaving the mushroom costs 1 health. One second later the animation is back on its first
        // sprite.
        Assert.Equal(4, Health.currentHealth);
        Host.Run(1);
        Assert.True(sprites[0].enabled);
    }

    [Fact]
    public void SpikesHurtOnEntryThenEveryTick()
    {
        Level(() => Make.Box("Pic", 5, 0, trigger: true).Add<Pic>(p => { p.damage = 1; p.damageFreq = 0.5f; }));
        // Invincibility is cut to 0.1 s so it cannot swallow hits spaced 0.5 s apart.
        Health.invincibleTime = 0.1f;
        At(5);
        Assert.Equal(5, Health.currentHealth);
        Host.Run(1);
        // Over the next second two ticks land, taking health from 5 to 3. After the player leaves,
        // no further ticks hit.
        Assert.Equal(3, Health.currentHealth);
        At(20);
        Host.Run(1);
        Assert.Equal(3, Health.currentHealth);
    }

    [Fact]
    public void SpearTrapFiresWhileThePlateIsPressed()
    {
        Spear spear = null;
        SpriteRenderer plate = null;
        Level(() =>
        {
            var trap = Make.Obj("Trap");
            var button = trap.Child(Make.Box("Plate", 5, 0, trigger: true));
            plate = button.Add<SpriteRenderer>();
            button.Add<Interrupteur>(i => i.trapDuration = 1);
            var s = trap.Child(Make.Box("Spear", 5, 6, trigger: true));
            s.Add<SpriteRenderer>();
            // The spear starts at y = 6 and travels down toward the target at y = -2 with speed 20
            // and damage 2.
            spear = s.Add<Spear>(x => { x.spearDamage = 2; x.spearSpeed = 20; x.target = Make.Obj("T", 5, -2).transform; });
        });
        Host.Run(0.5f);
        Assert.False(spear.spear.enabled);
        Assert.Equal(6f, spear.transform.position.y);
        At(5);
        // Stepping on the plate hides its sprite to show it pressed. Within 0.4 s the spear
        // appears and has hit the player.
        Assert.False(plate.enabled);
        Host.Run(0.4f);
        Assert.True(spear.spear.enabled);
        Assert.Equal(4, Health.currentHealth);
        At(20);
        Host.Run(0.8f);
        // After the player leaves, the plate is still active at 0.85 s and off by 1.15 s,
        // bracketing trapDuration 1. The spear then hides and the plate shows again.
        Assert.True(spear.button.isActivated);
        Host.Run(0.3f);
        Assert.False(spear.button.isActivated || spear.spear.enabled);
        Assert.True(plate.enabled);
    }

    [Fact]
    public void AimingTurnsItsXAxisToThePlayer()
    {
        GameObject gun = null;
        Level(() => { gun = Make.Obj("Gun", 5, 5); gun.Add<Rotate>(); });
        // The gun's x axis must point from (5, 5) toward the player, first down-left at 225°. With
        // the player at (10, 5), straight along +x, it reads 0°.
        Assert.Equal(225f, gun.transform.eulerAngles.z, 2);
        At(10, 5);
        Assert.Equal(0f, gun.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void SorcererChasesFiresItsLaserAndDies()
    {
        GameObject mob = null, laser = null;
        Level(() =>
        {
            foreach (int x in new[] { 12, 40 })
            {
                var m = Make.Obj("Sorcier", x, 0);
                m.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
                m.Add<BoxCollider2D>();
                m.Add<Seeker>();
                var l = m.Child(Make.Obj("Laser", x, 0));
                l.Add<SpriteRenderer>();
                l.Add<BoxCollider2D>(b => b.size = new Vector2(0.3f, 0.3f));
                l.Add<MobLaser>(b => { b.damage = 2; b.bulletSpeed = 20; });
                m.Add<MobSorcier>(s => { s.minDistance = 3; s.attackRate = 0.5f; });
                // Only the first sorcerer, at x = 12, and its laser are kept for the checks.
                if (mob == null) (mob, laser) = (m, l);
            }
        });
        Host.Run(0.4f);
        Assert.True(mob.transform.position.x < 12);
        Host.Run(0.8f);
        // Within 1.2 s the sorcerer must close in and its laser must cost 1 health.
        Assert.Equal(4, Health.currentHealth);
        mob.transform.position = new Vector3(2, 0);
        Host.Run(0.5f);
        float x = mob.transform.position.x;
        Host.Run(0.3f);
        // Once within minDistance 3, the sorcerer must hold position, compared to 3 decimals.
        Assert.Equal(x, mob.transform.position.x, 3);
        Make.Box("FireBall", mob.transform.position.x, 5).transform.position = mob.transform.position;
        Host.Run(0.05f);
        Assert.Equal(4, mob.GetComponent<MobSorcier>().hp);
        mob.GetComponent<MobSorcier>().hp = 0;
        Host.Run(0.05f);
        // At hp 0 the sorcerer and its child laser must both be destroyed.
        Assert.False(mob || laser);
    }
}
