/*
 * Runs the first boss. While the player is inside the arena rectangle, the boss either follows the
 * player along A* paths or is held in place, and it starts a timed attack cycle that sets the
 * shared static flags the ball and laser scripts read. Trigger callbacks deal contact damage.
 * FixedUpdate handles the zone check, the attack start and path following each physics step, while
 * UpdatePath requests paths on a timer. Static fields are shared by every instance and read by the
 * other boss scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pathfinding;

public class Boss1 : MonoBehaviour
{
    public bool immobilize;
    public bool isInRange;
    public bool danger;
    public int damage;
    public float damageFreq;
    public int minDistance;
    public float attackRate;
    public bool isAttacking;
    /// <summary>
    /// upLeftCorner gives the arena's minimum x and maximum y, and downRightCorner gives its
    /// maximum x and minimum y.
    /// </summary>
    public static Transform downRightCorner;
    public static Transform upLeftCorner;
    /// <summary>
    /// This is the last recorded boss position, and the boss is snapped back to it whenever it is
    /// immobilized.
    /// </summary>
    public static Vector2 pos;
    public static bool isInZone;
    public static bool isBallLaunching;
    public static bool isLaserLaunching;

    [Header("Pathfinding")]
    public static Transform target;
    public float activateDistance = 50f;
    public float pathUpdateSeconds = 0.5f;

    [Header("Physics")]
    public float speed = 200f;
    public float nextWaypointDistance = 3f;
    public float jumpNodeHeightRequirement = 0.8f;
    public float jumpModifier = 0.3f;
    public int jumpCheckOffset = 1;

    [Header("Custom Behavior")]
    public bool followEnable = true;
    public bool jumpEnable = true;
    public bool directionLookEnable = true;

    private static Path path;
    private int currentWaypoint;
    private bool isGrounded;
    private static Seeker seeker;
    private static Rigidbody2D rb;

    private void OnTriggerStay2D(Collider2D col) 
    {
        
            // The compound OR can only set the flag; the enter and exit callbacks clear it.
            isInRange |= col.CompareTag("Player");
            // The danger flag keeps one pending Damage coroutine at a time, so staying inside the
            // trigger does not start a new one every step.
            if (col.CompareTag("Player") && !danger) 
            {
                StartCoroutine(Damage());
                danger = true;
            }
        
    }

    private void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.transform.CompareTag("Player")) 
        {
            isInRange = false;
            danger = false;
            PlayerHealth.instance.TakeDamage(damage);
        }    
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            isInRange = false;
    }

    /// <summary>
    /// After damageFreq seconds this hits again only if the player is still inside and danger is
    /// still set, then clears danger so the next stay callback can schedule another hit.
    /// </summary>
    IEnumerator Damage() 
    {
        yield return new WaitForSeconds(damageFreq);
        if (isInRange && danger) 
        {
            PlayerHealth.instance.TakeDamage(damage);
        }
        danger = false;
    }

    void Awake() {
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        upLeftCorner = GameObject.FindGameObjectWithTag("LeftUpCorner").transform;
        downRightCorner = GameObject.FindGameObjectWithTag("DownRightCorner").transform;
        pos = GameObject.FindGameObjectWithTag("Boss1").transform.position;
    }

    void Start() {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        
        // Because the method is called by name every pathUpdateSeconds, renaming UpdatePath
        // silently stops path updates.
        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds);
    }

    void FixedUpdate() {
        Transform posPlayer = GameObject.FindGameObjectWithTag("Player").transform;
        if (posPlayer.position.y < downRightCorner.position.y || posPlayer.position.y > upLeftCorner.position.y || posPlayer.position.x > downRightCorner.position.x
         || posPlayer.position.x < upLeftCorner.position.x) {
            this.transform.position = pos;
            immobilize = true;
            isInZone = false;
        } else {
            isInZone = true;
            // isAttacking stays set until Attack finishes, which allows only one cycle at a time.
            if (!isAttacking) {
                isAttacking = true;
                isLaserLaunching = true;
                StartCoroutine(Attack());
            }
            // While the boss is free, pos tracks it, so a later immobilize pins the boss where it
            // stopped.
            if (!immobilize) {
                pos = GameObject.FindGameObjectWithTag("Boss1").transform.position;
            } else {
                transform.position = pos;
            }
        
            // For example, with minDistance 5 and the player 3 units away, immobilize is set and
            // the boss is held at pos from the next step.
            if (Vector2.Distance(posPlayer.position, transform.position) < minDistance)
                immobilize = true;
            else
                immobilize = false;
        }

        if (TargetInDistance() && followEnable) {
            PathFollow();
        }

        target = SearchClosestTarget();
    }

    /// <summary>
    /// With attackRate 2, the ball flag is cleared, set again at 0.3 s, the laser flag is set at
    /// 2.3 s and 4.3 s, and isAttacking is cleared at 4.8 s.
    /// </summary>
    IEnumerator Attack() {
        isBallLaunching = false;
        yield return new WaitForSeconds(0.3f);
        isBallLaunching = true;
        yield return new WaitForSeconds(attackRate);
        isLaserLaunching = true;
        yield return new WaitForSeconds(attackRate);
        isLaserLaunching = true;
        yield return new WaitForSeconds(0.5f);
        isAttacking = false;
    }
    void UpdatePath() {
        // IsDone prevents a new request while the previous search is still running.
        if(followEnable && TargetInDistance() && seeker.IsDone())
            seeker.StartPath(rb.position, target.position, OnPathComplete);
    }

    void PathFollow() {
        if (path == null)
            return;

        if (currentWaypoint >= path.vectorPath.Count)
            return;

        isGrounded = !Physics2D.Raycast(transform.position, -Vector3.up, GetComponent<Collider2D>().bounds.extents.y, jumpCheckOffset);

        //Direction Calculation
        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so speed 200 with a 0.02 s step
        // moves the boss 4 units along its local axes.
        Vector2 force = direction * speed * Time.deltaTime;


       if (immobilize) 
       {
            force = Vector2.zero;
            direction = Vector2.zero;
       } 
       else
        transform.Translate(force);
        

        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);
        // Forcing distance to 0 advances the waypoint index on every step while the boss is held.
        if (immobilize) 
        {
            rb.velocity = Vector2.zero;
            distance = 0;
        }
        if(distance < nextWaypointDistance)
            currentWaypoint++;
    }

    bool TargetInDistance() {
        return Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }

    void OnPathComplete(Path p) {
        if (!p.error) {
            path = p;
            currentWaypoint = 0;
        }
    }

    /// <summary>
    /// Returns the nearest Player-tagged object, keeping the first one on ties, or null if there is
    /// none.
    /// </summary>
    Transform SearchClosestTarget() {
        Transform result = null;
        float shortestDistance = Mathf.Infinity;
        Vector2 currentPosition = this.transform.position;
        GameObject[] otherObject = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject oObj in otherObject) {
            float distance = Vector2.Distance(oObj.transform.position, currentPosition);
            if (distance < shortestDistance) {
                result = oObj.transform;
                shortestDistance = distance;
            }
        }

        return result;
    }

}
