using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public GameObject GameOverUI;

    public static bool isGameOver;
    private bool isShowing;
    /// <summary>
    /// Unity creates MonoBehaviours through scene loading or AddComponent, and neither calls this
    /// constructor.
    /// </summary>
    public GameOver(PlayerHealth instance, GameObject gameOverUI)
    {
        if (gameOverUI == null)
        {
            throw new System.ArgumentNullException("gameOverUI");
        }

        GameOverUI = gameOverUI;
    }

    void Update()
    {
        if(PlayerHealth.instance.currentHealth <= 0){
            // A stored reborn revives the player with 2 health and 4 s of invincibility instead of
            // ending the game, and is then used up.
            if (PlayerHealth.instance.reborn)
            {
                PlayerHealth.instance.currentHealth = 2;
                PlayerHealth.instance.reborn = false;
                PlayerHealth.instance.isDead = false;
                PlayerHealth.instance.isInvincible = true;

                StartCoroutine(PlayerHealth.instance.InvincibilityFlash());
                StartCoroutine(PlayerHealth.instance.HandleInvincibilityDelay(4f));
                return;
            } 
            // Show starts once while health stays at or below zero. It freezes the player, then
            // waits 1.75 s before showing the screen.
            if (!isShowing)
            {
                isShowing = true;
                StartCoroutine(Show());
            }
        }
        else
        {
            // isGameOver is set by Show after its delay and cleared once health is above 0.
            isGameOver = false;
            isShowing = false;
            GameOverUI.SetActive(false);
        }
    }

    IEnumerator Show()
    {
        PlayerMovement.instance.immobilize = true;
        yield return new WaitForSeconds(1.75f);
        GameOverUI.SetActive(true);
        // A timeScale of 0 stops scaled time, so WaitForSeconds and physics steps halt with it.
        Time.timeScale = 0f;
        isGameOver = true;
    }

}
