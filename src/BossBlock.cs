/*
 * Each frame this barrier is shown and solid only while Boss1Weakspot.isDead is false, and hidden
 * otherwise.
 */
using UnityEngine;

public class BossBlock : MonoBehaviour
{
    void Update()
    {
        if (Boss1Weakspot.isDead)
        {
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
}
