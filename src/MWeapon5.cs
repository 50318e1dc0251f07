/*
 * Keeps an axe beside the local player, toggles it with A and swings it on left click. Update
 * mirrors possession from inventory slot 4 and shows the sprite only while the axe is equipped. A
 * click sets isAttacking and isFlipping, stores the facing in flip and enables the
 * CircleCollider2D hit area. Animation rotates the axe, releases the facing pin, waits the slot's
 * damageRate and clears isAttacking, after which Update disables the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MWeapon5 : MonoBehaviour
{
    public bool possessed;
    public bool equip;
    public bool isAttacking;
    public bool isAnimating;
    public float animationSpeed;
    private int flip;

    public static bool isFlipping;

    static GameObject axe;

    private void Awake() {
        axe = GameObject.FindGameObjectWithTag("W5");
        axe.GetComponent<SpriteRenderer>().enabled = false;
        axe.GetComponent<CircleCollider2D>().enabled = false;
    }

    void Update() {
        Vector3 pos = MPlayerManager.LocalPlayerInstance.GetComponent<Transform>().position;
        pos.y += -0.5f;
        // With isFlipped = -1, the axe sits 0.4 left of and 0.5 below the player's position.
        pos.x += 0.4f * MPlayerMovement.instance.isFlipped;
        transform.position = pos;

        possessed = Inventory.MInventory.weapons[4].possessed;
        // Equipping requires slot 4 to be selected, but A unequips a possessed, equipped axe
        // regardless of selection.
        if (possessed && PlayerDamage.actualWeapon == 4 && !equip && Input.GetKeyDown(KeyCode.A)) {
            equip = true; 
        }
        else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
            equip = false;
        }
        axe.GetComponent<SpriteRenderer>().enabled = equip;  

        //animation
        if (Input.GetMouseButton(0) && equip == true && !isAttacking) {
            isAttacking = true;
            isFlipping = true;
            flip = MPlayerMovement.instance.isFlipped;
            axe.GetComponent<CircleCollider2D>().enabled = true; 
        }
        if (isAttacking)
        {
            if (!isAnimating) {
                // isAnimating turns true before the coroutine's first yield, so one coroutine
                // serves the whole attack.
                StartCoroutine(Animation());
            }
            if (isFlipping)
            {
                MPlayerMovement.instance.isFlipped = flip;
            }
        }
        else {
            isFlipping = false;
            axe.GetComponent<CircleCollider2D>().enabled = false; 
        }       
    }

    IEnumerator Animation() {
        isAnimating = true;
        // Nine steps of -10 * flip add up to a 90 degree swing, and the +90 * flip below cancels
        // it, so each swing starts from the same angle.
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
        
        // The collider stays enabled during this wait because isAttacking is still true, even
        // though the rotation is finished.
        yield return new WaitForSeconds(Inventory.MInventory.weapons[4].damageRate);
        isAttacking = false;  

        yield return new WaitForSeconds(0.01f);
        
        isAnimating = false; 
    }
    
}
