/*
 * A boss spider that stays hidden and intangible while any Spiders-tagged object exists. Once they
 * are gone it shows its health bar and name, launches a zone attack every attackRate seconds, and
 * chases the player along an A* Seeker path refreshed on a timer. When the player comes within
 * minDistance, it freezes in place briefly and then lunges toward them. Hits from player attacks
 * lower hp by the weapon's damage from the inventory, and touching the player costs the player 2
 * health. The UI references and the zone attack template are statics found by tag in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public class SpyderBoss : MonoBehaviour
{
    public static bool isDead;
    private static Slider slider;
    private static GameObject health;
    private static Text bossName;
    private static GameObject zoneAttack;
    public float attackRate;
    private bool isAttacking;
    public int hp = 50;
    public string name = "Blacky";

    //Pathfinding
    public static Vector2 pos;
    public int minDistance;
    /// <summary>
    /// immobilize pins the boss in place, and cantImmo blocks a new freeze while a lunge from Jump
    /// is under way.
    /// </summary>
    public bool immobilize;
    public bool cantImmo;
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

        // This hides the Images under the boss itself, while FixedUpdate works on the Images under
        // the BossHealth object.
        foreach (Image image in GetComponentsInChildren<Image>())
        {
            image.enabled = false;
        }
        slider.enabled = false;
        bossName.enabled = false;

        // Path requests start at once and repeat every pathUpdateSeconds (0.5 by default).
        InvokeRepeating("UpdatePath", 0f, pathUpdateSeconds); 
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("FireBall"))
        {
            // Each tag maps to a fixed Inventory slot: W1 to 0, W2 to 1, W3 to 2, Arrow to 3 and
            // W5 to 4. The tags are checked one by one, and hp can go below 0.
            hp = hp - PlayerDamage.fireballDamage;
        }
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

    IEnumerator Attack()
    {
        // Spawns a copy of the zone object found in Awake, whose renderer and collider Awake
        // turned off. Enabling the copy's SpyderZoneAttack lets its Start place and show it.
        Instantiate(zoneAttack).GetComponent<SpyderZoneAttack>().enabled = true;

        yield return new WaitForSeconds(attackRate);

        // Clearing isAttacking after attackRate lets FixedUpdate start the next attack, so attacks
        // repeat every attackRate seconds while the boss is shown.
        isAttacking = false;
    }

    void FixedUpdate()
    {
        // While any spiders remain, this step skips attacking, dying and moving.
        if(GameObject.FindGameObjectsWithTag("Spiders").Length != 0)
        {

            foreach (Image image in health.GetComponentsInChildren<Image>())
            {
                image.enabled = false;
            }
            slider.enabled = false;
            bossName.enabled = false;
            GetComponent<CapsuleCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            return;
        }
        foreach (Image image in health.GetComponentsInChildren<Image>())
        {
            image.enabled = true;
        }
        slider.enabled = true;
        bossName.enabled = true;
        bossName.text = name;
        GetComponent<Rigidbody2D>().gravityScale = 1.0f;
        GetComponent<CapsuleCollider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;

        slider.value = hp;
        
        if (!isAttacking)
        {
            isAttacking = true;
            StartCoroutine(Attack());
        }

        // The boss also leaves when PlayerDamage.instance.isDead is already set. Either way it
        // sets that flag, which WallBoss reads to hide its wall. Destroy takes effect after this
        // step, so the rest of the method still runs once.
        if (hp <= 0 || PlayerDamage.instance.isDead)
        {
            foreach (Image image in health.GetComponentsInChildren<Image>())
            {
                image.enabled = false;
            }
            slider.enabled = false;
            bossName.enabled = false;
            PlayerDamage.instance.isDead = true;
            Destroy(gameObject);
        }

        Transform playerpos = GameObject.FindGameObjectWithTag("Player").transform;
        // While free, pos tracks the boss. Once immobilize is set, the boss is put back at pos
        // each step, so it stays where it froze.
        if (!immobilize)
        {
            pos = transform.position;
        }
        if (immobilize)
        {
            transform.position = pos;
        }
        // A freeze starts when the player is closer than minDistance and no lunge is pending.
        if(Vector2.Distance(playerpos.position, transform.position) < minDistance && !cantImmo)
        {
            immobilize = true;
        }

        if (TargetInDistance() && followEnable)
        {
            PathFollow();
        }

    }

    private void UpdatePath()
    {
        // A new path is requested only after the last request has finished, so at most one is in
        // flight.
        if (followEnable && TargetInDistance() && seeker.IsDone())
        {
            seeker.StartPath(rb.position, target.position, OnPathComplete);
        }
    }
    
    void PathFollow()
    {
        if (path == null)
        {
            return;
        }

        if (currentWaypoint >= path.vectorPath.Count)
        {
            return;
        }

        //AddForce
        isGrounded = Physics2D.Raycast(transform.position, -Vector3.up, GetComponent<Collider2D>().bounds.extents.y + jumpCheckOffset, LayerMask.GetMask("Default"));
        Vector2 direction = ((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized;
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so speed 200 with a 0.02 s step
        // gives a push of length 4.
        Vector2 force = direction * speed * Time.deltaTime;

        //Jump !
        if (jumpEnable && isGrounded)
        {
            // direction has length 1, so y above 0.8 means the waypoint is more than about 53
            // degrees above horizontal.
            if(direction.y > jumpNodeHeightRequirement)
            {
                rb.AddForce(Vector2.up * speed * jumpModifier);
            }
        }

        // Jump is only started here, so a frozen boss stays pinned until a path step runs with a
        // valid waypoint.
        if (!cantImmo && immobilize == true)
        {
            cantImmo = true;
            StartCoroutine(Jump());
        }

        rb.AddForce(force);

        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if(distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }

        if (directionLookEnable)
        {
            Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
            // Subtracting -1 tests whether the player lies mostly to the left. An x below -0.7
            // leaves the sprite unflipped, and anything else flips it.
            if(Mathf.Abs(((player - transform.position).normalized).x - -1) < 0.3f)
            {
                GetComponent<SpriteRenderer>().flipX = false;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = true;
            }
        }
    }

    IEnumerator Jump()
    {
        // After half a second frozen, the velocity is cleared. The boss is then pushed up by speed
        // * 2 and toward the player by the unit direction times speed, deltaTime and 150.
        yield return new WaitForSeconds(0.5f);
        immobilize = false;
        rb.velocity = Vector2.zero;
        Vector3 dir = ((GameObject.FindGameObjectWithTag("Player").transform.position - transform.position).normalized * speed * Time.deltaTime);
        rb.AddForce(Vector2.up * speed * 2f);
        rb.AddForce(dir *150);
        // cantImmo stays set for 2.2 s more, so the next freeze cannot start before then.
        yield return new WaitForSeconds(2.2f);
        cantImmo = false;
    }

    bool TargetInDistance()
    {
        return Vector2.Distance(transform.position, target.transform.position) < activateDistance;
    }

    void OnPathComplete(Path p)
    {
        // An errored path is ignored and the old one kept; a new path restarts from its first
        // waypoint.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
    private void Awake()
    {
        zoneAttack = GameObject.FindGameObjectWithTag("SpiderZone");
        zoneAttack.GetComponent<SpriteRenderer>().enabled = false;
        zoneAttack.GetComponent<CapsuleCollider2D>().enabled = false;
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        slider = GameObject.FindGameObjectWithTag("BossHealth").GetComponent<Slider>();
        health = GameObject.FindGameObjectWithTag("BossHealth");
        bossName = GameObject.FindGameObjectWithTag("BossName").GetComponent<Text>();
        // Setting maxValue from the starting hp makes the bar read full at spawn. Objects tagged
        // SpiderZone, Player, BossHealth and BossName must be in the scene.
        slider.maxValue = hp;
    }

}
