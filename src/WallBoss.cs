/*
 * Keeps the wall and its collider hidden until the player passes the WallDetection trigger or
 * PlayerDamage.instance.isDead is set. After that first time, the wall shows whenever neither
 * holds and hides while either does.
 */
using UnityEngine;

public class WallBoss : MonoBehaviour
{
    private bool start;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerDamage.instance.isDead || WallDetection.pass)
        {
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            start = true;
        }
        else
        {
            // start stays false until the first hide, so nothing changes before then.
            if (!start)
            {
                return;
            }
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
}
