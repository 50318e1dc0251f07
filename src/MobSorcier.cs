/*
 * Drives a ranged enemy that follows Seeker-generated paths toward the nearest Player-tagged
 * object, stands still when close and loses hp to player weapons. InvokeRepeating calls UpdatePath
 * every pathUpdateSeconds to request a path. OnPathComplete stores the path and restarts at
 * waypoint 0, and FixedUpdate pushes the rigidbody toward the current waypoint. A looping Attack
 * coroutine raises isLaserLaunching for 1.7 seconds in each cycle.
 */
using Inventory;
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobSorcier : MonoBehaviour
{
    public int hp = 6;
    public float activateDistance = 50f;
    public bool immobilize;
    public int minDistance;
    public float attackRate;
    public bool isAttacking;
    private Vector2 pos;
    public bool isLaserLaunching;

    /// <summary>
    /// Each MobSorcier keeps its own target, the player closest to it.
    /// </summary>
    [Header("Pathfinding")]
    public Transform target;
    public float pathUpdateSeconds = 0.5f;
    private Path path;
    private int currentWaypoint = 0;
    private bool isGrounded = false;

    private Seeker seeker;
    private Rigidbody2D rb;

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

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeDamage(2);
        }
        if (col.collider.CompareTag("W1"))
        {
            hp -= Inventory.Inventory.weapons[0].damage;
        }
        if (col.collider.CompareTag("W2"))
        {
            hp -= Inventory.Inventory.weapons[1].damage;
        }
        if (col.collider.CompareTag("W3"))
        {
            hp -= Inventory.Inventory.weapons[2].damage;
        }
        if (col.collider.CompareTag("Arrow"))
        {
            hp -= Inventory.Inventory.weapons[3].damage;
        }
        if (col.collider.CompareTag("W5"))
        {
            hp -= Inventory.Inventory.weapons[4].damage;
        }
        if (col.collider.CompareTag("FireBall"))
        {
            hp -= 2;
        }
    }

    void Awake()
    {
        // The initial target is whichever Player object is found first; FixedUpdate replaces it
        // with the nearest one each step. pos records the spot to pin to when immobilized.
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        pos = transform.position;
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds);
    }

    void FixedUpdate()
    {
        if (hp <= 0)
        {
            Destroy(this.gameObject);
            Destroy(transform.GetChild(0).gameObject);
        }

        // Attack clears isAttacking at the end of each cycle, so a new cycle starts on the next
        // step: with attackRate 3, the laser flag is on from 3 s to 4.7 s of every 4.7 s cycle.
        if (!isAttacking)
        {
            isAttacking = true;
            StartCoroutine(Attack());
        }
        // pos tracks the position while the mob is free; once immobilized, the body is snapped
        // back to the last free position each step.
        if (!immobilize)
        {
            pos = transform.position;
        }
        else
        {
            transform.position = pos;
        }
        Transform playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        // immobilize is decided after the pin above, so a change takes effect on the next physics
        // step.
        if (Vector2.Distance(playerTransform.position, transform.position) < minDistance)
        {
            immobilize = true;
        }
        else
        {
            immobilize = false;
        }
        // Overrides the inspector setting every step: beyond 30 units following stops, even though
        // activateDistance defaults to 50.
        if (Vector2.Distance(playerTransform.position, transform.position) > 30)
        { 
            followEnable = false;
        }
        else
        {
            followEnable = true;
        }

        if (TargetInDistance() && followEnable)
        {
            PathFollow();
        }
        target = SearchClosestTarget();
    }
    IEnumerator Attack()
    {
        yield return new WaitForSeconds(attackRate);
        isLaserLaunching = true;
        yield return new WaitForSeconds(1.7f);
        isLaserLaunching = false;
        isAttacking = false;

    }

    void UpdatePath()
    {
        // Skips a request while a previous search is still running, so path requests never
        // overlap.
        if (followEnable && TargetInDistance() && seeker.IsDone() && rb != null)
            seeker.StartPath(rb.position, target.position, OnPathComplete);
    }

    void PathFollow()
    {
        if (path == null)
        {
            return;
        }

        // Past the last waypoint nothing happens until the next path arrives and resets the index.
        if (currentWaypoint >= path.vectorPath.Count)
        {
            return;
        }

        // See if colliding with anything
        isGrounded = !Physics2D.Raycast(transform.position, -Vector3.up, GetComponent<Collider2D>().bounds.extents.y, jumpCheckOffset);

        // Direction Calculation
        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;

        // In FixedUpdate, Time.deltaTime is the fixed step, so speed 200 with a 0.02 s step gives
        // a force of 4 per step.
        Vector2 force = direction * speed * Time.deltaTime;

        // Jump
        if (jumpEnable)
        {
            if (isGrounded)
            {
                if (direction.y > jumpNodeHeightRequirement)
                {

                }
            }
        }

        if (immobilize)
        {
            force = Vector2.zero;
            direction = Vector2.zero;
        }
        else
        {
            rb.AddForce(force);
        }

        // Next Waypoint
        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);
        // Zeroing distance makes the index advance every step while immobilized, so a frozen mob
        // can run past the end of its path and then waits for a new path.
        if (immobilize)
        {
            rb.velocity = Vector2.zero;
            distance = 0;
        }

        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }

        if (directionLookEnable)
        {
            // A velocity.x below 0.05, including a standstill, faces the sprite left through a
            // negative x scale; exactly 0.05 leaves it unchanged.
            if (rb.velocity.x < 0.05f)
            {
                transform.localScale = new Vector3(-1f * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
            else if (rb.velocity.x > 0.05f)
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
        }
    }

    private bool TargetInDistance()
    {
        // Strictly less than activateDistance, measured to the current target, which can change
        // each step.
        return Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }

    private void OnPathComplete(Path p)
    {
        // Failed searches are ignored, keeping the previous path and index.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
    private Transform SearchClosestTarget()
    {
        // Returns null when no Player-tagged object exists; on equal distances the first one found
        // wins because the test is strict.
        Transform closestTransform = null;

        // Current closest distance as positive infinity.
        float currentClosestDistance = Mathf.Infinity;

        // Current position of this game object.
        Vector2 currentPosition = transform.position;

        // Loop through each location in the array.
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("Player"))
        {
            // Find the distance between current position and the target position.
            float distanceFromTarget = Vector2.Distance(
                t.transform.position, currentPosition);

            // Check if the distance is less than the current closest distance.
            // if true, set the new clostest distance.
            if (distanceFromTarget < currentClosestDistance)
            {
                closestTransform = t.transform;
                currentClosestDistance = distanceFromTarget;
            }
        }
        // Finally, return the closest transform.
        return closestTransform;
    }



}
