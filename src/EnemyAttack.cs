using UnityEngine;

/// <summary>
/// Damages a Player-tagged object on contact.
/// </summary>
public class EnemyAttack : MonoBehaviour
{
    public Transform target;
    public int DPS = 1;

    private void OnCollisionEnter2D(Collision2D col) {
        //Dégâts au joueur s'il rentre en contact avec l'attaque
        if(col.collider.CompareTag("Player")) {
            // Applied once per collision start, not per second while touching.
            col.transform.GetComponent<PlayerHealth>().TakeDamage(DPS);
        }
    }
}
