/*
 * A spike trap hurts the player on entering the trigger and again every damageFreq seconds while
 * they stay. The danger flag keeps at most one delayed hit pending at a time.
 */
using System.Collections;
using UnityEngine;

public class Pic : MonoBehaviour
{
    private bool danger;

    public int damage;
    public float damageFreq;
    private bool isInRange;
    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.transform.CompareTag("Player") && !danger)
        {
            StartCoroutine(Damage());
            // The first stay frame schedules the next hit. With damageFreq 1, the player is hit at
            // 0 s, then at about 1 s, about 2 s, and so on.
            danger = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.CompareTag("Player"))
        {
            isInRange = true;
            PlayerHealth.instance.TakeDamage(damage);
        }
            
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.CompareTag("Player"))
            isInRange = false;
    }


    IEnumerator Damage()
    {
        yield return new WaitForSeconds(damageFreq);
        if (isInRange)
        {
            PlayerHealth.instance.TakeDamage(damage);
        }

        // This flag is cleared even when the player has left, so a later entry can schedule a new
        // hit.
        danger = false;
        
    }
}
