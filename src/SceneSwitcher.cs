/*
 * Loads the main menu, multiplayer login or first level scene from UI buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour
{
    private Scene scene;

    public void Awake()
    {
        scene = SceneManager.GetActiveScene();
        // Time.timeScale survives scene loads, so the level scenes reset it to 1 after a pause.
        if (scene.name == "Niveau test" || scene.name == "Niveau 1")
        {
            Time.timeScale = 1f;
        }
    }

    public void PlayGame()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("Niveau 1");
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void Multiplayer()
    {
        SceneManager.LoadScene("Login Manager");
    }
}
