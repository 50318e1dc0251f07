/*
 * Moves a fireball cloned by PlayerDamage. Start places it on the player and picks the facing
 * direction, Update moves it horizontally, and it is destroyed when it hits a listed tag or after
 * duration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fireball : MonoBehaviour
{
    public int speed = 13;
    public float duration = 4f;
    public bool isLaunched;
    private static SpriteRenderer ball1;
    private static SpriteRenderer ball2;
    private Vector3 dir;

    void Awake()
    {
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.transform.CompareTag("Wall")
            || col.transform.CompareTag("BallPic1")
            || col.transform.CompareTag("Wall2")
            || col.transform.CompareTag("Enemy")
            || col.transform.CompareTag("IceBoss")
            || col.transform.CompareTag("IceWall")
            || col.transform.CompareTag("IceBlock")
            || col.transform.CompareTag("IcePic")
            || col.transform.CompareTag("Spiders")
            || col.transform.CompareTag("SpiderBoss")
            || col.transform.CompareTag("MageBoss"))
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        transform.position = GameObject.FindGameObjectWithTag("Player").transform.position;

        // isFlipped is 1 or -1, so dir points right or left, and the sprite is mirrored when it
        // points left.
        dir = PlayerMovement.instance.isFlipped * Vector3.right;
        if(PlayerMovement.instance.isFlipped == -1)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A Finish coroutine starts every frame; the first one, begun on the first frame, destroys
        // the object after duration.
        StartCoroutine(Finish());
        // At a speed of 13 units per second, a 4 second duration covers about 52 units.
        transform.Translate(dir * speed * Time.deltaTime, Space.World);
    }

    IEnumerator Finish()
    {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
}
