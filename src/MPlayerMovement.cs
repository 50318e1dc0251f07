using UnityEngine;
using System.Collections;
using Photon.Pun;

/// <summary>
/// Local-player movement: jump, big jump, double jump, dash, climb and facing, with rigidbody,
/// animator and layer shared statically across instances.
/// </summary>
public class MPlayerMovement : MonoBehaviourPunCallbacks
{
    public int isFlipped = 1;

    //variable de physique pour le mouvement
    public float moveSpeed;
    public float jumpForce;             //Petit saut
    public float bigJumpForce;          //grand saut
    public float doubleJumpForce;
    public float dashForce;
    public float dashTime;
    public float radius;                //GroundCheck
    public float horizontalMovement;    //Direction horizontal dans laquelle le joueur fonce
    public float verticalMovement;
    /// <summary>
    /// No code here reads this flag.
    /// </summary>
    public bool isChangingScene;        // If it is true, allowing the characters functionning only in one specific room, to continu there functionning in the next room
    /// <summary>
    /// Shared SmoothDamp state; static, so every instance smooths against the same velocity.
    /// </summary>
    private static Vector3 velocity = Vector3.zero;

    //Condition vérifiant l'état du joueur
    private bool isJumping;             //Vérifie pour le petit saut
    private bool isBigJumping;          //Vérifie pour le grand saut
    public bool doubleJump;
    public bool dashLag;
    private bool isGrounded;            //Vérifie si le joueur est au sol
    [SerializeField]
    private bool isDashing;
    [HideInInspector]
    public bool isClimbing;
    public bool immobilize;             //s'il n'en aura pas la capacité, on l'immobilise durant une période X

    public string rightKey;
    public string leftKey;
    public string upKey;
    public string downKey;

    //Variable définissant les composantes , sprites, etc.
    private static Rigidbody2D rb;
    private static Animator animator;
    private static SpriteRenderer spriteRenderer;
    public static LayerMask collisionLayer;         //Le layer ou il va vérifier la condition "IsGrounded"
    public static MPlayerMovement instance;
    private static Transform playerSpawn;
    public Transform groundCheck;                   //la position du GroundCheck
	GameObject player;
	bool isLocalPlayerInstanciate;


