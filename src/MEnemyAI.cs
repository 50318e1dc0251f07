/*
 * Drives an enemy with the Pathfinding Seeker. A repeating UpdatePath requests a path to the
 * target, OnPathComplete stores it, and FixedUpdate pushes the Rigidbody2D along its waypoints
 * with forces, jumping when the waypoint is steeply above. Each physics step re-picks the nearest
 * Player-tagged target. Nothing moves outside activateDistance.
 */
using Pathfinding;
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;

public class MEnemyAI : MonoBehaviourPunCallbacks
{
    [Header("Pathfinding")]
    public Transform target;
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

    private Path path;
    private int currentWaypoint = 0;
    bool isGrounded = false;
    Seeker seeker;
    Rigidbody2D rb;

    Vector2 targetVect;

    void Awake()
    {
        // Begins with the first Player-tagged object found, so the first path request has a
        // target.
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }
    
    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();

        // UpdatePath repeats every pathUpdateSeconds, read only here, so later changes to that
        // field have no effect.
        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds);
    }

    void FixedUpdate()
    {
        if (TargetInDistance() && followEnable)
        {
            PathFollow();
        }
        // Retargeting happens after moving, so this step still used the previous target. With no
        // Player left, target becomes null and the enemy stops following.
        target = SearchClosestTarget();
    }

    void UpdatePath()
    {
        if (followEnable && TargetInDistance() && seeker.IsDone())
        {
            // IsDone blocks a new request while one is still being computed, and the result
            // arrives later in OnPathComplete.
            seeker.StartPath(rb.position, target.position, OnPathComplete);
        }
    }

    void PathFollow()
    {
        if (path == null)
        {
            return;
        }

        // Past the last waypoint the enemy stops pushing until a newly completed path resets
        // currentWaypoint to 0.
        if (currentWaypoint >= path.vectorPath.Count)
        {
            return;
        }

        // The ray reaches jumpCheckOffset below the collider's bottom, on the Default layer.
        // isGrounded is true when it hits the ground.
        isGrounded = Physics2D.Raycast(transform.position, -Vector3.up, GetComponent<Collider2D>().bounds.extents.y + jumpCheckOffset, LayerMask.GetMask("Default"));

        //Direction calculation

        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;
        // In FixedUpdate, Time.deltaTime is the fixed step, so the default speed of 200 with a
        // 0.02 s step gives a force of 4.
        Vector2 force = direction * speed * Time.deltaTime;

        //jump
        if (jumpEnable && isGrounded)
        {
            // direction is normalized, so with the default of 0.8 a jump needs the waypoint about
            // 53 degrees or more above horizontal.
            if (direction.y > jumpNodeHeightRequirement)
            {
                rb.AddForce(Vector2.up * speed * jumpModifier);
            }
        }

        //move
        rb.AddForce(force);

        //Next Waypoint
        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);
        // With the default of 3, the enemy moves on to the next waypoint once it is within 3 units
        // of the current one.
        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }

        if (directionLookEnable)
        {
            //flip sprite
            if (rb.velocity.x < -0.05f)
            {
                transform.localScale = new Vector3(-1f * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
            else if (rb.velocity.x > 0.05f)
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
        }
    }

    bool TargetInDistance()
    {
        return target != null && Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }

    private void OnPathComplete(Path p)
    {
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }

    private Transform SearchClosestTarget()
    {
        Transform closestEnnemy = null;
        float distance = Mathf.Infinity;
        GameObject[] ennemies = GameObject.FindGameObjectsWithTag("Player");
        Vector2 position = transform.position;

        foreach (GameObject target in ennemies)
        {
            float ennemydistance = Vector2.Distance(target.transform.position, position);
            // Strict less-than keeps the first of several equally distant players.
            if (ennemydistance < distance)
            {
                closestEnnemy = target.transform;
                distance = ennemydistance;
            }
        }
        return closestEnnemy;
    }

}
