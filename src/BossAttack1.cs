/*
 * Controls the boss's ball attack. While Boss1.isBallLaunching is set, the ball aims at the
 * player, alternates two sprites and chases the player along A* paths. Otherwise it waits hidden
 * at the boss with its collider off. FixedUpdate copies the launch flag each physics step, and a
 * collision with the player or a player weapon ends the shot by clearing that flag. Once
 * Boss1Weakspot.isDead is set, the ball object and this component are removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pathfinding;

public class BossAttack1 : MonoBehaviour
{
    public float animationTime;
    public bool isLaunched;
    private bool isAnimating;
    private bool isregulating;
    /// <summary>
    /// These references are static, so the Awake of a second instance would replace them for all
    /// instances.
    /// </summary>
    private static Transform ball1;
    private static Transform ball2;
    private static SpriteRenderer spriteBall1;
    private static SpriteRenderer spriteBall2;
    private static Collider2D colli;

    public float immoRate;
    public float immoDuration;
    public int damage;

    public static Transform downRightCorner;
    public static Transform upLeftCorner;
    public static Vector2 pos;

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


    void Awake() 
    {
        GameObject go1 = GameObject.FindGameObjectWithTag("BossBall1");
        GameObject go2 = GameObject.FindGameObjectWithTag("BossBall2");
       
        ball1 = go1.transform;
        ball2 = go2.transform;
        spriteBall1 = go1.GetComponent<SpriteRenderer>();
        spriteBall2 = go2.GetComponent<SpriteRenderer>();
        colli = GetComponent<Collider2D>();
        // The collider and both sprites start off, so the ball can neither hit nor be seen before
        // its first launch.
        colli.enabled = false;
        spriteBall1.enabled = false;
        spriteBall2.enabled = false;

        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        upLeftCorner = GameObject.FindGameObjectWithTag("LeftUpCorner").transform;
        downRightCorner = GameObject.FindGameObjectWithTag("DownRightCorner").transform;
        pos = GameObject.FindGameObjectWithTag("BossBall1").transform.position;
    }

    void OnCollisionEnter2D(Collision2D col) 
    {
        if (col.collider.CompareTag("Player")) 
        {
            // The player takes true damage here, unlike the ordinary damage from the boss body and
            // the laser.
            PlayerHealth.instance.TakeTrueDamage(damage);
            Boss1.isBallLaunching = false; 
        }   
        // A fireball or player weapon tag also cancels the shot, and isLaunched picks this up on
        // the next physics step.
        if (col.collider.CompareTag("FireBall")) 
        {
            Boss1.isBallLaunching = false; 
        }  
        if (col.collider.CompareTag("W1") ||  col.collider.CompareTag("W2") || 
            col.collider.CompareTag("W3") ||  col.collider.CompareTag("W5") || 
            col.collider.CompareTag("Arrow")) 
        {
            Boss1.isBallLaunching = false;
        }          
    }

    void Update()
    {
        if (Boss1Weakspot.isDead) 
        {
            Destroy(GameObject.FindGameObjectWithTag("BossBall1"));
            Destroy(this);
            return;
        }
        if (ball1 == null || ball2 == null) return;

        ball2.position = ball1.position;
        // isAnimating lets this block run once per animation cycle, so a launched ball re-aims
        // every two animationTime periods.
        if (isLaunched && !isAnimating) 
        {
            colli.enabled = true;
            isAnimating = true;
            if (spriteBall1 == null || spriteBall2 == null) return;
            StartCoroutine(Animation());
            float x1 = transform.position.x;
            float y1 = transform.position.y;
            float x2 = target.position.x;
            float y2 = target.position.y;
            // Adding 180 degrees for targets to the left makes the local x axis face the target.
            // For example, a ball at (0,0) and a target at (-1,1) give atan(-1) = -45, plus 180 =
            // 135.
            double theta = System.Math.Atan((y1 - y2) / (x1 - x2));
            theta = theta * (180 / System.Math.PI);
            if (x1 - x2 > 0)
                theta += 180;
            transform.rotation = Quaternion.Euler(0, 0, (float)theta);
            
        }
        if (!isLaunched) {
            colli.enabled = false;
            ball1.position = GameObject.FindGameObjectWithTag("Boss1").transform.position;
            ball2.position = GameObject.FindGameObjectWithTag("Boss1").transform.position;
        }
    }  

    /// <summary>
    /// Shows the first sprite and then the second for animationTime seconds each, hides both, and
    /// allows the next cycle.
    /// </summary>
    IEnumerator Animation() 
    {
        spriteBall1.enabled = true;
        yield return new WaitForSeconds(animationTime);
        spriteBall1.enabled = false;
        spriteBall2.enabled = true;
        yield return new WaitForSeconds(animationTime);
        spriteBall1.enabled = false;
        spriteBall2.enabled = false;
        isAnimating = false;
    }

    void Start() {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        
        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds);
    }

    void FixedUpdate() {

        if (Boss1Weakspot.isDead) 
        {
            // Destroy is deferred until the end of the frame, so the rest of this step still runs.
            Destroy(this);
        }

        isLaunched = Boss1.isBallLaunching;

        Transform posPlayer = GameObject.FindGameObjectWithTag("Player").transform;
        // Because && binds tighter than ||, !isLaunched qualifies only the left-edge test, so the
        // other three edges always stop following and cancel the shot.
        if (posPlayer.position.y < downRightCorner.position.y || posPlayer.position.y > upLeftCorner.position.y || posPlayer.position.x > downRightCorner.position.x
         || posPlayer.position.x < upLeftCorner.position.x && !isLaunched) {
            followEnable = false;
            Boss1.isBallLaunching = false;
        } else {
            followEnable = true;
        }

        if (TargetInDistance() && followEnable) {
            PathFollow();
        }

        target = SearchClosestTarget();
    }  
    
    void UpdatePath() {
        // Requests repeat every pathUpdateSeconds, and IsDone skips them while a search is
        // running.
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
        Vector2 force = direction * speed * Time.deltaTime;

        Vector3 posPlayer =  GameObject.FindGameObjectWithTag("Player").transform.position;

        // With speed 200 and a 0.02 s step, the ball moves 4 world units per step when it is
        // between 8 and 75 units from the player; otherwise the rigidbody is pushed with a force
        // of 200.
        if (Vector3.Distance(posPlayer, transform.position) < 75
                && Vector3.Distance(posPlayer, transform.position) > 8)
            transform.Translate(force, Space.World);
        else
            rb.AddForce(force * 50);

        // After the last waypoint, the early return above stops movement until a new path arrives.
        if(Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
            currentWaypoint++;
    }

    bool TargetInDistance() {
        return Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }

    /// <summary>
    /// A failed search keeps the old path, while a successful one restarts at waypoint 0.
    /// </summary>
    void OnPathComplete(Path p) {
        if (!p.error) {
            path = p;
            currentWaypoint = 0;
        }
    }

    /// <summary>
    /// Returns the nearest Player-tagged object, the first one on ties, or null if none exists; the
    /// next path request uses it.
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
