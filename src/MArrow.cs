using System.Collections;
using UnityEngine;

/// <summary>
/// Projectile that flies straight in the player's facing and is destroyed on certain tags or after
/// a set time.
/// </summary>
public class MArrow : MonoBehaviour
{
    //Variables physics
    public int speed = 16;
    public float duration = 2.50f;
    public bool isLaunched;

    private static SpriteRenderer ball1;
    private static SpriteRenderer ball2;

    Vector3 dir;

    void Awake()
    {

    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Tag list decides which hits destroy the arrow; other tags let it pass.
        if (col.transform.CompareTag("Wall") || col.transform.CompareTag("BallPic1") || col.transform.CompareTag("Wall2") || col.transform.CompareTag("Enemy") || col.transform.CompareTag("Spiders") || col.transform.CompareTag("SpiderBoss") || col.transform.CompareTag("IceWall") || col.transform.CompareTag("IceBoss"))    //on détruit le projectile contre certain"tag"
        {
            Destroy(gameObject);    //On détruit le projectile qui collisionne les Tag décris au dessu
        }
    }
    /// <summary>
    /// Start est appelé au lancement du script
    /// Elle détermine le sens du projectile et le retourne si besoins
    /// </summary>

    void Start()
    {
        // Direction is read once at spawn, so turning later never redirects the arrow.
        dir = MPlayerMovement.instance.isFlipped * Vector3.right;   //on cherche a récupérer la valeur de MoveController.instance.isFlipped (soit -1 soit 1) pour avoir la direction du joueur
        if (MPlayerMovement.instance.isFlipped == -1)   //Si la dirrection du joueur est a -1
        {
            GetComponent<SpriteRenderer>().flipX = true;    //On retourne le sprite du projectile
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;   //On ne retourne pas le sprite du projectile
        }
    }

    /// <summary>
    /// Update est appelé a chaque frame
    /// Update appelle la fonction "Finish()" 
    /// Update permet le mouvement du projectile
    /// </summary>
    void Update()
    {
        // A new timer starts every frame; the first one to finish destroys the arrow after
        // duration seconds.
        StartCoroutine(Finish());   // on applele la fonction finish tout les frame ce qui permer la destruction du projectile au bout d'un certain temps
        // World space so the parent scale or flipX does not change the direction.
        transform.Translate(dir * speed * Time.deltaTime, Space.World);
    }
    /// <summary>
    /// La fonction nommé "Finish()" détruit le projectile
    /// </summary>
    /// <returns></returns> une fois le temps denifi atteint, on détruit l'objet Projectile
    IEnumerator Finish()
    {
        yield return new WaitForSeconds(duration);    //On défini un temps d'attente avant que le projectile soit détruit
        Destroy(gameObject);    //On détruit le GameObject
    }
}
