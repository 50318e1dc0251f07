using System;
using UnityEngine;

public class MGameOver : MonoBehaviour
{
    public GameObject GameOverUI;

    public MGameOver(MPlayerHealth instance, GameObject gameOverUI)
    {
        if (gameOverUI == null) {
			throw new ArgumentNullException("gameOverUI");
		}

		GameOverUI = gameOverUI;
    }

    void Update()
    {
        // Checked every frame, so the revival branch runs once: it restores health to 2 and clears
        // reborn, and the next zero health shows the game-over screen instead.
        if (MPlayerHealth.instance.currentHealth <= 0)
        {
            // Vérifiez si le joueur doit être ressuscité
            if (MPlayerHealth.instance.reborn)
            {
                MPlayerHealth.instance.currentHealth = 2; // Réinitialise la santé du joueur
                MPlayerHealth.instance.reborn = false; // Désactive la réapparition
                MPlayerHealth.instance.isInvincible = true; // Rend le joueur invincible
                StartCoroutine(MPlayerHealth.instance.InvincibilityFlash()); // Active l'effet visuel d'invincibilité
                StartCoroutine(MPlayerHealth.instance.HandleInvincibilityDelay(4f)); // Délai d'invincibilité
            }
            else
            {
                // Affiche l'écran de Game Over
                GameOverUI.SetActive(true);
                // Freezing the time scale also stops every WaitForSeconds coroutine, including
                // wave timers and invincibility delays.
                Time.timeScale = 0f; // Met en pause le jeu
            }
        }
        else
        {
            GameOverUI.SetActive(false);
        }
    }
}
