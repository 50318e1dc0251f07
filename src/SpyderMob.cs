/*
 * A small spider that chases the player along an A* Seeker path. It only chases while the player
 * is within activateDistance and inside the rectangle marked by the LeftUpCorner and
 * DownRightCorner objects. It moves by both a direct Translate and a physics force and jumps
 * toward waypoints well above it. It loses hp to the same weapon tags as the boss and is destroyed
 * at 0 or below.
 */
using UnityEngine;
using Pathfinding;

public class SpyderMob : MonoBehaviour
{

    public int hp = 8;
    /// <summary>
    /// Because isInRange is static, every mob writes the same shared flag each step.
    /// </summary>
    public static bool isInRange;

    //Pathfinding
    public static Vector2 pos;
    private int minDistance = 2;
    public bool immobilize;
    [Header("Pathfinding")]
    public Transform target;
    public float activateDistance = 50f;
    public float pathUpdateSeconds = 0.5f;

    //Physics
    [Header("Physics")]
    public float speed = 200f;
    public float nextWaypointDistance = 3f;
    public float jumpNodeHeightRequirement = 0.8f;
    public float jumpModifier = 0.3f;
    public int jumpCheckOffset = 1;

    //Custom Behavior
    [Header("Custom Behavior")]
    public bool followEnable = true;
    public bool jumpEnable = true;
    public bool directionLookEnable = true;

    private Path path;
    private int currentWaypoint = 0;
    private bool reachedEndOfPath;
    private bool isGrounded = false;

    Seeker seeker;
    Rigidbody2D rb;

    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();

        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("FireBall"))
        {
            hp = hp - PlayerDamage.fireballDamage;
        }
        // Same tag-to-slot mapping as the boss: W1 to 0, W2 to 1, W3 to 2, Arrow to 3, W5 to 4.
        if (col.collider.CompareTag("W1"))
        {
            hp = hp - Inventory.Inventory.weapons[0].damage;
        }
        if (col.collider.CompareTag("W2"))
        {
            hp = hp - Inventory.Inventory.weapons[1].damage;
        }
        if (col.collider.CompareTag("W3"))
        {
            hp = hp - Inventory.Inventory.weapons[2].damage;
        }
        if (col.collider.CompareTag("W5"))
        {
            hp = hp - Inventory.Inventory.weapons[4].damage;
        }
        if (col.collider.CompareTag("Arrow"))
        {
            hp = hp - Inventory.Inventory.weapons[3].damage;
        }
        if (col.collider.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeDamage(2);
        }
    }

    void FixedUpdate()
    {

        // Destroy is deferred, so the rest of this step still runs.
        if(hp <= 0)
        {
            Destroy(gameObject);
        }

        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Transform leftCorner = GameObject.FindGameObjectWithTag("LeftUpCorner").transform;
        Transform rightCorner = GameObject.FindGameObjectWithTag("DownRightCorner").transform;

        // LeftUpCorner gives the top and left edges, and DownRightCorner gives the bottom and
        // right. With corners at (0, 10) and (20, 0), a player at (25, 5) is past the right edge
        // and out of range; points on an edge count as inside.
        if (player.position.y < rightCorner.position.y || player.position.y > leftCorner.position.y || player.position.x > rightCorner.position.x || player.position.x < leftCorner.position.x)
        {
            isInRange = false;
        }
        else
        {
            isInRange = true;
        }


        if (TargetInDistance() && followEnable && isInRange)
        {
            PathFollow();
        }

    }

    private void UpdatePath()
    {
        // Path requests keep running on the timer even when the player is outside the rectangle;
        // only following is gated by isInRange.
        if(followEnable && TargetInDistance() && seeker.IsDone())
        {
            seeker.StartPath(rb.position, target.position, OnPathComplete);
        }
    }
    void PathFollow()
    {
        if(path == null)
        {
            return;
        }

        if(currentWaypoint >= path.vectorPath.Count)
        {
            return;
        }

        //AddForce
        isGrounded = Physics2D.Raycast(transform.position, -Vector3.up, GetComponent<Collider2D>().bounds.extents.y + jumpCheckOffset, LayerMask.GetMask("Default"));
        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;
        // With speed 200 and a 0.02 s fixed step, force has length 4.
        Vector2 force = direction * speed * Time.deltaTime;

        //Jump !
        if (jumpEnable && isGrounded)
        {
            if (direction.y > jumpNodeHeightRequirement)
            {
                rb.AddForce(Vector2.up * speed * jumpModifier);
            }
        }

        // With that force, the mob moves directly by 4 / 30, about 0.13 units, and the body gets
        // an extra push of 4 / 4 = 1 each step.
        transform.Translate(force / 30);

        rb.AddForce(force / 4 );

        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }

        if (directionLookEnable)
        {
            Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
            // A direction x below -0.7 means the player lies mostly to the left and leaves the
            // sprite unflipped; anything else flips it.
            if (Mathf.Abs(((player - transform.position).normalized).x - -1) < 0.3f)
            {
                GetComponent<SpriteRenderer>().flipX = false;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = true;
            }
        }

    }

    bool TargetInDistance()
    {
        return Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }

    void OnPathComplete(Path p)
    {
        // An errored path is ignored and the old one kept; a new path restarts from its first
        // waypoint.
        if(!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
    private void Awake()
    {
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

}
