/*
 * Launches a projectile from 1.2 units left of the object tagged MageBoss in a random direction.
 * It bounces until it has collided bounceLimit times or is hit by a player weapon tag. Collisions
 * only count, and Update does the removal on the next frame.
 */
using Inventory;
using UnityEngine;

public class AttackBounce : MonoBehaviour
{
    private Vector2 pos;
    private static Rigidbody2D rb;
    public int speed;
    public int bounceLimit;
    public int bounce;
    // Start is called before the first frame update
    void Start()
    {
        pos = GameObject.FindGameObjectWithTag("MageBoss").transform.position;
        pos.x -= 1.2f;
        transform.position = pos;
        rb = GetComponent<Rigidbody2D>();
        rb.AddForce(Random.insideUnitCircle.normalized * speed, ForceMode2D.Impulse);
    }
    private void Update()
    {
        if(bounce >= bounceLimit)
        {
            Destroy(this.gameObject);
        }
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("FireBall") || col.collider.CompareTag("Arrow") || col.collider.CompareTag("W1") || col.collider.CompareTag("W2") || col.collider.CompareTag("W3") || col.collider.CompareTag("W5"))
        {
            Destroy(this.gameObject);
        }

        if (col.collider.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeDamage(2);
        }
        // Every contact counts, player hits included: with bounceLimit 3, the third collision of
        // any kind ends it.
        bounce++;
    }
}
