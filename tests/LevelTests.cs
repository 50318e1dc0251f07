/*
 * Drives solo levels through the test host and checks portals, signs, checkpoints, level exits,
 * the day and night clock and the JSON save files. Each test registers a scene with Solo, which
 * builds the player, inventory, interaction text, two fade animators, the save object and the day
 * and night volume. The test then moves the player with At, presses keys and advances simulated
 * time. Solo stores the spawned player in a field that At repositions, so Solo must run before At.
 * Saves are checked through the files named in Files under the persistent data path.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    GameObject player;
    /// <summary>
    /// Names of the JSON files a full save writes; tests expect each to exist after SaveToJson or a
    /// checkpoint, and none after EraseJson.
    /// </summary>
    static readonly string[] Files = { "InventoryData", "Position", "Health", "Time", "Damage", "Chest" };
    static string SaveFile(string name) => Path.Combine(Application.persistentDataPath, name + ".json");
    /// <summary>
    /// Returns the Animator on the object with the given tag, used to read the fade flags that
    /// portals and exits set.
    /// </summary>
    static Animator Fade(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<Animator>();
    static Text Interact => GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();

    /// <summary>A solo level with the save objects, the day and night cycle and the fades.</summary>
    void Solo(string scene, System.Action more = null, bool load = true)
    {
        // The setup action runs each time the scene is built, so the player field always points at
        // the copy from the latest load.
        Host.AddScene(scene, () =>
        {
            player = Make.Player();
            Make.Inventory();
            Make.Text("InteractUI");
            Make.Obj("FadeSystem").Add<Animator>();
            Make.Obj("FadeOut").Add<Animator>();
            var save = Make.Obj("Save");
            save.Add<SaveData>(); save.Add<Position>(); save.Add<TimeForSave>(); save.Add<ChestForSave>();
            Make.Text("TimeDisplay"); Make.Text("DayDisplay");
            var volume = Make.Obj("Volume");
            volume.Add<Volume>();
            // A tick of 60 and an empty lights array keep the clock slow and switch no lamp unless
            // a test changes them.
            volume.Add<DayNightCycle>(d => { d.tick = 60; d.lights = new GameObject[0]; });
            // Looks up the object tagged PlayerSpawn, so the player setup above must already have
            // placed one in the scene.
            GameObject.FindGameObjectWithTag("PlayerSpawn").Add<PlayerSpawn>();
            // Runs the test's extra setup last, inside the same scene build.
            more?.Invoke();
        });
        // With load false the scene is only registered, so a later Load or scene change can build
        // it.
        if (load) { Host.Load(scene); Host.Run(0.05f); }
    }

    /// <summary>
    /// Teleports the player and runs 0.05 s so trigger enter and exit callbacks fire before the
    /// next assertion.
    /// </summary>
    void At(float x) { player.transform.position = new Vector3(x, 0); Host.Run(0.05f); }

    [Fact]
    public void PortalsTeleportBehindAFadeAndGiveControlBack()
    {
        Solo("Niveau 2", () =>
        {
            Make.Box("Portal", 5, 0, trigger: true).Add<portal>();
            Make.Box("Portal0", 20, 0, trigger: true).Add<portal0>();
        });
        At(5);
        Assert.True(Interact.enabled);
        Host.Press("e");
        Host.Step();
        // Pressing e inside the portal first starts the fade and immobilizes the player; the move
        // itself comes later.
        Assert.True(Fade("FadeSystem").GetBool("FadeIn"));
        Assert.True(PlayerMovement.instance.immobilize);
        Host.Run(0.55f);
        // After about 0.6 s in total the player is still at 5; by 0.65 s it stands at 20, where
        // Portal0 is, and movement stays off for about a second more.
        Assert.Equal(5f, player.transform.position.x);
        Host.Run(0.1f);
        Assert.Equal(20f, player.transform.position.x);
        Assert.False(PlayerMovement.instance.enabled);
        Host.Run(1);
        Assert.True(PlayerMovement.instance.enabled && !PlayerMovement.instance.immobilize);
        // From Portal0 the same key sends the player back to the Portal at 5.
        Host.Press("e");
        Host.Run(0.7f);
        Assert.Equal(5f, player.transform.position.x);
    }

    [Fact]
    public void SignShowsItsTextInRangeAndHidesOnLeaving()
    {
        Solo("Niveau 2", () => { Make.Text("TextPanneau"); Make.Box("Sign", 5, 0, trigger: true).Add<Panneau>(p => p.txt = "Hello"); });
        var text = GameObject.FindGameObjectWithTag("TextPanneau").GetComponent<Text>();
        // Pressing e out of range must not show the sign text.
        Host.Press("e");
        Host.Step();
        Assert.False(text.enabled);
        At(5);
        Host.Press("e");
        Host.Step();
        // In range, the sign text replaces the interaction prompt and shows txt.
        Assert.True(text.enabled && !Interact.enabled);
        Assert.Equal("Hello", text.text);
        // Moving to 10 leaves the trigger, which hides the text again.
        At(10);
        Assert.False(text.enabled);
    }

    [Fact]
    public void CheckpointAnimatesMovesTheSpawnHealsAndSaves()
    {
        Checkpoint cp = null;
        Solo("Niveau 2", () => cp = Make.Box("Checkpoint", 5, 0, trigger: true).Add<Checkpoint>(c =>
        {
            c.gameObject.Add<SpriteRenderer>();
            c.freq = 0.5f;
            c.sprites = new System.Collections.Generic.List<Sprite> { Host.Sprite("a"), Host.Sprite("b"), Host.Sprite("c") };
        }));
        // With freq 0.5 the test expects the second sprite, b, after 0.5 s.
        Host.Run(0.5f);
        Assert.Equal("b", cp.GetComponent<SpriteRenderer>().sprite.name);
        PlayerHealth.instance.currentHealth = 2;
        At(5);
        Host.Press("e");
        // Activating the checkpoint moves PlayerSpawn and the saved x to 5 and heals from 2 to 6
        // at once, but no Health file exists after 0.1 s; all save files only appear within the
        // next second.
        Host.Run(0.1f);
        Assert.Equal(5f, GameObject.FindGameObjectWithTag("PlayerSpawn").transform.position.x);
        Assert.Equal(5f, Position.instance.player_x);
        Assert.Equal(6, PlayerHealth.instance.currentHealth);
        Assert.False(File.Exists(SaveFile("Health")));
        Host.Run(1);
        Assert.All(Files, f => Assert.True(File.Exists(SaveFile(f))));
    }

    [Fact]
    public void NextLevelSavesFadesAndLoadsItsScene()
    {
        Solo("Niveau 1", () => Make.Box("Exit", 5, 0, trigger: true).Add<LoadSpecificScene>(l => l.sceneName = "Niveau 2"));
        Solo("Niveau 2", load: false);
        // The chest flag and death flag are set so the test can check that the exit clears both.
        ChestForSave.instance.open[3] = true;
        PlayerDamage.instance.isDead = true;
        At(5);
        Host.Press("e");
        Host.Step();
        // One frame after e, the saved position already names the target scene with x 5, the
        // fade-out flag is on and the Position file holds the scene name.
        Assert.Equal(("Niveau 2", 5f), (Position.instance.scene, Position.instance.player_x));
        Assert.Equal(5f, GameObject.FindGameObjectWithTag("PlayerSpawn").transform.position.x);
        Assert.False(ChestForSave.instance.open[3] || PlayerDamage.instance.isDead);
        Assert.True(PlayerMovement.instance.immobilize && Fade("FadeOut").GetBool("SoloFadeOut"));
        Assert.Contains("\"scene\":\"Niveau 2\"", File.ReadAllText(SaveFile("Position")));
        // The scene change waits for the fade: Niveau 1 is still active after 1.4 s and Niveau 2
        // is active by 1.6 s.
        Host.Run(1.4f);
        Assert.Equal("Niveau 1", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Niveau 2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DayAndNightClockRollsOverAndDimsTheLight()
    {
        GameObject lamp = null;
        Solo("Niveau 2", () => lamp = Make.Obj("Lamp"));
        var day = GameObject.FindGameObjectWithTag("Volume").GetComponent<DayNightCycle>();
        var volume = day.GetComponent<Volume>();
        day.lights = new[] { lamp };
        lamp.SetActive(false);
        // A tick of 3000 speeds the clock up: from 20:58, 0.1 s is expected to reach 21:03, with
        // the volume weight at 3/120.
        day.tick = 3000;
        (day.hours, day.mins) = (20, 58);
        Host.Run(0.1f);
        Assert.Equal((21, 3), (day.hours, day.mins));
        Assert.Equal("21:03", Make.Shown("TimeDisplay"));
        Assert.Equal(3 / 120f, volume.weight, 5);
        // TimeForSave is expected to hold the same hours, minutes and weight as the clock.
        Assert.Equal((21, 3, 3 / 120f), (TimeForSave.instance.hours, TimeForSave.instance.mins, TimeForSave.instance.Weight));
        Host.Run(0.9f);
        // At night the listed lamp is switched on.
        Assert.True(lamp.activeSelf);
        (day.hours, day.mins, day.days) = (23, 59, 1);
        // Rolling past 23:59 sets hours to 0 and advances the day to 2; minutes are only bounded
        // because the exact number of frames can vary.
        Host.Run(0.05f);
        Assert.Equal((0, 2), (day.hours, day.days));
        Assert.InRange(day.mins, 1, 3);
        Assert.Equal("Day: 2", Make.Shown("DayDisplay"));
        (day.hours, day.mins) = (6, 30);
        // In the morning the weight falls as 0.5 minus minutes over 120; at 6:40, for example,
        // that is 0.5 - 40/120 ≈ 0.167.
        Host.Run(0.2f);
        Assert.Equal(0.5f - day.mins / 120f, volume.weight, 5);
        Assert.True(lamp.activeSelf);
        Host.Run(0.2f);
        // Some time later in the morning the lamp is switched off again.
        Assert.False(lamp.activeSelf);
    }

    [Fact]
    public void InNiveau1TheWeightStaysFixed()
    {
        Solo("Niveau 1");
        var day = GameObject.FindGameObjectWithTag("Volume").GetComponent<DayNightCycle>();
        (day.hours, day.mins) = (21, 30);
        // In Niveau 1 the weight is expected to stay at one fixed value even at 21:30.
        Host.Run(0.5f);
        Assert.Equal(0.4916667f, GameObject.FindGameObjectWithTag("Volume").GetComponent<Volume>().weight, 6);
    }

    [Fact]
    public void SaveWritesLoadsAndErasesEveryFile()
    {
        Solo("Niveau 2");
        Inventory.Inventory.instance.coinsCount = 42;
        PlayerHealth.instance.armor = 3;
        ChestForSave.instance.open[1] = true;
        // SaveToJson writes every file in Files; LoadFromJson then restores coins, armor and chest
        // flags after they were cleared.
        SaveData.instance.SaveToJson();
        Assert.All(Files, f => Assert.True(File.Exists(SaveFile(f))));
        Inventory.Inventory.instance.coinsCount = 0;
        PlayerHealth.instance.armor = 0;
        ChestForSave.instance.open = new bool[10];
        SaveData.instance.LoadFromJson();
        Assert.Equal((42, 3, true), (Inventory.Inventory.instance.coinsCount, PlayerHealth.instance.armor, ChestForSave.instance.open[1]));
        File.Delete(SaveFile("Time"));
        // Loading with one file gone throws FileNotFoundException instead of skipping that file.
        Assert.Throws<FileNotFoundException>(() => SaveData.instance.LoadFromJson());
        // EraseJson removes every file in Files.
        SaveData.instance.EraseJson();
        Assert.All(Files, f => Assert.False(File.Exists(SaveFile(f))));
    }

    [Fact]
    public void StartRestoresASaveIntoItsSceneAndPlacesThePlayer()
    {
        Solo("Niveau 1");
        Solo("Niveau 2", load: false);
        // The save points to Niveau 2 at (7, 1), with 21 hours, mana 33 and health 4.
        Position.instance.scene = "Niveau 2";
        (Position.instance.player_x, Position.instance.player_y) = (7, 1);
        TimeForSave.instance.hours = 21;
        PlayerDamage.instance.mana = 33;
        PlayerHealth.instance.currentHealth = 4;
        SaveData.instance.SaveToJson();
        // Starting Niveau 1 with a save present switches to the saved scene over the next frames
        // and restores the clock, mana and health while movement stays off.
        Host.Load("Niveau 1");
        Host.Run(0.05f);
        Assert.Equal("Niveau 2", SceneManager.GetActiveScene().name);
        Host.Run(0.05f);
        Assert.Equal(21, GameObject.FindGameObjectWithTag("Volume").GetComponent<DayNightCycle>().hours);
        Assert.True(PlayerDamage.instance.mana >= 33);
        Assert.Equal(4, PlayerHealth.instance.currentHealth);
        Assert.False(PlayerMovement.instance.enabled);
        // The player is placed at the saved position after about half a second; the spawn moves
        // there and movement returns after another second.
        Host.Run(0.5f);
        Assert.True(new Vector3(7, 1) == player.transform.position);
        Host.Run(1);
        Assert.True(new Vector3(7, 1) == GameObject.FindGameObjectWithTag("PlayerSpawn").transform.position);
        Assert.True(PlayerMovement.instance.enabled);

        // With the Chest file removed, a fresh Niveau 2 start is expected not to restore: movement
        // is on, mana stays 10 and the player stays at x 0.
        File.Delete(SaveFile("Chest"));
        Host.Load("Niveau 2");
        Host.Run(0.1f);
        Assert.True(PlayerMovement.instance.enabled);
        Assert.Equal(10, PlayerDamage.instance.mana);
        Assert.Equal(0f, player.transform.position.x);
    }
}
