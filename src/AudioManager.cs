/*
 * Chooses background music from the playlist array by reading static flags on other game classes.
 * The scene name picks the first clip. After that, the final-gate, boss-proximity and game-over
 * states swap clips, and silence is filled by a random pick. Indexes run up to 6, so the playlist
 * needs at least seven clips.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] playlist;
    public AudioSource audioSource;
    
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            audioSource.clip = playlist[5];
            audioSource.Play();
        }
        else
        {
            audioSource.clip = playlist[0];
            audioSource.Play();
        }
    }

    void Update()
    {
        // Next(0, 2) excludes its upper bound, so nb is 0 or 1, and both switches below cover
        // every value.
        int nb = new System.Random().Next(0, 2);
        // This switches only once the current clip has stopped, and the clip check stops index 6
        // from restarting while it is set.
        if (FinalGate.AsBeenActivate && !audioSource.isPlaying && audioSource.clip != playlist[6])
        {
            audioSource.clip = playlist[6];
            audioSource.Play();
        }
        if (!GameOver.isGameOver && (Boss1.isInZone || IceBoss.isInRange || MageBoss.isInRange || SpyderMob.isInRange))
        {
            // Skipping when either battle clip is already set prevents a new random pick, and a
            // restart, on every frame in range.
            if (audioSource.clip != playlist[2] && audioSource.clip != playlist[3])
            {
                switch (nb)
                {
                    case 0:
                        audioSource.clip = playlist[2];
                        audioSource.Play();
                        break;
                    case 1:
                        audioSource.clip = playlist[3];
                        audioSource.Play();
                        break;
                }
            }
        }
        if (GameOver.isGameOver && audioSource.clip != playlist[4])
        {
            audioSource.clip = playlist[4];
            audioSource.Play();
        }
        // When nothing is playing, clip 0 or 1 is chosen with the same nb used above.
        if (!audioSource.isPlaying)
        {
            switch (nb)
            {
                case 0:
                    audioSource.clip = playlist[0];
                    audioSource.Play();
                    break;
                case 1:
                    audioSource.clip = playlist[1];
                    audioSource.Play();
                    break;
            }
        }
    }
}
