/*
 * Moves a projectile from 1.2 units right of the object tagged MageBoss toward the spot where the
 * player stood when it spawned, then turns it into a timed area effect. Update steers it until it
 * arrives or a collision sets isColliding. It then hands off to the Expand coroutine and disables
 * itself. A FireBall hit removes it at any point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackZone : MonoBehaviour
{
    public int bulletSpeed;
    public float duration;
    public float animation;

    public bool isColliding;

    private Vector3 pos;

    // Start is called before the first frame update
    void Start()
    {
        // The target is captured once, so the projectile flies to the player's old position rather
        // than tracking them.
        pos = GameObject.FindGameObjectWithTag("Player").transform.position;

        Vector3 _pos = GameObject.FindGameObjectWithTag("MageBoss").transform.position;
        _pos.x += 1.2f;
         transform.position = _pos;
        GetComponent<CapsuleCollider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;

    }

    // Update is called once per frame
    void Update()
    {
        if (!isColliding)
        {
            if (Vector3.Distance(transform.position, pos) < 0.3f)
            {
                isColliding = true;
            }

            Vector3 direction = pos - transform.position;
            transform.Translate(direction.normalized * bulletSpeed * Time.deltaTime, Space.World);
        }
        else
        {
            GetComponentInChildren<CircleCollider2D>().enabled = true;
            GetComponent<SpriteRenderer>().enabled = false;
            // Expand starts once: disabling this script stops Update, and the coroutine runs on.
            StartCoroutine(Expand());
            enabled = false;
        }

    }
    IEnumerator Expand()
    {
        // Swaps child sprites in two steps of animation seconds, then keeps the last one for
        // duration seconds: with animation 0.5 and duration 2, the object lasts 3 seconds after it
        // stops.
        yield return new WaitForSeconds(animation);
        GetComponent<CapsuleCollider2D>().enabled = false;
        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(animation);
        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(duration);
        Destroy(this.gameObject);

    }
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("Player"))
        {
            isColliding = true;
        }
        if (col.collider.CompareTag("FireBall"))
        {
            Destroy(this.gameObject);
        }
        if (col.collider.CompareTag("Wall"))
        {
            isColliding = true;
        }
    }
}
