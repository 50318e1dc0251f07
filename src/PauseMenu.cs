/*
 * Toggles pause with Escape, either showing pauseMenuUI and setting Time.timeScale to 0, or hiding
 * it and restoring 1.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuUI;
    public bool gameIsPaused = false;

    void Update()
    {
        // Read from timeScale each frame, so a timeScale changed by other code is reflected too.
        gameIsPaused = Time.timeScale == 0;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        Debug.Log("PauseMenuUI desactivé");
    }

    public void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        Debug.Log("PauseMenuUI activé");
    }
}