    void Awake()
    {
		isLocalPlayerInstanciate = false;
        // Throws if the scene has no object tagged PlayerSpawn.
        playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;
        collisionLayer = LayerMask.GetMask("Default");
        // Only the local player's copy is the instance that the weapons and arrows read.
        if (!photonView.IsMine) return;
        // A second instance still sets the shared spawn and layer above, but does not replace the
        // instance.
        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'une instance de playerMovement dans la scène");
            return;
        }
        instance = this;
    }

    void Update()
    {
		// The local player may be created after this component, so components are fetched once, on
		// the first frame it exists.
		if(MPlayerManager.LocalPlayerInstance != null && !isLocalPlayerInstanciate){
			player = MPlayerManager.LocalPlayerInstance;
			rb = player.GetComponent<Rigidbody2D>();
        	animator = player.GetComponent<Animator>();
        	spriteRenderer = player.GetComponent<SpriteRenderer>();
			// The ground check must be the player's first child.
			groundCheck = MPlayerManager.LocalPlayerInstance.transform.GetChild(0).transform;

			isLocalPlayerInstanciate = true;
		}  
        if (photonView.IsMine)
        {
            horizontalMovement = 0.0f;
            verticalMovement = 0.0f;
            if (isGrounded)
            {
                // Landing removes any pending double jump; the jump coroutines grant it again 0.15
                // s after take-off.
                doubleJump = false;     //Reset le doubl on sol
            }
            playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;

            //Saut, petit et grand
            if (Input.GetButtonDown("Jump") && isGrounded && !isBigJumping && !isClimbing) //Si le joueur appuis sur la touche "Saut", qu'il ne fait pas d'autochef et qu'il est au sol
            {
                isBigJumping = false;   //Le joueur n'est plus en autochef
                // isBigJumping is already false here; the jump is refused during a big jump.
                StartCoroutine(Jump(jumpForce));    //On fait le saut dans la fonction "Jump"

            }
            else if (Input.GetKeyDown(upKey) && isGrounded && !isJumping && !isClimbing && !immobilize)  //Si le joueur appuis sur la touche "Saut", qu'il ne fait pas un saut normal et qu'il est au sol
            {
                isJumping = false;  //Si le joueur n'est plus en saut normal
                StartCoroutine(BigJump(bigJumpForce));  //On fait le saut dans la fonction "Jump"
            }

            // dashLag blocks another dash until dashTime plus 1 second has passed.
            if (Input.GetKeyDown(KeyCode.LeftShift) && !dashLag && !immobilize)
            {
                isDashing = true;
                dashLag = true;
                StartCoroutine(Dash());
            }
            //Double jump
            if (Input.GetKeyDown(upKey) || Input.GetButtonDown("Jump"))
            {
                if (doubleJump && !immobilize)     //Si le joueur appuis sur la touche, qu'il est en l'air et qu'il n'a pas encores fait de doublesaut
                {
                    doubleJump = true;  //Le joueur a fait un double saut
                    StartCoroutine(DoubleJump(doubleJumpForce));    //on fait un double saut dans la fonction "DoubleSaut"
                }
            }

            // Facing is frozen while any weapon is flipping the sprite.
            if(!MWeapon1.isFlipping && !MWeapon2.isFlipping && !MWeapon3.isFlipping && !MWeapon5.isFlipping)
            {
                Flip(rb.velocity.x);    //On appele un 'Flip' qui retourne le sprite en fonction de la vitesse du personnage sur l'axe X
            }

            float characterVelocity = Mathf.Abs(rb.velocity.x);     //On prend la valeur absolue de la composante X de la vitesse

            //Animator condition
            animator.SetFloat("Speed", characterVelocity);      //On set la valeur du Float "speed" dans l'animator a la valeur de "characterVelocity" 
            animator.SetBool("isJumping", !isGrounded);             //On set la valeur du bool "isGrounded" dans l'animator a l'inverse de la valeur de "IsGrounded"
        }
    }

    private void FixedUpdate()
    {
        if (photonView.IsMine)
        {
            if (Input.GetKey(rightKey) && !isDashing)    //Si le joueur appuie sur la touche droite
            {
                // Right is checked before left, so holding both moves left.
                horizontalMovement = moveSpeed * Time.deltaTime * 1.0f;        //Il bouge sur l'axe X dans le sens positif
            }
            if (Input.GetKey(leftKey) && !isDashing)     //Si le joueur appuie sur la touche gauche
            {
                horizontalMovement = moveSpeed * Time.deltaTime * -1.0f;       //Il bouge dans le sens négatif
            }
            if (Input.GetKey(upKey) && isClimbing)       //Si le joueur appuie sur la touche haut et qu'il grimpe
            {
                verticalMovement = moveSpeed * Time.deltaTime * 1.0f;          //Il bouge sur l'exe Y dans le sens positif
            }
            if (Input.GetKey(downKey) && isClimbing)     //Si le joueur appuie sur la touche gauche et qu'il grimpe             
            {
                verticalMovement = moveSpeed * Time.deltaTime * -1.0f;         //Il bouge sur l'exe Y vers le bas
            }

            //Status
            if (Physics2D.OverlapCircle(groundCheck.position, radius, collisionLayer))
            {
                isGrounded = true;      //Si le joueur est a une distance "Radius" de ce que l'on definira comme le sol, le personnage touche le sol
            }
            else
            {
                isGrounded = false;     //Sinon il touche pas le sol
            }
            MovePlayer(horizontalMovement, verticalMovement);       // on fait appele a la fonction MovePlayer en prennat en parametre les directions possible
            // Copies the body position back to the transform so it follows the physics step.
            transform.position = rb.position;
        }   
    }

    void MovePlayer(float horizontalMovement, float verticalMovement)
    {
        if(immobilize)
        {
            horizontalMovement = 0.0f;
            verticalMovement = 0.0f;
        }
        if (isDashing && !immobilize)
        {
            // Dash overrides walking input and uses the facing sign, so it always goes the way the
            // sprite points.
            horizontalMovement = (dashForce * isFlipped) * Time.deltaTime;
        }

        Vector3 targetVelocity;
        if (!isClimbing)                          //Si il ne grimpe pas
        {
            targetVelocity = new Vector2(horizontalMovement, rb.velocity.y);        //modifie la velocité du personnage de la meniere suivante : il gardera sa vélocité Y mais changera celle de X
            // SmoothDamp with 0.05 s reaches most of the target within a few physics steps instead
            // of snapping.
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, 0.05f);     //Lissage du mouvement
        }
        else                                      //Si il grimpe
        {
            // Climbing smooths Y first, then X, both against the same shared damping velocity.
            targetVelocity = new Vector2(rb.velocity.x, verticalMovement);        //Modifie la velocité du personnage de la meniere suivante : il gardera sa vélocité X mais changera celle de Y
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, 0.05f);     //Lissage du mouvement
            targetVelocity = new Vector2(horizontalMovement, rb.velocity.y);      //Modifie la velocité du personnage de la meniere suivante : il gardera sa vélocité Y mais changera celle de X
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, 0.05f);     //Lissage du mouvement
        }


    }

    IEnumerator DoubleJump(float force)  //cette fonction permet au joeur de faire un double saut
    {
        // Vertical speed is zeroed first so the second jump gives the same height whether rising
        // or falling.
        rb.velocity = new Vector2(horizontalMovement, 0f);  //Remet sa composante y a 0
        rb.AddForce(Vector2.up * force);                   //Applique un force (grande comme le saut simple) dans le sens positif pour qu'il s'envole a nouveau
        doubleJump = false;
        // This wait does nothing after doubleJump is already cleared.
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator Dash()
    {
        yield return new WaitForSeconds(dashTime);
        isDashing = false;

        yield return new WaitForSeconds(1.0f);
        dashLag = false;
    }

    IEnumerator BigJump(float force)     //cette fonction permet au joeur de faire un saut
    {
        isBigJumping = true;
        rb.AddForce(new Vector2(0, force)); //ajoute une force pour le saut
        // After 0.15 s a double jump is granted; the flag stays set 0.85 s, blocking a normal
        // jump.
        yield return new WaitForSeconds(0.15f);
        doubleJump = true;
        yield return new WaitForSeconds(0.7f);
        isBigJumping = false;
    }

    IEnumerator Jump(float Force)
    {
        isJumping = true;
        rb.AddForce(new Vector2(0, Force)); //Ajout une force pour le saut
        yield return new WaitForSeconds(0.15f);
        doubleJump = true;
        yield return new WaitForSeconds(0.6f);
        isJumping = false;
    }

    void Flip(float _velocity)     //fonction qui se sert de la velocité du personnage pour retourner dans le sens de la marche le sprite
    {
        // A 0.1 dead zone keeps the facing steady when speed is near zero.
        if (_velocity > 0.1f)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            isFlipped = 1;
        }
        else if (_velocity < -0.1f)
        {
            transform.localScale = new Vector3(-1f * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            isFlipped = -1;
        }
    }

    void OnDrawGizmos()
    {
       if (photonView.IsMine)
        {
            // Draws from the first child; without a child or assigned groundCheck this throws in
            // the editor.
            groundCheck = transform.GetChild(0).transform;      //On defini le fils du player qui est le groundCheck
        }
        Gizmos.color = Color.red;                           //on met la couleur sur "rouge" pour visualiser le gizmo
        Gizmos.DrawWireSphere(groundCheck.position, radius);  //On fait un cercle(WireSphere) qui parrqit comme un rayon (radius)
    }
}
