using UnityEngine;
using System.Collections;
using Photon.Pun;

/// <summary>
/// Simpler movement variant: no dash, no double jump and no weapon check on facing.
/// </summary>
public class MPlayerMovementbis : MonoBehaviourPunCallbacks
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
    public bool isChangingScene;        // If it is true, allowing the characters functionning only in one specific room, to continu there functionning in the next room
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
    private Rigidbody2D rb;
    private Animator animator;
    private static SpriteRenderer spriteRenderer;
    private static LayerMask collisionLayer;         //Le layer ou il va vérifier la condition "IsGrounded"
    public static MPlayerMovementbis instance;
    private static Transform playerSpawn;
    public Transform groundCheck;                   //la position du GroundCheck


    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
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
        if (photonView.IsMine)
        {
            horizontalMovement = 0.0f;
            verticalMovement = 0.0f;

            //Saut, petit et grand
            if (Input.GetButtonDown("Jump") && isGrounded && !isBigJumping && !isClimbing) //Si le joueur appuis sur la touche "Saut", qu'il ne fait pas d'autochef et qu'il est au sol
            {
                isBigJumping = false;   //Le joueur n'est plus en autochef
                StartCoroutine(Jump(jumpForce));    //On fait le saut dans la fonction "Jump"

            }
            else if (Input.GetKeyDown(upKey) && isGrounded && !isJumping && !isClimbing)  //Si le joueur appuis sur la touche "Saut", qu'il ne fait pas un saut normal et qu'il est au sol
            {
                // Already false here; the big jump is refused while a normal jump runs.
                isJumping = false;  //Si le joueur n'est plus en saut normal
                StartCoroutine(BigJump(bigJumpForce));  //On fait le saut dans la fonction "Jump"
            }

            Flip(rb.velocity.x);    //On appele un 'Flip' qui retourne le sprite en fonction de la vitesse du personnage sur l'axe X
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
            if (Input.GetKey(rightKey))    //Si le joueur appuie sur la touche droite
            {
                horizontalMovement = moveSpeed * Time.deltaTime * 1.0f;        //Il bouge sur l'axe X dans le sens positif
            }
            // Left overrides right when both are held.
            if (Input.GetKey(leftKey))     //Si le joueur appuie sur la touche gauche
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
            // Copies the body position to the transform after each physics step.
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

        Vector3 targetVelocity;
        if (!isClimbing)                          //Si il ne grimpe pas
        {
            targetVelocity = new Vector2(horizontalMovement, rb.velocity.y);        //modifie la velocité du personnage de la meniere suivante : il gardera sa vélocité Y mais changera celle de X
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, 0.05f);     //Lissage du mouvement
        }
        else                                      //Si il grimpe
        {
            targetVelocity = new Vector2(rb.velocity.x, verticalMovement);        //Modifie la velocité du personnage de la meniere suivante : il gardera sa vélocité X mais changera celle de Y
            // Y is smoothed first, then X, through the same static damping velocity.
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, 0.05f);     //Lissage du mouvement
            targetVelocity = new Vector2(horizontalMovement, rb.velocity.y);      //Modifie la velocité du personnage de la meniere suivante : il gardera sa vélocité Y mais changera celle de X
            rb.velocity = Vector3.SmoothDamp(rb.velocity, targetVelocity, ref velocity, 0.05f);     //Lissage du mouvement
        }


    }

    IEnumerator BigJump(float Force)     //cette fonction permet au joeur de faire un saut
    {
        isBigJumping = true;
        rb.AddForce(new Vector2(0, Force)); //ajoute une force pour le saut
        // Each jump blocks the other for 0.5 s.
        yield return new WaitForSeconds(.5f);
        isBigJumping = false;
    }

    IEnumerator Jump(float Force)
    {
        isJumping = true;
        rb.AddForce(new Vector2(0, Force)); //Ajout une force pour le saut
        yield return new WaitForSeconds(.5f);
        isJumping = false;
    }

    void Flip(float _velocity)     //fonction qui se sert de la velocité du personnage pour retourner dans le sens de la marche le sprite
    {
        // Velocities within 0.1 of zero leave facing unchanged.
        if (_velocity > 0.1f)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else if (_velocity < -0.1f)
        {
            transform.localScale = new Vector3(-1f * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;                           //on met la couleur sur "rouge" pour visualiser le gizmo
        Gizmos.DrawWireSphere(groundCheck.position, radius);  //On fait un cercle(WireSphere) qui parrqit comme un rayon (radius)
    }
}
