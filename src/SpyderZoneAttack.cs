/*
 * A projectile launched by the boss. It aims at where the player stood when it started and flies
 * there at bulletSpeed. On arrival, or on hitting the player or a wall, it swaps to its child's
 * circle collider and sprite for duration seconds and is then destroyed. A fireball hit destroys
 * it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpyderZoneAttack : MonoBehaviour
{
    //bullet
    public int bulletSpeed;
    public float duration;
    public bool isColliding;

    private Vector3 pos;

    void Start()
    {
        pos = GameObject.FindGameObjectWithTag("Player").transform.position;
        Vector3 bosspos = GameObject.FindGameObjectWithTag("SpiderBoss").transform.position;
        // The shot starts 1.5 units beside the SpiderBoss-tagged object, on the player's side. If
        // the two x values are equal, Math.Sign gives 0 and it starts on the boss.
        bosspos.x = bosspos.x + System.Math.Sign((pos-bosspos).x) * 1.5f;
        transform.position = bosspos;
        GetComponent<CapsuleCollider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;
    }


    // Update is called once per frame
    void Update()
    {
       if(isColliding == false)
        {
            // The target is fixed at Start, so the shot does not follow the player; within 0.3
            // units it counts as arrived.
            if (Vector3.Distance(transform.position, pos) < 0.3f)
            {
                isColliding = true;
            }
            Vector3 dir = pos - transform.position;
            transform.Translate(dir.normalized * bulletSpeed * Time.deltaTime, Space.World);
        }
       else
        {
            // This branch runs every frame once isColliding is set and starts another Expand each
            // time; the first one to finish destroys the object duration seconds after arrival.
            GetComponent<CapsuleCollider2D>().enabled = false;
            GetComponentInChildren<CircleCollider2D>().enabled = true;
            GetComponent<SpriteRenderer>().enabled = false;
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
            StartCoroutine(Expand());
        }
           
    }
    IEnumerator Expand()
    {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }

    void OnCollisionEnter2D(Collision2D col)
    {

        if (col.collider.CompareTag("Player"))
        {
            isColliding = true;
        }

        if (col.collider.CompareTag("FireBall")){
            Destroy(gameObject);
        }

        if (col.collider.CompareTag("Wall"))
        {
            isColliding = true;
        }
    }
}
