/*
 * Drives the inventory, shop and weapon scripts with simulated keys. f uses the selected item, o
 * and p step the selection back and forward with wraparound, a equips, mouse 0 attacks, e opens
 * the shop, y moves the shop cursor, b buys, n switches the shop list and escape closes it. Level
 * builds the player and inventory with a starting coin count. OpenShop adds the shop UI objects
 * and stands the player on the shop trigger. Inv refers to the inventory class whose static items
 * and weapons lists the tests read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Inv = Inventory.Inventory;

public class InventoryTests : GameTest
{
    GameObject player;
    Inv inventory;

    void Level(System.Action more = null, int coins = 0)
    {
        Host.Build(() => { player = Make.Player(); inventory = Make.Inventory(coins); more?.Invoke(); });
        Host.Run(0.05f);
    }

    [Fact]
    public void InventoryShowsUsesAndCyclesItems()
    {
        Level(coins: 5);
        // The five items and five weapons keep this fixed order. Selection indices and the count
        // fields follow it.
        Assert.Equal(new[] { "Health Potion", "Armor Potion", "Mana Potion", "Invincibility Potion", "Life Gem" }, Inv.items.Select(i => i.name));
        Assert.Equal(new[] { "Sword", "Spear", "Knife", "Bow", "Axe" }, Inv.weapons.Select(w => w.namae));
        Assert.Equal(("Health Potion", "4", "5", "Press F to use"), (Make.Shown("Namae"), Make.Shown("ObjCount"), Make.Shown("CoinsText"), Make.Shown("Guide")));
        Assert.Equal("PotionH", GameObject.FindGameObjectWithTag("Obj").GetComponent<Image>().sprite.name);
        PlayerHealth.instance.currentHealth = 3;
        Host.Press("f");
        Host.Step();
        // Using the health potion raises health from 3 to 5 and drops its count from 4 to 3.
        Assert.Equal((5, 3), (PlayerHealth.instance.currentHealth, inventory.count1));
        Host.Press("o");
        Host.Step();
        // Stepping back with o from index 0 wraps to 4, the Life Gem.
        Assert.Equal(4, inventory.contentCurrentIndex);
        Host.Press("f");
        Host.Run(0.05f);
        Assert.True(PlayerHealth.instance.reborn);
        Assert.Equal(("Life Gem", "0", "No More ..."), (Make.Shown("Namae"), Make.Shown("ObjCount"), Make.Shown("Guide")));
        inventory.ConsumeItem();
        // Consuming with none left keeps the count at 0 instead of going negative.
        Assert.Equal(0, inventory.count5);
        Host.Press("p");
        Host.Step();
        // Stepping forward with p from index 4 wraps to 0.
        Assert.Equal(0, inventory.contentCurrentIndex);
        inventory.AddCoins(10);
        Assert.Equal("15", Make.Shown("CoinsText"));
        inventory.RemoveCoins(20);
        // Removing more coins than held is allowed and shows the negative balance as it is.
        Assert.Equal("-5", Make.Shown("CoinsText"));
    }

    [Fact]
    public void EachItemGoesToItsStatAndOwnedWeaponsAreLogged()
    {
        Level();
        inventory.b3 = true;
        // From index 0, four rounds of p and f use items 1 to 4 in turn: Armor, Mana,
        // Invincibility and Life Gem.
        for (int i = 0; i < 4; i++) { Host.Press("p"); Host.Step(); Host.Press("f"); Host.Step(); }
        var h = PlayerHealth.instance;
        Assert.Equal((2, 70, true), (h.armor, PlayerDamage.instance.mana, h.invincible));
        Host.Run(1.3f);
        // Owned weapons are logged within 1.3 s. Only the Knife, flagged by b3, is owned here.
        Assert.Contains("Knife", Host.Log);
        Assert.DoesNotContain("Sword", Host.Log);
        // The second scene brings its own inventory. Setting b1 there must log the Sword as well.
        Host.AddScene("Niveau 2", () => { Make.Player(); inventory = Make.Inventory(); });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Niveau 2");
        Host.Step();
        inventory.b1 = true;
        Host.Run(1.3f);
        Assert.Contains("Sword", Host.Log);
    }

    void OpenShop(int coins)
    {
        Level(() =>
        {
            Make.Text("InteractUI");
            Make.Obj("ShopInterface").Add<Image>();
            var texts = Make.Obj("ShopInterface");
            texts.Add<Image>();
            // The second ShopInterface carries the named Indic, Name, Price and Quit texts that
            // ShopText looks up.
            foreach (var n in new[] { "Indic", "Name", "Price", "Quit" }) texts.Child(Make.Obj("Untagged", name: n)).Add<Text>();
            for (int i = 0; i < 5; i++)
            {
                // Produces the names "X", "X (1)" through "X (4)" that the Cursor helper looks up.
                string k = i == 0 ? "" : $" ({i})";
                Make.Obj("Item", name: "Arme" + k).Add<Image>();
                Make.Obj("Item", name: "Item" + k).Add<Image>();
                Make.Obj("Curseur", name: "Curseur" + k).Add<Image>();
            }
            Make.Box("Shop", 5, 0, trigger: true).Add<Shop>();
            Make.Obj("Panel").Add<okbro>(o => o.ui = GameObject.Find("Panel"));
        }, coins);
        // Moving the player onto the shop trigger and stepping once lets the shop notice the
        // player before any key is pressed.
        player.transform.position = new Vector3(5, 0);
        Host.Step();
    }

    static Text ShopText(string name) => GameObject.Find(name).GetComponent<Text>();
    static bool Cursor(int i) => GameObject.Find(i == 0 ? "Curseur" : $"Curseur ({i})").GetComponent<Image>().enabled;

    [Fact]
    public void ShopSellsWeaponsAndItemsForCoins()
    {
        OpenShop(150);
        Assert.True(GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>().enabled);
        Host.Press("e");
        // The shop opens only after a delay. 0.65 s is enough for isShoping to be true.
        Host.Run(0.65f);
        Assert.True(Shop.instance.isShoping);
        Assert.Equal(("Sword", "price : 50"), (ShopText("Name").text, ShopText("Price").text));
        Host.Press("b");
        Host.Step();
        // Buying the Sword at 50 sets b1, marks weapons[0] possessed and leaves 100 coins.
        Assert.True(inventory.b1 && Inv.weapons[0].possessed);
        Assert.Equal(100, inventory.coinsCount);
        for (int i = 0; i < 4; i++) { Host.Press("y"); Host.Step(); }
        Assert.Equal(4, Shop.instance.currentItem);
        Assert.True(Cursor(4) && !Cursor(0));
        Host.Press("b");
        Host.Step();
        Assert.False(inventory.b5);
        // Buying at index 4 here changes neither b5 nor the coins.
        Assert.Equal(100, inventory.coinsCount);
        Host.Press("y");
        Host.Step();
        Assert.Equal(0, Shop.instance.currentItem);
        Host.Press("b");
        Host.Step();
        // Buying the already-owned Sword again leaves the coins at 100.
        Assert.Equal(100, inventory.coinsCount);
        Host.Press("n");
        Host.Run(0.05f);
        Assert.Equal(("Health Potion", "price : 10"), (ShopText("Name").text, ShopText("Price").text));
        Host.Press("y");
        Host.Step();
        Host.Press("b");
        Host.Step();
        // After n switches to the item list, the entry after the Health Potion costs 20 (100 to
        // 80) and leaves count2 at 3.
        Assert.Equal((3, 80), (inventory.count2, inventory.coinsCount));
        Host.Press("n");
        Host.Run(0.05f);
        Assert.Equal(0, Shop.instance.currentItem);
        Assert.Equal("Sword", ShopText("Name").text);
        Host.Press("escape");
        Host.Run(0.55f);
        // Closing also waits: the shop is still open 0.55 s after escape and shut by 0.65 s.
        Assert.True(Shop.instance.isShoping);
        Host.Run(0.1f);
        Assert.False(Shop.instance.isShoping || ShopText("Name").enabled);
        Shop.instance.enabled = false;
        Host.Step();
        Assert.False(GameObject.Find("Panel"));
    }

    [Fact]
    public void MeleeWeaponsEquipSwingAndHitEnemies()
    {
        GameObject enemy = null;
        GameObject[] weapons = null;
        Level(() =>
        {
            weapons = new[] { Make.Weapon<Weapon1>("W1"), Make.Weapon<Weapon2>("W2"), Make.Weapon<Weapon3>("W3"), Make.Weapon<Weapon5>("W5", true) };
            weapons[0].Add<W1>(); weapons[1].Add<W2>(); weapons[2].Add<W3>(); weapons[3].Add<W5>();
            enemy = Make.Enemy(1, health: 50);
        });
        inventory.b1 = inventory.b2 = inventory.b3 = inventory.b5 = true;
        // slot is the actualWeapon index for each weapon object and damage is its hit, so the
        // enemy goes 50, 47, 42, 40, 34.
        int[] slot = { 0, 1, 2, 4 }, damage = { 3, 5, 2, 6 };
        int hp = 50;
        for (int i = 0; i < 4; i++)
        {
            PlayerDamage.actualWeapon = slot[i];
            Host.Press("a");
            Host.Step();
            Assert.True(weapons[i].GetComponent<SpriteRenderer>().enabled);
            Host.Press("mouse 0");
            Host.Run(0.5f);
            Assert.Equal(hp -= damage[i], enemy.Hp());
            // After a swing the weapon's collider is off. After 2 s more its rotation is back to
            // 0, and a second press of a hides it.
            Assert.False(weapons[i].GetComponent<Collider2D>().enabled);
            Host.Run(2);
            Assert.Equal(0f, weapons[i].transform.eulerAngles.z, 3);
            Host.Press("a");
            Host.Step();
            Assert.False(weapons[i].GetComponent<SpriteRenderer>().enabled);
        }
    }

    [Fact]
    public void ASwingHoldsTheFacingAndTheDeadPutTheirWeaponAway()
    {
        GameObject sword = null;
        Level(() => sword = Make.Weapon<Weapon1>("W1"));
        inventory.b1 = true;
        Host.Press("a");
        Host.Hold("mouse 0");
        Host.Run(0.05f);
        Assert.True(Weapon1.isFlipping);
        // While held, the swing tilts the sword to 340°, read here as -20.
        Assert.Equal(-20f, sword.transform.eulerAngles.z - 360, 3);
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(-5, 0);
        Host.Step();
        // A leftward velocity during the swing must not flip the player. isFlipped stays 1.
        Assert.Equal(1, PlayerMovement.instance.isFlipped);
        Host.Release("mouse 0");
        // Six true damage kills the player, and the dead player's sword must be hidden.
        PlayerHealth.instance.TakeTrueDamage(6);
        Host.Run(0.1f);
        Assert.False(sword.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void BowShootsArrowsTheFacingWayOncePerDamageRate()
    {
        GameObject bow = null, arrow = null, enemy = null, behind = null;
        Level(() =>
        {
            bow = Make.Obj("W4");
            bow.Add<SpriteRenderer>();
            bow.Add<Weapon4>();
            arrow = Make.Obj("Arrow");
            arrow.Add<SpriteRenderer>();
            arrow.Add<Rigidbody2D>(rb => rb.gravityScale = 0);
            arrow.Add<BoxCollider2D>(b => b.size = new Vector2(0.5f, 0.2f));
            arrow.Add<Arrow>();
            enemy = Make.Enemy(-4, 0.8f);
            behind = Make.Enemy(-6, 0.8f);
            Make.Box("Wall", -8, 0.8f);
        });
        inventory.b4 = true;
        PlayerDamage.actualWeapon = 3;
        // Facing left (-1) with the bow slot 3 selected, the equipped arrow must sit at (-0.4,
        // 0.8) on the enemy's side.
        PlayerMovement.instance.isFlipped = -1;
        Host.Press("a");
        Host.Step();
        Assert.True(arrow.GetComponent<SpriteRenderer>().enabled);
        // Vector3 == tolerates tiny float differences, so the placed position need not match bit
        // for bit.
        Assert.True(new Vector3(-0.4f, 0.8f) == arrow.transform.position);
        Host.Hold("mouse 0");
        Host.Run(0.9f);
        // Each arrow costs 2. Holding fire must not produce a second arrow before the damage rate
        // allows it.
        Assert.Equal(8, enemy.Hp());
        Assert.Single(GameObject.FindGameObjectsWithTag("Arrow"));
        Host.Run(0.2f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Arrow").Length);
        Host.Release("mouse 0");
        Host.Run(0.5f);
        // The second arrow hits the near enemy too, taking it from 8 to 6, and never reaches the
        // enemy behind, which stays at 10.
        Assert.Equal((6, 10), (enemy.Hp(), behind.Hp()));
    }
}
