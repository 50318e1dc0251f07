/*
 * Keeps a breakable ice wall whose collider and sprite follow isActivated every frame. When hits
 * drive hp to zero or below, the wall disappears. A single Wall coroutine, guarded by isWalling,
 * brings it back after wallRegen seconds.
 */
using Inventory;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceWall : MonoBehaviour
{
    public int hp;
    public bool isActivated;
    private bool isWalling;
     public float wallRegen;

    // Update is called once per frame
    void Update()
    {
        if(hp <= 0)
        {
            isActivated = false;
            if (!isWalling)
            {
                isWalling = true;
                StartCoroutine(Wall());
            }
        }
        // If isActivated starts false, the wall stays hidden and cannot be hit, because its
        // collider is off.
        if (!isActivated)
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

    IEnumerator Wall()
    {
        yield return new WaitForSeconds(wallRegen);
        // Regenerates to 8 hp whatever hp started at: with W1 dealing 3, three hits bring it to -1
        // and hide it again.
        hp = 8;
        isWalling = false;
        isActivated = true;
    }

    void OnCollisionEnter2D(Collision2D col)
    {

        if (col.collider.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeDamage(2);
        }
        if (col.collider.CompareTag("W1"))
        {
            hp -= Inventory.Inventory.weapons[0].damage;
        }
        if (col.collider.CompareTag("W2"))
        {
            hp -= Inventory.Inventory.weapons[1].damage;
        }
        if (col.collider.CompareTag("W3"))
        {
            hp -= Inventory.Inventory.weapons[2].damage;
        }
        if (col.collider.CompareTag("Arrow"))
        {
            hp -= Inventory.Inventory.weapons[3].damage;
        }
        if (col.collider.CompareTag("W5"))
        {
            hp -= Inventory.Inventory.weapons[4].damage;
        }
        if (col.collider.CompareTag("FireBall"))
        {
            hp -= 2;
        }
    }
}
