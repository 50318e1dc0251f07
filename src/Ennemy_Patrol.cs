/*
 * Moves an enemy back and forth through its waypoints, flipping a shared sprite at each turn and
 * damaging the player on contact. Update steers toward target and moves on to the next waypoint
 * index once within 0.3 units of it.
 */
using UnityEngine;
using System.Collections;

public class Ennemy_Patrol : MonoBehaviour
{
    public float speed;
    public Transform[] waypoints;
    private Transform target;
    public int collDamage;
    private int destPoint = 0;
    /// <summary>
    /// Static, so every patrol instance shares the one SpriteRenderer tagged BallPic1.
    /// </summary>
    private static SpriteRenderer graphics;
    public float animation;
    public int angle1;
    

    void Awake()
    {
        graphics = GameObject.FindGameObjectWithTag("BallPic1").GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        target = waypoints[0];
    }

    void Update()
    {
        Vector3 dir = target.position - transform.position;
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);
        // A new coroutine starts each frame, so once the first animation delay has passed the
        // object rotates by angle1 about once per frame.
        StartCoroutine(Rotation());

        if(Vector3.Distance(transform.position, target.position) < 0.3f)
        {
            destPoint = (destPoint + 1) % waypoints.Length;
            target = waypoints[destPoint];
            
            graphics.flipX = !graphics.flipX;
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            col.transform.GetComponent<PlayerHealth>().TakeDamage(collDamage);
        }
    }

    IEnumerator Rotation()
    {
        yield return new WaitForSeconds(animation);
        transform.Rotate(new Vector3(0, 0, angle1));
    }
}
