/*
 * Drops an ice block from a random whole-number x at height y. It hurts the player and vanishes on
 * touching them, and vanishes on hitting a Wall or IceWall.
 */
using System;
using UnityEngine;

public class IceBlock : MonoBehaviour
{
    public float y;
    public float maxX;
    public float minX;
    public int damage;
    public int speed;
    public float grav;

    void Start()
    {
        System.Random r = new System.Random();
        // Next excludes the upper bound and the casts truncate, so minX -4.7 and maxX 5.9 yield -4
        // through 4.
        float x = r.Next((int)minX, (int)maxX);
        transform.position = new Vector3(x, y, 0);
        GetComponent<Rigidbody2D>().gravityScale = grav;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeDamage(damage);
            Destroy(this.gameObject);
        }
        if (col.collider.CompareTag("Wall"))
        {
            Destroy(this.gameObject);

        }
        if (col.collider.CompareTag("IceWall"))
        {
            Destroy(this.gameObject);
        }
    }
}
