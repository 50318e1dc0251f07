/*
 * Builds one level with the tags and names its scripts look up, loads it, then runs four seconds
 * in half-second steps while holding and pressing keys, printing the player's position, mana and
 * the enemy's health after each step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The engine's part for a small solo level: build the objects the scripts look up by tag, press keys, step frames.
static class Program
{
    static GameObject Obj(string tag, float x = 0, float y = 0)
    {
        // Name and tag are set to the same string, so the object is found either way.
        var g = new GameObject(tag) { tag = tag };
        g.transform.position = new Vector3(x, y);
        return g;
    }

    static void Main()
    {
        Host.Reset();
        // Log lines still reach Host.Log but are not printed, so stdout holds only the status
        // lines.
        Host.Echo = false;
        GameObject player = null, enemy = null;
        Host.AddScene("Niveau 1", () =>
        {
            Obj("Ground", 0, -1.5f).AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
            Obj("PlayerSpawn");
            Obj("ArmorText").AddComponent<Text>();
            Obj("Health").AddComponent<Health>();
            for (int i = 1; i <= 6; i++) Obj("H" + i).AddComponent<Image>();
            Obj("NBMana").AddComponent<Text>();
            var fire = Obj("FireBall");
            fire.AddComponent<SpriteRenderer>();
            fire.AddComponent<Rigidbody2D>().gravityScale = 0;
            fire.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            fire.AddComponent<fireball>().enabled = false;

            player = Obj("Player");
            var check = Obj("GroundCheck", 0, -0.6f);
            // SetParent keeps the world position, so with the player at the origin the check stays
            // 0.6 below it and then moves with it.
            check.transform.SetParent(player.transform);
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<BoxCollider2D>();
            player.AddComponent<SpriteRenderer>();
            player.AddComponent<Animator>();
            var move = player.AddComponent<PlayerMovement>();
            move.moveSpeed = 300; move.radius = 0.2f;
            move.rightKey = "d"; move.leftKey = "q"; move.upKey = "z"; move.downKey = "s";
            player.AddComponent<PlayerHealth>();
            var damage = player.AddComponent<PlayerDamage>();
            damage.mana = 10; damage.manaCost = 4; damage.fireRate = 0.5f; damage.manaRegen = 1; damage.nbManaRegen = 1;
            damage.fires = new System.Collections.Generic.List<GameObject>();

            enemy = Obj("Enemy", 10, 0);
            enemy.AddComponent<Rigidbody2D>();
            enemy.AddComponent<BoxCollider2D>();
            var health = enemy.AddComponent<EnemyHealth>();
            health.graphics = enemy.AddComponent<SpriteRenderer>();
        });
        Host.Load("Niveau 1");

        var enemyHealth = enemy.GetComponent<EnemyHealth>();
        Host.Hold("d");
        for (int half = 1; half <= 8; half++)
        {
            // "2" is pressed at t=0 and again at t=1.0; "d", held since the start, is released at
            // t=1.5.
            if (half == 1 || half == 3) Host.Press("2");
            Host.Run(0.5f);
            if (half == 3) Host.Release("d");
            Vector3 p = player.transform.position;
            // The enemy test uses Object's bool conversion, which is false once the object is
            // destroyed even though the reference is not null, so the cached enemyHealth is read
            // only while the enemy is alive.
            Console.WriteLine($"t={half * 0.5f:F1}s player=({p.x:F2}, {p.y:F2}) mana={PlayerDamage.instance.mana} enemy health={(enemy ? enemyHealth.currentHealth.ToString() : "gone")}");
        }
        Console.WriteLine(enemy ? "The enemy is still standing." : "The enemy was destroyed.");
    }
}
