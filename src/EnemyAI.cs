/*
 * Steers a Rigidbody2D enemy along Seeker paths toward the object tagged Player. Awake finds the
 * target before Start schedules UpdatePath every pathUpdateSeconds. OnPathComplete keeps each
 * error-free path and rewinds currentWaypoint. FixedUpdate pushes the body toward that waypoint,
 * jumps when it lies steeply above, advances when close and turns the sprite to face its motion.
 * Path requests and following both stop while the target is activateDistance or farther away.
 */
using UnityEngine;
using Pathfinding;
public class EnemyAI : MonoBehaviour
{
    //What to chase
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

    //bool variables
    bool reachedEndOfPath = false;
    bool isGrounded = false;

    Seeker seeker;
    Rigidbody2D rb;

    void Start() {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();

        // There is no initial delay, and the interval is read only here, so changing
        // pathUpdateSeconds later has no effect.
        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds);
    }

    void FixedUpdate() {
        if (TargetInDistance() && followEnable) {
            PathFollow();
        }
    }

    void UpdatePath() {
        // IsDone keeps a new search from starting while the previous one is still running.
        if(followEnable && TargetInDistance() && seeker.IsDone())
        seeker.StartPath(rb.position, target.position, OnPathComplete);
    }

    void PathFollow() {
        if(path == null) {
            return;
        }

        // Following also stops once every waypoint is passed, until the next path arrives and
        // resets the index.
        if(currentWaypoint >= path.vectorPath.Count) {
            return;
        }

        //See if is grounded
        isGrounded = Physics2D.Raycast(transform.position, -Vector3.up, GetComponent<Collider2D>().bounds.extents.y + jumpCheckOffset, LayerMask.GetMask("Default"));

        //Direction Calc
        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;
        Vector2 force = direction * speed * Time.deltaTime;

        //Jump
        if (jumpEnable && isGrounded) {
            // The direction is normalized, so y above 0.8 means the waypoint is steeply above: an
            // offset of (1, 2) normalizes to about (0.45, 0.89), which triggers a jump.
            if (direction.y > jumpNodeHeightRequirement) {
                rb.AddForce(Vector2.up * speed * jumpModifier);
            }
        }

        //Movement
        rb.AddForce(force);

        //Next Waypoint
        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if(distance < nextWaypointDistance) {
            currentWaypoint++;
        }

         //Direction graphics handling
        if(directionLookEnable) {
            // The ±0.05 dead zone leaves the scale alone when the body is nearly still, and only
            // the sign of x changes.
            if(rb.velocity.x < -0.05f) {
                transform.localScale = new Vector3(-1f * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
            else if (rb.velocity.x > 0.05f) {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
        }
    }

     bool TargetInDistance () {
        return Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }


    void OnPathComplete(Path p) {
        if(!p.error) {
            path = p;
            currentWaypoint = 0;
        }
    }

    void Awake() {
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }
}
