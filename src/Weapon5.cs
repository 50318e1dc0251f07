/*
 * Controls the fifth weapon, an axe. It follows the player, is equipped with A when inventory slot
 * 4 is owned and selected, and swings on left click. A swing locks the player's facing, enables
 * the axe collider and rotates through Animation, then waits the weapon's damageRate before
 * another swing.
 */
using UnityEngine;
using Inventory;
using System.Collections;


public class Weapon5 : MonoBehaviour
{
    public bool possessed = false;
    public bool equip = false;
    public bool isAttacking = false;
    public bool isAnimating = false;
    public float animationSpeed;
    private int flip;
    public static bool isFlipping = false;
    /// <summary>
    /// Static, so all instances share the object tagged W5, which stays hidden until equipped.
    /// </summary>
    private static GameObject axe;

    

    void Awake()
    {
        axe = GameObject.FindGameObjectWithTag("W5");
        axe.GetComponent<SpriteRenderer>().enabled = false;
        axe.GetComponent<CircleCollider2D>().enabled = false;
    }

    void Update()
    {
        if (PlayerHealth.instance.isDead)
        {
            equip = false;
        }

        Vector3 position = GameObject.FindGameObjectWithTag("Player").transform.position;
        position.y += -0.5f;
        // Placed 0.5 below the player and 0.4 ahead of its facing, e.g. facing -1 gives x minus
        // 0.4.
        position.x += 0.4f * PlayerMovement.instance.isFlipped;
        transform.position = position;
        possessed = Inventory.Inventory.weapons[4].possessed;


        if (possessed && PlayerDamage.actualWeapon == 4 && !equip && Input.GetKeyDown(KeyCode.A))
        {
            equip = true;
        }
        else if (possessed && equip && Input.GetKeyDown(KeyCode.A))
        {
            equip = false;
        }
        axe.GetComponent<SpriteRenderer>().enabled = equip;
        

        if (Input.GetMouseButton(0) && equip && !isAttacking)
        {
            isAttacking = true;
            isFlipping = true;
            // The facing at the start of the swing is kept, and forced back onto the player while
            // isFlipping is set.
            flip = PlayerMovement.instance.isFlipped;
            axe.GetComponent<CircleCollider2D>().enabled = true;
        }

        if(isAttacking)
        {
            if (!isAnimating)
            {
                // isAnimating keeps a single Animation coroutine running per swing.
                StartCoroutine(Animation());
            }

            if (isFlipping)
            {
                PlayerMovement.instance.isFlipped = flip;
            }
        }
        else
        {
            isFlipping = false;
            axe.GetComponent<CircleCollider2D>().enabled = false;
        }
    }

    IEnumerator Animation()
    {
        isAnimating = true;

        // Nine steps of -10 * flip turn the object 90 degrees, clockwise when flip is 1, and the
        // last rotate turns it back.
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, -10 * flip);
        yield return new WaitForSeconds(animationSpeed);
        transform.Rotate(Vector3.forward, 90 * flip);
        isFlipping = false;
        // The collider stays enabled during this cooldown, since Update disables it only once
        // isAttacking is false.
        yield return new WaitForSeconds(Inventory.Inventory.weapons[4].damageRate);
        
        isAttacking = false;
        yield return new WaitForSeconds(0.01f);
        isAnimating = false;
    }
}
