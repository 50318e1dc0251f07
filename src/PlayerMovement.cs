/*
 * Drives the player body. Update reads jump, big jump, double jump and dash input, sets the facing
 * and feeds the animator, while FixedUpdate turns held movement keys into a target velocity and
 * checks the ground. Jump and dash states run on coroutines that set and clear timing flags.
 * Rigidbody, animator and renderer are static and taken from the object tagged Player, and
 * isFlipped (1 or -1) is read by weapons and fireballs.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour
{
    public float moveSpeed;
    public float jumpForce;
    public float bigJumpForce;
    public float doubleJumpForce;
    public float dashForce;
    public float dashTime;
    public float radius;

    /// <summary>
    /// Shared SmoothDamp velocity state used by every MovePlayer call, including both calls while
    /// climbing.
    /// </summary>
    private static Vector3 velocity = Vector3.zero;

    public float horizontalMovement = 0f;
    public float verticalMovement = 0f;

    public bool isChangingScene;
    private bool isJumping = false;
    private bool isBigJumping = false;
    public bool doubleJump = false;
    public bool dashLag = false;
    private bool isGrounded;
    [SerializeField]
    private bool isDashing = false;
    [HideInInspector]
    public bool isClimbing;
    public bool immobilize = false;
    public string rightKey;
    public string leftKey;
    public string upKey;
    public string downKey;
    public int isFlipped = 1;

    private static Rigidbody2D rb;
    private static Animator animator;
    private static SpriteRenderer spriteRenderer;
    private static LayerMask collisionLayer;
    public static PlayerMovement instance;
    public Transform groundCheck;
    private static Transform playerSpawn;

    void Awake()
    {
        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        rb = player.GetComponent<Rigidbody2D>();
        animator = player.GetComponent<Animator>();
        spriteRenderer = player.GetComponent<SpriteRenderer>();
        groundCheck = GameObject.FindGameObjectWithTag("GroundCheck").GetComponent<Transform>();

        collisionLayer = LayerMask.GetMask("Default"); 

        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'une instance de playerMovement dans la scène");
            return;
        }

        instance = this;
    }

    void Update()
    {
        // Cleared each frame; FixedUpdate sets them again while keys are held, and they keep their
        // value until the next Update.
        horizontalMovement = 0;
        verticalMovement = 0;

        if (isGrounded)
        {
            doubleJump = false;
        }

        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;

        // The normal jump uses the Jump button and the stronger big jump uses the up key; each is
        // blocked while the other's flag is set or while climbing.
        if (Input.GetButtonDown("Jump") && isGrounded && !isBigJumping && !isClimbing)
        {
            isBigJumping = false;
            StartCoroutine(Jump(jumpForce));
        }            
        else if (Input.GetKeyDown(upKey) && isGrounded && !isJumping && !isClimbing && !immobilize)
        {
            isJumping = false;
            StartCoroutine(BigJump(bigJumpForce));
        }

        // A dash lasts dashTime seconds, then dashLag blocks another for one more second.
        if (Input.GetKeyDown(KeyCode.LeftShift) && !dashLag && !immobilize)
        {
            isDashing = true;
            dashLag = true;
            StartCoroutine(Dash());
        }

        // doubleJump only becomes true 0.15 s after a ground jump, so the press that started the
        // jump cannot also trigger the double jump.
        if(Input.GetKeyDown(upKey) || Input.GetButtonDown("Jump"))
        {
            if (doubleJump && !immobilize)
            {
                doubleJump = true;
                StartCoroutine(DoubleJump(doubleJumpForce));
            }
        }

        // Facing is frozen while any weapon swing sets its isFlipping flag.
        if (!Weapon1.isFlipping && !Weapon2.isFlipping && !Weapon3.isFlipping && !Weapon5.isFlipping)
        {
            Flip(rb.velocity.x);
        }

        float characterSpeed = Mathf.Abs(rb.velocity.x);

        animator.SetFloat("Speed", characterSpeed);
        animator.SetBool("isJumping", !isGrounded);
    }

    void FixedUpdate()
    {
        if (Input.GetKey(rightKey) && !isDashing)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, e.g. moveSpeed 300 at 0.02
            // s targets 6 units per second; when both keys are held, the left branch runs last and
            // wins.
            horizontalMovement = moveSpeed * Time.deltaTime;
        }

        if (Input.GetKey(leftKey) && !isDashing)
        {
            horizontalMovement = moveSpeed * Time.deltaTime * -1f;
        }

        if (Input.GetKey(upKey) && isClimbing)
        {
            verticalMovement = moveSpeed * Time.deltaTime;
        }

        if (Input.GetKey(downKey) && isClimbing)
        {
            verticalMovement = moveSpeed * Time.deltaTime * -1f;
        }

        isGrounded = Physics2D.OverlapCircle(groundCheck.position, radius, collisionLayer);

        MovePlayer(horizontalMovement, verticalMovement);

        transform.position = rb.position;
    }

    void MovePlayer(float horizontalMovement, float verticalMovement)
    {
        if (immobilize)
        {
            horizontalMovement = 0;
            verticalMovement = 0;
        }

        if (isDashing && !immobilize)
        {
            // Replaces input with the facing direction, e.g. dashForce 1000, isFlipped -1 and a
            // 0.02 s step give -20.
            horizontalMovement = dashForce * isFlipped * Time.deltaTime;
        }

        if (!isClimbing)
        {
            Vector3 targetVelocity = new Vector2(horizontalMovement, rb.velocity.y);
            // Only x is eased toward the target over about 0.05 s; y is left to gravity and jump
            // forces.
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, .05f);
        }
        else
        {
            Vector3 targetVelocity1 = new Vector2(rb.velocity.x, verticalMovement);
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity1, ref velocity, .05f);

            Vector3 targetVelocity2 = new Vector2(horizontalMovement, rb.velocity.y);
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity2, ref velocity, .05f);
        }
    }


    IEnumerator DoubleJump(float force)
    {
        // Zeroing vertical speed first makes the double jump give the same lift whether the player
        // is rising or falling.
        rb.velocity = new Vector2(rb.velocity.x, 0);
        rb.AddForce(Vector2.up * force);
        doubleJump = false;
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator Dash()
    {
        yield return new WaitForSeconds(dashTime);
        isDashing = false;
        yield return new WaitForSeconds(1f);
        dashLag = false;
    }

    IEnumerator BigJump(float force)
    {
        // isBigJumping stays set for 0.85 s in all, blocking the normal jump, just as isJumping
        // blocks the big jump for 0.75 s in Jump.
        isBigJumping = true;
        rb.AddForce(new Vector2(0f, force));
        yield return new WaitForSeconds(0.15f);
        doubleJump = true;
        yield return new WaitForSeconds(0.7f);
        isBigJumping = false;
    }

    IEnumerator Jump(float Force)
    {
        isJumping = true;
        rb.AddForce(new Vector2(0f, Force));
        yield return new WaitForSeconds(0.15f);
        doubleJump = true;
        yield return new WaitForSeconds(0.6f);
        isJumping = false;
    }

    void Flip(float _velocity)
    {
        // Speeds within ±0.1 leave facing unchanged; otherwise the sign of the x scale and
        // isFlipped follow the direction.
        if (_velocity > 0.1f)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            isFlipped = 1;
        }
        else if(_velocity < -0.1f)
        {
            transform.localScale = new Vector3(0 - Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            isFlipped = -1;
        }
    }

    void OnDrawGizmos()
    {
        // Looked up again here so the ground check circle can draw in the editor, where Awake may
        // not have run.
        groundCheck = GameObject.FindGameObjectWithTag("GroundCheck").GetComponent<Transform>();
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, radius);
    }
}
