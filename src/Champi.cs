/*
 * A mushroom trap animates when stepped on and hurts the player. A Player or Enemy inside the
 * trigger starts one PlayChampi run, which shows frame 1 and then alternates frames 2 and 3 for
 * duration cycles, 0.3 s per frame. While the player stays inside, Damage hits once after
 * damageFreq seconds, and the shared danger flag gates those hits. When the player exits, they
 * take damage once more and danger is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Champi : MonoBehaviour
{
    /// <summary>
    /// The list needs at least four renderers: index 0 is the rest frame, 1 the opening frame, and
    /// 2 and 3 the looping pair.
    /// </summary>
    public List<SpriteRenderer> champis = new List<SpriteRenderer>();

    public int duration;
    public int damage;
    public float damageFreq;

    private bool danger;
    private bool animated;
    private bool isInRange;
    private void OnTriggerStay2D(Collider2D col)
    {
        // Any staying collider sets this flag, not only the player, but only the player leaving
        // clears it.
        isInRange = true;

        if (col.CompareTag("Player") || col.CompareTag("Enemy"))
        {
            if (!animated)
            {
                StartCoroutine(PlayChampi());
            }
        }

        if (col.CompareTag("Player") && !danger)
        {
            StartCoroutine(Damage());
            // danger stays true until Damage or PlayChampi clears it, so only one Damage coroutine
            // is started at a time from here.
            danger = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.CompareTag("Player"))
        {
            isInRange = false;
            danger = false;
            PlayerHealth.instance.TakeTrueDamage(damage);
        }
    }

    IEnumerator PlayChampi()
    {
        animated = true;
        champis[0].enabled = false;
        champis[1].enabled = true;
        yield return new WaitForSeconds(0.3f);
        champis[1].enabled = false;
        champis[2].enabled = true;
        // With duration 3, the loop takes 3 × 0.6 = 1.8 s, on top of the 0.3 s opening frame.
        for (int i = 0; i < duration; i++)
        {
            yield return new WaitForSeconds(0.3f);
            champis[2].enabled = false;
            champis[3].enabled = true;
            yield return new WaitForSeconds(0.3f);
            champis[3].enabled = false;
            champis[2].enabled = true;
        }
        champis[2].enabled = false;
        champis[0].enabled = true;

        // Ending the animation also clears danger. A Damage coroutine that wakes after this skips
        // its hit unless OnTriggerStay2D has set danger again.
        danger = false;
        animated = false;
    }

    IEnumerator Damage()
    {
        yield return new WaitForSeconds(damageFreq);
        if (isInRange && danger)
        {
            PlayerHealth.instance.TakeTrueDamage(damage);
        }

        danger = false;
        
    }
}
