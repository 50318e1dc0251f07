/*
 * Tests the networked player and its world inside a room built by Room. There, GameManager spawns
 * the local player prefab, which carries movement, health and a ground check child, next to a HUD,
 * inventory, damage and fade objects. The helpers reach the local player through
 * MPlayerManager.LocalPlayerInstance, so they work only after Room has run. Other and OtherFirst
 * spawn players owned by another client, to check that input, damage, triggers and the HUD act
 * only on the owned object. Several tests round-trip state through PhotonStream to check what is
 * serialized.
 */
using System.Collections.Generic;
using Pathfinding;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : GameTest
{
    GameObject Me => MPlayerManager.LocalPlayerInstance;
    MPlayerHealth Health => Me.GetComponent<MPlayerHealth>();
    MPlayerMovement Move => Me.GetComponent<MPlayerMovement>();
    Rigidbody2D Body => Me.GetComponent<Rigidbody2D>();

    /// <summary>A game room whose GameManager spawns the local player prefab at (0, 0).</summary>
    void Room(System.Action more = null)
    {
        var prefab = Host.Prefab("Player", () =>
        {
            var p = new GameObject { tag = "Player", layer = LayerMask.NameToLayer("Player") };
            new GameObject("GroundCheck").transform.SetParent(p.transform);
            // The ground check child sits 0.6 below the player's centre.
            p.transform.GetChild(0).localPosition = new Vector3(0, -0.6f);
            p.AddComponent<PhotonView>();
            p.AddComponent<Rigidbody2D>().gravityScale = 0;
            p.AddComponent<BoxCollider2D>();
            p.AddComponent<SpriteRenderer>();
            p.AddComponent<Animator>();
            p.AddComponent<MPlayerManager>();
            var m = p.AddComponent<MPlayerMovement>();
            (m.moveSpeed, m.jumpForce, m.bigJumpForce, m.doubleJumpForce, m.dashForce, m.dashTime, m.radius) = (300, 300, 500, 250, 1000, 0.2f, 0.2f);
            (m.rightKey, m.leftKey, m.upKey, m.downKey) = ("d", "q", "z", "s");
            // The tests expect speed 6 for moveSpeed and jumpForce 300 and speed 5 for
            // doubleJumpForce 250, each force divided by 50; q and z are the left and up keys.
            p.AddComponent<MPlayerHealth>().invincibleTime = 1;
            return p;
        });
        Host.Build(() =>
        {
            Make.Box("Ground", 0, -1, w: 60);
            Make.Obj("PlayerSpawn", -3, 0);
            Make.Hud();
            Make.Obj("Damage").Add<PlayerDamage>(d => { d.mana = 10; d.manaRegen = 1; d.fires = new List<GameObject>(); });
            Make.InventoryHud();
            Make.Obj("Inventory").Add<Inventory.MInventory>(i => { i.next = "p"; i.previous = "o"; });
            Make.Text("InteractUI");
            Make.Obj("FadeSystem").Add<Animator>();
            Make.Obj("GM").Add<GameManager>(g => { g.playerPrefab = prefab; g.spawnPoint = Make.Obj("Spawn"); g.enemyType = new List<GameObject>(); g.enemyTypeIndex = new List<int>(); });
            more?.Invoke();
        });
        // 0.05 s lets GameManager spawn the local player before any test reads Me.
        Host.Run(0.05f);
    }

    /// <summary>
    /// Moves the local player and runs a short step so trigger callbacks fire.
    /// </summary>
    void At(float x, float y = 0) { Me.transform.position = new Vector3(x, y); Host.Run(0.05f); }

    /// <summary>Another client's copy of the player prefab, owned by that client from its Awake on.</summary>
    static GameObject Other(float x, float y = 0)
    {
        GameObject other = null;
        // Ownership is handed over inside the build, so the copy is already foreign when its Awake
        // runs.
        Host.Build(() => Host.OwnedByOther(other = PhotonNetwork.Instantiate("Player", new Vector3(x, y), Quaternion.identity)));
        return other;
    }

    /// <summary>Another client's player, already in the room before the local player spawns.</summary>
    static void OtherFirst() => Host.OwnedByOther(PhotonNetwork.Instantiate("Player", new Vector3(-30, 0), Quaternion.identity));

    static GameObject Enemy(float x, int armor = 1)
    {
        var e = Make.Obj("Enemy", x, 0);
        e.layer = LayerMask.NameToLayer("Enemy");
        e.Add<PhotonView>();
        e.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        e.Add<BoxCollider2D>();
        // Each enemy starts at 10 health with 1 armor unless told otherwise.
        e.Add<MEnemyHealth>(h => { h.graphics = e.Add<SpriteRenderer>(); h.maxHealth = 10; h.armor = armor; });
        return e;
    }

    static int Hp(GameObject e) => e.GetComponent<MEnemyHealth>().currentHealth;

    [Fact]
    public void LocalPlayerWalksJumpsAndKeepsItsFacingDuringASwing()
    {
        Room();
        Host.Hold("d");
        Host.Run(0.5f);
        // Holding d for 0.5 s reaches speed 6, faces right with isFlipped 1 and passes the same
        // speed to the Animator.
        Assert.Equal(6f, Body.velocity.x, 1);
        Assert.Equal(1, Move.isFlipped);
        Assert.Equal(6f, Me.GetComponent<Animator>().GetFloat("Speed"), 1);
        Host.Release("d");
        Host.Press("space");
        Host.Run(0.05f);
        Assert.Equal(6f, Body.velocity.y, 1);
        Host.Run(0.3f);
        Assert.True(Me.GetComponent<Animator>().GetBool("isJumping"));
        Host.Press("space");
        Host.Run(0.05f);
        Assert.Equal(5f, Body.velocity.y, 1);
        // While the static MWeapon1.isFlipping is set, walking left keeps the old facing; the
        // player turns only once the flag clears.
        MWeapon1.isFlipping = true;
        Host.Hold("q");
        Host.Run(0.5f);
        Assert.Equal(1, Move.isFlipped);
        MWeapon1.isFlipping = false;
        Host.Run(0.05f);
        Assert.Equal(-1, Move.isFlipped);
    }

    [Fact]
    public void AnotherClientsPlayerDoesNotMoveHere()
    {
        Room();
        // Once another client owns the player, held keys leave its velocity at 0 and TakeDamage(2)
        // is expected to leave currentHealth at 6.
        Host.OwnedByOther(Me);
        Host.Hold("d");
        Host.Run(0.5f);
        Assert.Equal(0f, Body.velocity.x);
        Health.TakeDamage(2);
        Assert.Equal(6, Health.currentHealth);
    }

    [Fact]
    public void SimplerMovementWalksJumpsAndFaces()
    {
        GameObject p = null, other = null;
        Room(() =>
        {
            foreach (int x in new[] { 20, 30 })
            {
                other = Make.Obj("Bis", x, 0);
                other.Add<PhotonView>();
                other.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
                other.Add<Animator>();
                other.Add<MPlayerMovementbis>(m => { m.moveSpeed = 300; m.jumpForce = 300; m.radius = 0.2f; m.rightKey = "d"; m.leftKey = "q"; m.upKey = "z"; m.downKey = "s"; m.groundCheck = other.Child(Make.Obj("Check", x, -0.6f)).transform; });
                // p keeps the first copy at 20, which stays locally owned; only the copy at 30
                // goes to another client and must not move.
                p ??= other;
            }
            Host.OwnedByOther(other);
        });
        Host.Hold("q");
        Host.Run(0.5f);
        var body = p.GetComponent<Rigidbody2D>();
        Assert.Equal(-6f, body.velocity.x, 1);
        // Walking left flips the sprite through a negative x scale.
        Assert.True(p.transform.localScale.x < 0);
        Assert.Equal(30f, other.transform.position.x);
        Host.Release("q");
        Host.Press("space");
        Host.Run(0.05f);
        Assert.Equal(6f, body.velocity.y, 1);
    }

    [Fact]
    public void HealthFollowsTheSoloRulesAndTravelsOverTheNetwork()
    {
        Room(OtherFirst);
        var h = Health;
        // With another client's player spawned first, instance must still point at the local
        // player's health.
        Assert.Same(h, MPlayerHealth.instance);
        // Setting invincible is used up by the next hit: TakeDamage(3) still leaves 6 health,
        // clears invincible and starts isInvincible for the invincibleTime of 1 s.
        h.invincible = true;
        h.TakeDamage(3);
        Assert.Equal((6, false, true), (h.currentHealth, h.invincible, h.isInvincible));
        Host.Run(1.1f);
        // With armor 1, two immediate hits of 3 are expected to end at 4 health and 0 armor.
        h.armor = 1;
        h.TakeDamage(3);
        h.TakeDamage(3);
        Assert.Equal((4, 0), (h.currentHealth, h.armor));
        // From 4, true damage of 1 and GainHp(5) end at 6, not 8, so healing stops at that level.
        h.TakeTrueDamage(1);
        h.GainHp(5);
        Host.Run(0.05f);
        Assert.Equal(6, h.currentHealth);
        Host.Run(1.1f);
        // Pressing h lowers health by 1.
        Host.Press("h");
        Host.Run(0.05f);
        Assert.Equal(5, h.currentHealth);
        // Another client's armor change must not reach the local HUD: heart H3 stays off and
        // ArmorText stays 0.
        Other(5).GetComponent<MPlayerHealth>().armor = 2;
        Host.Run(0.05f);
        Assert.False(GameObject.FindGameObjectWithTag("H3").GetComponent<Image>().enabled);
        Assert.Equal("0", GameObject.Find("ArmorText").GetComponent<Text>().text);
        // The stream carries current health, so a remote copy reads 5.
        var send = new PhotonStream(true, null);
        h.OnPhotonSerializeView(send, default);
        var copy = Make.Obj("Copy").Add<PhotonView>().gameObject.Add<MPlayerHealth>();
        copy.OnPhotonSerializeView(new PhotonStream(false, send.ToArray()), default);
        Assert.Equal(5, copy.currentHealth);
    }

    [Fact]
    public void GameOverRevivesOnceThenStopsTime()
    {
        GameObject ui = null;
        Room(() => { ui = Make.Obj("GameOverUI"); Make.Obj("GameOver").Add<MGameOver>(g => g.GameOverUI = ui); });
        // With reborn set, a lethal hit revives once at 2 health with about 4 s of invincibility;
        // the next lethal hit shows GameOverUI and stops time.
        Health.reborn = true;
        Health.TakeTrueDamage(6);
        Host.Step();
        Assert.Equal((2, false, true), (Health.currentHealth, Health.reborn, Health.isInvincible));
        Host.Run(4.1f);
        Assert.False(Health.isInvincible);
        Health.TakeTrueDamage(2);
        Host.Step();
        Assert.True(ui.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void DeathZoneFadesHurtsAndPutsThePlayerBackAtTheSpawn()
    {
        Room(() => Make.Box("Pit", 10, -5, trigger: true).Add<MDeathZone>(d => d.fallDamage = 2));
        // Entering the pit starts the fade and disables movement; about 0.5 s later fallDamage 2
        // is applied and the player is at PlayerSpawn (-3, 0), with movement back after another
        // second.
        At(10, -5);
        Assert.True(GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>().GetBool("FadeIn"));
        Assert.False(Move.enabled);
        Host.Run(0.5f);
        Assert.Equal(4, Health.currentHealth);
        Assert.True(new Vector3(-3, 0) == Me.transform.position);
        Host.Run(1);
        Assert.True(Move.enabled);
        // Another client's player in the pit changes nothing locally.
        Other(10, -5);
        Host.Run(0.6f);
        Assert.Equal(4, Health.currentHealth);
        Assert.True(Move.enabled);
    }

    [Fact]
    public void LadderAndPortalsWorkForTheLocalPlayer()
    {
        BoxCollider2D box = null;
        Room(() =>
        {
            var ladder = Make.Box("Ladder", 5, 0);
            box = ladder.GetComponent<BoxCollider2D>();
            ladder.Add<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 1; });
            ladder.Add<MLadder>();
            Make.Box("Portal0", 20, 0, trigger: true).Add<MPortal>();
            Make.Box("Portal", 40, 0, trigger: true).Add<MPortal1>();
        });
        At(5);
        // e inside the ladder's trigger circle starts the climb and turns the solid box into a
        // trigger.
        Host.Press("e");
        Host.Step();
        Assert.True(Move.isClimbing && box.isTrigger);
        var other = Other(5);
        Host.Run(0.05f);
        // Another player leaving the ladder must not end the local climb.
        other.transform.position = new Vector3(20, 0);
        Host.Run(0.05f);
        Assert.True(Move.isClimbing && box.isTrigger);
        Host.Press("e");
        Host.Run(0.7f);
        Assert.Equal(5f, Me.transform.position.x);
        // The other player is moved far away so its triggers cannot interfere; moving to Portal0
        // ends the climb, MPortal sends the player to 40 and, a second later, MPortal1 sends it
        // back to 20.
        other.transform.position = new Vector3(60, 0);
        At(20);
        Assert.False(Move.isClimbing || box.isTrigger);
        Host.Press("e");
        Host.Run(0.7f);
        Assert.Equal(40f, Me.transform.position.x);
        Host.Run(1);
        Host.Press("e");
        Host.Run(0.7f);
        Assert.Equal(20f, Me.transform.position.x);
    }

    [Fact]
    public void WeaponsSwingOnTheLocalPlayerAndTheBowShootsNetworkArrows()
    {
        GameObject enemy = null;
        GameObject[] weapons = null;
        Host.Prefab("Arrow", () =>
        {
            var a = new GameObject { tag = "Arrow" };
            a.AddComponent<SpriteRenderer>(); a.AddComponent<BoxCollider2D>(); a.AddComponent<MArrow>();
            return a;
        });
        Room(() =>
        {
            weapons = new[] { Make.Weapon<MWeapon1>("W1"), Make.Weapon<MWeapon2>("W2"), Make.Weapon<MWeapon3>("W3"), Make.Weapon<MWeapon5>("W5", true) };
            var bow = Make.Obj("W4");
            bow.Add<SpriteRenderer>();
            bow.Add<MWeapon4>();
            var template = Make.Obj("Arrow");
            template.Add<SpriteRenderer>(); template.Add<BoxCollider2D>(); template.Add<MArrow>();
            enemy = Enemy(1);
            OtherFirst();
        });
        // The weapons are parented to the local player after it spawns, and all five inventory
        // slots are unlocked.
        foreach (var w in weapons) w.transform.SetParent(Me.transform);
        var inv = Inventory.MInventory.instance;
        inv.b1 = inv.b2 = inv.b3 = inv.b4 = inv.b5 = true;
        int[] slot = { 0, 1, 2, 4 };
        for (int i = 0; i < 4; i++)
        {
            // Slots 0, 1, 2 and 4 hold the swung weapons: a shows the current one, a click hits
            // the enemy at 1 for one point each time (9, 8, 7, 6), and the second a press puts it
            // away before the next slot.
            PlayerDamage.actualWeapon = slot[i];
            Host.Press("a");
            Host.Step();
            Assert.True(weapons[i].GetComponent<SpriteRenderer>().enabled);
            Host.Press("mouse 0");
            Host.Run(0.5f);
            Assert.Equal(9 - i, Hp(enemy));
            Host.Run(2);
            Host.Press("a");
            Host.Step();
        }
        At(0);
        // Slot 3 is the bow; facing left, it shoots an arrow that ends past -5 with a flipped
        // sprite, and the second of the two Arrow-tagged objects is the one shot.
        PlayerDamage.actualWeapon = 3;
        Move.isFlipped = -1;
        Host.Press("a");
        Host.Step();
        Host.Press("mouse 0");
        Host.Run(0.5f);
        var arrows = GameObject.FindGameObjectsWithTag("Arrow");
        Assert.Equal(2, arrows.Length);
        Assert.True(arrows[1].transform.position.x < -5);
        Assert.True(arrows[1].GetComponent<SpriteRenderer>().flipX);
        // An enemy placed just ahead of the arrow destroys it on contact.
        Enemy(arrows[1].transform.position.x - 1);
        Host.Run(0.1f);
        Assert.False(arrows[1]);
    }

    [Fact]
    public void InventoryItemsGoToTheNetworkedPlayer()
    {
        Room();
        var inv = Inventory.MInventory.instance;
        Health.currentHealth = 2;
        // f uses the current item: the first heals 2 and leaves 3 of it, and after two p presses
        // the next one raises mana to 70.
        Host.Press("f");
        Host.Step();
        Assert.Equal((4, 3), (Health.currentHealth, inv.count1));
        for (int i = 0; i < 2; i++) { Host.Press("p"); Host.Step(); }
        Host.Press("f");
        Host.Step();
        Assert.Equal(70, PlayerDamage.instance.mana);
        // From index 2, three presses of previous reach 4, wrapping below 0 to the last of five
        // entries.
        Host.Press("o");
        Host.Step();
        Host.Press("o");
        Host.Step();
        Host.Press("o");
        Host.Step();
        Assert.Equal(4, inv.contentCurrentIndex);
        Host.Press("f");
        Host.Run(0.05f);
        // That item sets reborn and updates the Namae and Guide texts.
        Assert.True(Health.reborn);
        Assert.Equal(("Life Gem", "No More ..."), (Make.Shown("Namae"), Make.Shown("Guide")));
        // A fresh MInventory with b1 set is expected to log Sword within 1.3 s.
        Object.Destroy(inv.gameObject);
        Make.Obj("Inventory").Add<Inventory.MInventory>(i => { i.next = "p"; i.previous = "o"; i.b1 = true; });
        Host.Run(1.3f);
        Assert.Contains("Sword", Host.Log);
    }

    [Fact]
    public void MeleeHitsEnemiesAheadForTheOwnerOnly()
    {
        GameObject[] enemies = null;
        Room(() => enemies = new[] { Enemy(1.5f), Enemy(2.5f), Enemy(3.5f), Enemy(-5) });
        var melee = Me.AddComponent<MDealingDamage>();
        (melee.damage, melee.damageBuff, melee.damageDebuf, melee.heightRangeMofifier, melee.startRayModifier, melee.damageKey) = (2, 2, 1, 0, 0, "k");
        // With damage 2, buff 2 and debuff 1, k hits ahead: the enemies at 1.5, 2.5 and 3.5 lose
        // 3, 2 and 1, and the one behind at -5 none.
        Host.Press("k");
        Host.Step();
        Assert.Equal(new[] { 7, 8, 9, 10 }, System.Array.ConvertAll(enemies, Hp));
        // After ownership passes to another client, k no longer deals damage.
        Host.OwnedByOther(Me);
        Host.Press("k");
        Host.Step();
        Assert.Equal(7, Hp(enemies[0]));
    }

    [Fact]
    public void EnemiesChaseTheNearestPlayerHurtAndDieThroughTheNetwork()
    {
        Host.Prefab("Slime", () =>
        {
            var slime = Enemy(0, armor: 3);
            slime.Add<Seeker>();
            slime.Add<MEnemyAI>();
            slime.Add<MEnemyAttack>(a => a.DPS = 3);
            return slime;
        });
        Room();
        // Spawned through the network at 10, the slime moves toward the player at 0 and turns to
        // face left within a second.
        var e = PhotonNetwork.Instantiate("Slime", new Vector3(10, 0), Quaternion.identity);
        Host.Run(1);
        Assert.True(e.transform.position.x < 10 && e.transform.localScale.x < 0);
        var legs = e.GetComponent<Rigidbody2D>();
        // With the player placed 6 above the slime, its vertical velocity is expected to stay
        // under 5.
        e.transform.position = new Vector3(e.transform.position.x, 3);
        At(e.transform.position.x, 9);
        Host.Run(0.7f);
        Assert.True(legs.velocity.y < 5);
        legs.velocity = Vector2.zero;
        At(0);
        // Touching the player with DPS 3 leaves the player's health at 3.
        e.transform.position = new Vector3(0.5f, 0);
        Host.Run(0.05f);
        Assert.Equal(3, Health.currentHealth);
        var h = e.GetComponent<MEnemyHealth>();
        // Two hits of 7 against armor 3 end at 5 health and 1 armor, written out as 10 - 2 - 3.
        h.TakeDamage(7);
        h.TakeDamage(7);
        Assert.Equal((10 - 2 - 3, 1), (h.currentHealth, h.armor));
        // An object named W4 touching the enemy takes one more point, 5 to 4.
        Make.Box("W4", e.transform.position.x, 0);
        Host.Run(0.05f);
        Assert.Equal(4, h.currentHealth);
        var send = new PhotonStream(true, null);
        h.OnPhotonSerializeView(send, default);
        // Enemy health serializes only its current health.
        Assert.Equal(new object[] { 4 }, send.ToArray());
        // Damage down to 0 destroys the enemy by the next step.
        h.TakeDamage(4);
        Host.Step();
        Assert.False(e);
    }
}
