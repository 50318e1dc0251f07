/*
 * Checks the menu scripts: scene switching and the time scale, panel swapping, quitting, button
 * hover colours, the pause menu and objects kept across a scene load. Each test builds its objects
 * through the test host and drives them by direct calls, key presses or pointer events, then
 * checks the active scene, object states or the log.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static string Active => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuSwitchesScenesAndLevelsResetTheTimeScale()
    {
        foreach (var s in new[] { "MainMenu", "Niveau 1", "Login Manager", "Niveau test" })
            Host.AddScene(s, () => Make.Obj("Menu").Add<SceneSwitcher>());
        Host.Load("MainMenu");
        // PlayGame sets a time scale of 0 back to 1 right away, while the scene change only shows
        // after the next step.
        Time.timeScale = 0;
        GameObject.Find("Menu").GetComponent<SceneSwitcher>().PlayGame();
        Assert.Equal(1f, Time.timeScale);
        Host.Step();
        Assert.Equal("Niveau 1", Active);

        Time.timeScale = 0;
        // MainMenu leaves the time scale at 0, while loading Niveau test sets it back to 1.
        GameObject.Find("Menu").GetComponent<SceneSwitcher>().MainMenu();
        Host.Step();
        Assert.Equal("MainMenu", Active);
        Assert.Equal(0f, Time.timeScale);
        GameObject.Find("Menu").GetComponent<SceneSwitcher>().Multiplayer();
        Host.Step();
        Assert.Equal("Login Manager", Active);
        Host.Load("Niveau test");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MenuPanelsSwap()
    {
        ChangeMenu menu = null;
        Host.Build(() => menu = Make.Obj("Menu").Add<ChangeMenu>(m => { m.newUI = Make.Obj("New"); m.oldUI = Make.Obj("Old"); }));
        menu.Enter();
        Assert.True(menu.newUI.activeSelf && !menu.oldUI.activeSelf);
        menu.EnterReverse();
        Assert.True(!menu.newUI.activeSelf && menu.oldUI.activeSelf);
    }

    [Fact]
    public void QuitSendsOnApplicationQuitToEveryScript()
    {
        GameObject quit = null;
        Host.Build(() => { Make.Obj("GM").Add<GameManager>(g => { g.enemyType = new(); g.enemyTypeIndex = new(); }); quit = Make.Obj("Quit"); quit.Add<QuitGame>(); });
        PhotonNetwork.ConnectUsingSettings();
        Host.Step();
        PhotonNetwork.CreateRoom("room");
        Host.Step();
        Assert.Equal("room", Host.Room);
        // Clicking Quit sets the host's quit flag; the room is left at once and App is exiting is
        // logged, since OnApplicationQuit reaches the GameManager as well.
        Host.Click(quit);
        Assert.True(Host.HasQuit);
        Assert.Null(Host.Room);
        Assert.Contains("App is exiting", Host.Log);
    }

    [Fact]
    public void HoveringAButtonTurnsItsTextWhiteThenGrey()
    {
        GameObject button = null;
        Host.Build(() => { button = Make.Obj("Button"); button.Add<OverButtonChangeColorText>(o => o.text = button.Add<Text>()); });
        Host.PointerEnter(button);
        Assert.Equal(Color.white, button.GetComponent<Text>().color);
        Host.PointerExit(button);
        Assert.Equal(Color.grey, button.GetComponent<Text>().color);
    }

    [Fact]
    public void EscapePausesTimedCoroutinesAndResumes()
    {
        GameObject ui = null, player = null;
        Host.Build(() => { player = Make.Player(); ui = Make.Obj("PauseUI"); Make.Obj("Pause").Add<PauseMenu>(p => p.pauseMenuUI = ui); });
        // Escape shows the pause UI and sets the time scale to 0, which stops mana regeneration
        // during the 3 s run.
        Host.Press("escape");
        Host.Step();
        Assert.True(ui.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        int mana = PlayerDamage.instance.mana;
        Host.Run(3);
        Assert.Equal(mana, PlayerDamage.instance.mana);
        // A second escape hides the UI and restores time, and mana rises again within about 2 s.
        Host.Press("escape");
        Host.Run(2.1f);
        Assert.False(ui.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(PlayerDamage.instance.mana > mana);
    }

    [Fact]
    public void ListedObjectsLiveThroughASceneLoad()
    {
        Host.AddScene("A", () =>
        {
            var kept = Make.Obj("Kept");
            kept.Child(Make.Obj("KeptChild"));
            Make.Obj("Lost");
            // Only objects listed in DontDestroyOnScene survive the load of B, together with their
            // children; the keeper itself and unlisted objects are destroyed.
            Make.Obj("Keeper").Add<DontDestroyOnScene>(d => d.objects = new[] { kept });
        });
        Host.AddScene("B", null);
        Host.Load("A");
        SceneManager.LoadScene("B");
        Host.Step();
        Assert.NotNull(GameObject.Find("Kept"));
        Assert.NotNull(GameObject.Find("KeptChild"));
        Assert.Null(GameObject.Find("Lost"));
        Assert.Null(GameObject.Find("Keeper"));
    }
}
