/*
 * Exercises the player's movement, jumping, dashing, climbing, camera follow, health, death and
 * magic by building a small scene through Host and Make, advancing it in timed steps and asserting
 * on components and static state. Every test starts from Level, which lays down ground and spawns
 * the player before any extra objects. Assertions come right after a Host.Run or Host.Step because
 * physics, animator and UI changes only appear once frames have run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    GameObject player;
    /// <summary>
    /// Body and Move look up the component on every access, so they always reflect the player
    /// spawned by the latest Level call.
    /// </summary>
    Rigidbody2D Body => player.GetComponent<Rigidbody2D>();
    PlayerMovement Move => player.GetComponent<PlayerMovement>();
    PlayerHealth Health => PlayerHealth.instance;

    /// <summary>
    /// Ground is a box 60 wide at y = -1, so the player stands at y = 0; the 0.05 warm-up lets the
    /// player settle on it before the test acts.
    /// </summary>
    void Level(System.Action more = null) => Level(() =>
    {
        Make.Box("Ground", 0, -1, w: 60);
        player = Make.Player();
        more?.Invoke();
    }, 0.05f);

    /// <summary>
    /// Building and running are separate so tests that need their own warm-up can pass it.
    /// </summary>
    void Level(System.Action build, float warmUp)
    {
        Host.Build(build);
        Host.Run(warmUp);
    }

    [Fact]
    public void WalkingSetsSpeedFacingAndTheAnimator()
    {
        Level();
        // "d" walks right and "q" walks left; after a second at speed 6 the animator's Speed float
        // matches the velocity and isFlipped tracks the facing as 1 or -1.
        Host.Hold("d");
        Host.Run(1);
        Assert.Equal(6f, Body.velocity.x, 1);
        Assert.Equal(1, Move.isFlipped);
        Assert.Equal(6f, player.GetComponent<Animator>().GetFloat("Speed"), 1);
        Assert.False(player.GetComponent<Animator>().GetBool("isJumping"));
        Host.Release("d");
        Host.Hold("q");
        Host.Run(1);
        Assert.Equal(-6f, Body.velocity.x, 1);
        Assert.Equal(-1, Move.isFlipped);
        Assert.True(player.transform.localScale.x < 0);
        // immobilize must zero horizontal velocity even while "q" is still held.
        Move.immobilize = true;
        Host.Run(1);
        Assert.Equal(0f, Body.velocity.x, 1);
    }

    [Fact]
    public void JumpsOnlyFromTheGroundThenOnceMoreInTheAir()
    {
        Level();
        // A ground jump gives 6 up; after 0.3 s the player is airborne and a second press gives 5
        // and clears doubleJump, so a third press adds no new jump.
        Host.Press("space");
        Host.Run(0.05f);
        Assert.Equal(6f, Body.velocity.y, 1);
        Host.Run(0.3f);
        Assert.True(player.GetComponent<Animator>().GetBool("isJumping"));
        Host.Press("space");
        Host.Run(0.05f);
        Assert.Equal(5f, Body.velocity.y, 1);
        Assert.False(Move.doubleJump);
        Host.Press("space");
        Host.Run(0.05f);
        Assert.Equal(5f, Body.velocity.y, 1);

        // Resetting position and velocity and running 1 s puts the player back on the ground
        // before the "z" jump, which gives 10 up.
        player.transform.position = Vector3.zero;
        Body.velocity = Vector2.zero;
        Host.Run(1);
        Host.Press("z");
        Host.Run(0.05f);
        Assert.Equal(10f, Body.velocity.y, 1);
        // With gravityScale set to 1 the player peaks above 4 and has landed at y = 0 two seconds
        // later, which clears isJumping.
        Body.gravityScale = 1;
        Host.Run(1);
        Assert.True(player.transform.position.y > 4);
        Host.Run(2);
        Assert.Equal(0f, player.transform.position.y, 3);
        Assert.False(player.GetComponent<Animator>().GetBool("isJumping"));
    }

    [Fact]
    public void DashCooldownAndClimbing()
    {
        Level();
        Host.Press("left shift");
        Host.Run(0.15f);
        Assert.True(Body.velocity.x > 15);
        // dashLag stays true for roughly a second after the dash and is clear after 1.1 s.
        Assert.True(Move.dashLag);
        Host.Run(1.1f);
        Assert.False(Move.dashLag);
        // Setting isClimbing by hand and holding "z" must give a steady climb speed of 6.
        Move.isClimbing = true;
        Host.Hold("z");
        Host.Run(0.5f);
        Assert.Equal(6f, Body.velocity.y, 1);
    }

    [Fact]
    public void CameraFollowsThePlayerWithItsOffset()
    {
        GameObject cam = null;
        // posOffset (0, 1, -10) and timeOffset 0.1 mean the camera is still between 0 and 5 after
        // 0.05 s and sits exactly at (5, 1, -10) after 2 s.
        Level(() => cam = Make.Obj("MainCamera").Add<camerafollow>(c => { c.player = player; c.timeOffset = 0.1f; c.posOffset = new Vector3(0, 1, -10); }).gameObject);
        player.transform.position = new Vector3(5, 0);
        Host.Run(0.05f);
        Assert.True(cam.transform.position.x > 0 && cam.transform.position.x < 5);
        Host.Run(2);
        Assert.True(new Vector3(5, 1, -10) == cam.transform.position);
    }

    [Fact]
    public void LadderClimbsOnEAndEndsOnLeaving()
    {
        Text interact = null;
        BoxCollider2D box = null;
        Level(() =>
        {
            interact = Make.Text("InteractUI");
            var ladder = Make.Box("Ladder", 5, 0);
            box = ladder.GetComponent<BoxCollider2D>();
            // The trigger circle of radius 1 is the interaction zone; the ladder's own
            // BoxCollider2D stays solid until climbing starts.
            ladder.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 1; });
            ladder.Add<Ladder>();
        });
        player.transform.position = new Vector3(5, 0);
        Host.Step();
        Assert.True(interact.enabled);
        Host.Press("e");
        Host.Step();
        // Pressing "e" inside the zone must both start climbing and make the box a trigger so the
        // player can pass through it.
        Assert.True(Move.isClimbing && box.isTrigger);
        player.transform.position = new Vector3(20, 0);
        Host.Run(0.05f);
        // Leaving the zone must undo all three: climbing, the box trigger and the prompt.
        Assert.False(Move.isClimbing || box.isTrigger || interact.enabled);
    }

    [Fact]
    public void TrapZoneHurtsOnceAndHoldsThePlayerInside()
    {
        Level(() => Make.Box("Trap", 5, 0, trigger: true).Add<Trigger>());
        player.transform.position = new Vector3(5, 0);
        Host.Run(0.1f);
        // Health starts at 6, so 4 means the trap dealt 2 once, and the player stays immobilized
        // while inside.
        Assert.Equal(4, Health.currentHealth);
        Assert.True(Move.immobilize);
        player.transform.position = new Vector3(20, 0);
        Host.Run(0.05f);
        Assert.False(Move.immobilize);
        // Health is still 4 after leaving, so the trap does not hurt again on exit.
        Assert.Equal(4, Health.currentHealth);
    }

    [Fact]
    public void DamageGoesThroughShieldArmorAndTheInvincibilityWindow()
    {
        Level();
        Host.Step();
        // The invincible flag absorbs one hit entirely and is consumed, which then starts the
        // isInvincible window. During that window the sprite alpha drops to 0 and a second hit is
        // ignored.
        Health.invincible = true;
        Health.TakeDamage(3);
        Assert.Equal(6, Health.currentHealth);
        Assert.False(Health.invincible);
        Assert.True(Health.isInvincible);
        Host.Run(0.05f);
        Assert.Equal(0f, player.GetComponent<SpriteRenderer>().color.a);
        Health.TakeDamage(3);
        Assert.Equal(6, Health.currentHealth);
        Host.Run(1);
        // Armor 1 soaks one point and is used up: 3 damage leaves 6 - 2 = 4 health and 0 armor.
        Health.armor = 1;
        Health.TakeDamage(3);
        Assert.Equal((4, 0), (Health.currentHealth, Health.armor));
        // True damage takes health from 4 to 3.
        Health.TakeTrueDamage(1);
        Assert.Equal(3, Health.currentHealth);
        Host.Step();
        Assert.Equal("0", GameObject.FindGameObjectWithTag("ArmorText").GetComponent<Text>().text);
        Assert.False(GameObject.FindGameObjectWithTag("H2").GetComponent<Image>().enabled);
        Assert.True(GameObject.FindGameObjectWithTag("H4").GetComponent<Image>().enabled);
    }

    [Fact]
    public void HealthIsCappedAndTheDeadTakeAndGainNothing()
    {
        Level();
        Host.Step();
        // "g" heals but health is capped at 6, while "h" deals 1 damage.
        Host.Press("g");
        Host.Run(0.05f);
        Assert.Equal(6, Health.currentHealth);
        Host.Press("h");
        Host.Step();
        Assert.Equal(5, Health.currentHealth);
        Health.TakeTrueDamage(5);
        Host.Step();
        Assert.True(Health.isDead);
        Assert.True(player.GetComponent<Animator>().GetBool("isDead"));
        // Once dead, neither healing nor true damage changes health from 0.
        Health.GainHp(3);
        Health.TakeTrueDamage(1);
        Assert.Equal(0, Health.currentHealth);
    }

    [Fact]
    public void GameOverRevivesOnceThenShowsTheScreen()
    {
        GameObject ui = null;
        Level(() => { ui = Make.Obj("GameOverUI"); Make.Obj("GameOver").Add<GameOver>(g => g.GameOverUI = ui); });
        // With reborn set, a lethal hit revives the player at 2 health, clears reborn and grants
        // an invincibility window that lasts between 3.9 and 4.1 s.
        Health.reborn = true;
        Health.TakeTrueDamage(6);
        Host.Step();
        Assert.Equal(2, Health.currentHealth);
        Assert.False(Health.reborn);
        Assert.True(Health.isInvincible);
        Host.Run(3.9f);
        Assert.True(Health.isInvincible);
        Host.Run(0.2f);
        Assert.False(Health.isInvincible);

        Health.TakeTrueDamage(2);
        // The second death immobilizes the player, but the game-over UI is not up yet after 1.7 s;
        // the loop waits up to 10 frames for it.
        Host.Run(1.7f);
        Assert.True(Move.immobilize);
        Assert.False(ui.activeSelf);
        for (int i = 0; i < 10 && !ui.activeSelf; i++) Host.Step();
        Assert.True(ui.activeSelf && GameOver.isGameOver);
        // Game over pauses time by setting timeScale to 0.
        Assert.Equal(0f, Time.timeScale);
        Host.Step();
        Assert.True(GameOver.isGameOver);
        // Once timeScale is restored by hand it stays at 1 while isGameOver remains set.
        Time.timeScale = 1;
        Host.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MagicCyclesSlotsRegensManaAndFiresAtEnemies()
    {
        GameObject enemy = null;
        Level(() => { enemy = Make.Enemy(6); Make.Obj("Save").Add<SaveData>(); });
        // Five presses of "tab" bring the selected slot back to 0.
        for (int i = 0; i < 5; i++) { Host.Press("tab"); Host.Step(); }
        Assert.Equal(0, PlayerDamage.actualWeapon);
        Host.Press("2");
        Host.Step();
        Assert.Equal(6, PlayerDamage.instance.mana);
        // Pressing "2" again right away spends no more mana, and the fireball hits the enemy
        // within the following second.
        Host.Press("2");
        Host.Step();
        Assert.Equal(6, PlayerDamage.instance.mana);
        Host.Run(1);
        Assert.Equal(8, enemy.GetComponent<EnemyHealth>().currentHealth);
        // Mana regenerates by 1 and the NBMana text shows the new value, with one FireBall-tagged
        // object left in the scene.
        Assert.Equal(7, PlayerDamage.instance.mana);
        Assert.Equal("7", GameObject.FindGameObjectWithTag("NBMana").GetComponent<Text>().text);
        Assert.Single(GameObject.FindGameObjectsWithTag("FireBall"));

        // With regen off, mana changes only through casts; three casts 0.6 s apart must end at 0
        // mana and leave the enemy at 4.
        PlayerDamage.instance.nbManaRegen = 0;
        PlayerDamage.instance.mana = 8;
        Host.Press("2");
        Host.Run(0.6f);
        Host.Press("2");
        Host.Run(0.6f);
        Host.Press("2");
        Host.Run(0.6f);
        Assert.Equal(0, PlayerDamage.instance.mana);
        Assert.Equal(4, enemy.GetComponent<EnemyHealth>().currentHealth);

        // Pressing "m" must delete the saved Health.json file.
        System.IO.File.WriteAllText(Application.persistentDataPath + "/Health.json", "{}");
        Host.Press("m");
        Host.Step();
        Assert.False(System.IO.File.Exists(Application.persistentDataPath + "/Health.json"));
    }

    [Fact]
    public void FireballFliesTheFacingWayAndEndsOnAWallOrItsDuration()
    {
        Level(() => Make.Box("Wall", -5, 0));
        Move.isFlipped = -1;
        Host.Press("2");
        Host.Run(0.2f);
        // One FireBall-tagged object is always present, so the new ball is at index 1 and the
        // count falls back to one when it ends.
        var ball = GameObject.FindGameObjectsWithTag("FireBall")[1];
        // Facing -1 sends the ball left and flips its sprite; the wall at x = -5 must stop it
        // within 0.55 s.
        Assert.True(ball.transform.position.x < -1);
        Assert.True(ball.GetComponent<SpriteRenderer>().flipX);
        Host.Run(0.35f);
        Assert.Single(GameObject.FindGameObjectsWithTag("FireBall"));
        Move.isFlipped = 1;
        Host.Press("2");
        // With no wall to the right, the ball must outlast 3.9 s and be gone by 4.1 s.
        Host.Run(3.9f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("FireBall").Length);
        Host.Run(0.2f);
        Assert.Single(GameObject.FindGameObjectsWithTag("FireBall"));
    }

    [Fact]
    public void ShieldMakesInvincibleAndDrainsMana()
    {
        Shield shield = null;
        Level(() => shield = Make.Obj("Shield").Add<Shield>(s => { s.gameObject.Add<SpriteRenderer>(); s.shieldDuration = 1; s.manaCost = 4; s.angle1 = 10; }));
        // Regen is off so the mana values below come only from the shield.
        PlayerDamage.instance.nbManaRegen = 0;
        player.transform.position = new Vector3(3, 2);
        Host.Press("1");
        Host.Run(0.3f);
        Assert.True(shield.isShielding && Health.isInvincible);
        Assert.True(shield.GetComponent<SpriteRenderer>().enabled);
        // While active, the shield sits on the player at (3, 2) with a non-zero rotation and makes
        // the player immune to damage.
        Assert.True(new Vector3(3, 2) == shield.transform.position);
        Assert.NotEqual(0f, shield.transform.eulerAngles.z);
        Health.TakeDamage(2);
        Assert.Equal(6, Health.currentHealth);
        Host.Run(1);
        Assert.Equal(6, PlayerDamage.instance.mana);
        Host.Press("1");
        Host.Step();
        Assert.Equal(2, PlayerDamage.instance.mana);
        Assert.False(shield.isShielding);
        // Invincibility lingers briefly after the shield drops and is gone 0.35 s later.
        Host.Run(0.35f);
        Assert.False(Health.isInvincible);

        // With exactly the mana cost of 4, the shield runs once, drains mana to 0 and then ends
        // along with invincibility.
        PlayerDamage.instance.mana = 4;
        Host.Run(1);
        Host.Press("1");
        Host.Run(1.3f);
        Assert.Equal(0, PlayerDamage.instance.mana);
        Host.Run(1.2f);
        Assert.False(shield.isShielding || Health.isInvincible);
    }

    [Fact]
    public void MeleeHitsEveryEnemyAheadWithFallingDamage()
    {
        GameObject[] enemies = null;
        Level(() =>
        {
            // With range 4 and no height range, only the three enemies in front are hit. Damage
            // falls with distance: 10 health drops to 7, 8 and 9, and the enemy at x = -5 keeps
            // its 10.
            player.Add<DealingDamage>(d => { d.damageKey = "k"; d.damage = 2; d.damageBuff = 2; d.damageDebuf = 1; d.rangeModifier = 4; d.heightRangeMofifier = 0; });
            enemies = new[] { Make.Enemy(1.5f), Make.Enemy(2.5f), Make.Enemy(3.5f), Make.Enemy(-5) };
        });
        Host.Press("k");
        Host.Step();
        Assert.Equal(new[] { 7, 8, 9, 10 }, System.Array.ConvertAll(enemies, e => e.Hp()));
    }
}
