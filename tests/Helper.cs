using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset world; the engine's world is shared, so tests run one at a time.</summary>
public abstract class GameTest
{
    protected GameTest() { Host.Reset(); Host.Echo = false; }
}

/// <summary>Builds the common objects the scripts look up by tag.</summary>
public static class Make
{
    public static GameObject Obj(string tag = "Untagged", float x = 0, float y = 0, string name = null)
    {
        var g = new GameObject(name ?? tag) { tag = tag };
        g.transform.position = new Vector3(x, y);
        return g;
    }

    public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static GameObject Child(this GameObject parent, GameObject child)
    {
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static Text Text(string tag) => Obj(tag).Add<Text>();

    /// <summary>A trigger or solid box on its own object.</summary>
    public static GameObject Box(string tag, float x, float y, bool trigger = false, float w = 1, float h = 1)
    {
        var g = Obj(tag, x, y);
        g.Add<BoxCollider2D>(b => { b.isTrigger = trigger; b.size = new Vector2(w, h); });
        return g;
    }

    /// <summary>Armor, the six hearts, mana and the hidden fireball template.</summary>
    public static void Hud()
    {
        Text("ArmorText");
        Obj("Health").Add<Health>();
        for (int i = 1; i <= 6; i++) Obj("H" + i).Add<Image>();
        Text("NBMana");
        var fire = Obj("FireBall");
        fire.Add<SpriteRenderer>();
        fire.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        fire.Add<BoxCollider2D>(b => b.size = new Vector2(0.5f, 0.5f));
        fire.Add<fireball>(f => f.enabled = false);
    }

    /// <summary>The solo player with its HUD: movement keys d, q, z, s; health 6; mana 10.</summary>
    public static GameObject Player(float x = 0, float y = 0)
    {
        Obj("PlayerSpawn", x, y);
        Hud();
        var p = Obj("Player", x, y);
        p.layer = LayerMask.NameToLayer("Player");
        var check = p.Child(Obj("GroundCheck", x, y - 0.6f));
        p.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        p.Add<BoxCollider2D>();
        p.Add<SpriteRenderer>();
        p.Add<Animator>();
        p.Add<PlayerMovement>(m =>
        {
            m.moveSpeed = 300; m.jumpForce = 300; m.bigJumpForce = 500; m.doubleJumpForce = 250;
            m.dashForce = 1000; m.dashTime = 0.2f; m.radius = 0.2f;
            m.rightKey = "d"; m.leftKey = "q"; m.upKey = "z"; m.downKey = "s";
            m.groundCheck = check.transform;
        });
        p.Add<PlayerHealth>(h => h.invincibleTime = 1f);
        p.Add<PlayerDamage>(d => { d.mana = 10; d.manaCost = 4; d.fireRate = 0.5f; d.manaRegen = 1f; d.nbManaRegen = 1; d.fires = new System.Collections.Generic.List<GameObject>(); });
        return p;
    }

    /// <summary>The solo inventory and its HUD; next and previous items on "p" and "o".</summary>
    public static Inventory.Inventory Inventory(int coins = 0)
    {
        Text("CoinsText");
        InventoryHud();
        return Obj("Inventory").Add<Inventory.Inventory>(i => { i.next = "p"; i.previous = "o"; i.coinsCount = coins; });
    }

    public static GameObject Enemy(float x, float y = 0, int health = 10)
    {
        var e = Obj("Enemy", x, y);
        e.layer = LayerMask.NameToLayer("Enemy");
        e.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
        e.Add<BoxCollider2D>();
        e.Add<EnemyHealth>(h => { h.graphics = e.Add<SpriteRenderer>(); h.maxHealth = health; });
        return e;
    }

    public static int Hp(this GameObject enemy) => enemy.GetComponent<EnemyHealth>().currentHealth;
    public static string Shown(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<Text>().text;

    /// <summary>A weapon object with its sprite, hitbox and script, swinging a step every 0.02 s.</summary>
    public static GameObject Weapon<T>(string tag, bool circle = false) where T : MonoBehaviour
    {
        var w = Obj(tag);
        w.Add<SpriteRenderer>();
        if (circle) w.Add<CircleCollider2D>(); else w.Add<BoxCollider2D>();
        w.Add<T>(s => s.GetType().GetField("animationSpeed").SetValue(s, 0.02f));
        return w;
    }

    /// <summary>The texts and item sprites both inventories look up.</summary>
    public static void InventoryHud()
    {
        foreach (var t in new[] { "Guide", "Namae", "ObjCount" }) Text(t);
        foreach (var t in new[] { "PotionH", "PotionI", "PotionArmor", "LifeGem", "ManaPotion" })
            Obj(t).Add<SpriteRenderer>(r => r.sprite = Host.Sprite(t));
        Obj("Obj").Add<Image>();
    }
}
