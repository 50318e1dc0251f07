/*
 * Applies DPS through MPlayerHealth.TakeDamage once, when a Player-tagged object first collides
 * with this enemy.
 */
using UnityEngine;

public class MEnemyAttack : MonoBehaviour
{
    public int DPS = 1;
    public Transform target;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            col.transform.GetComponent<MPlayerHealth>().TakeDamage(DPS);
        }
    }
}
