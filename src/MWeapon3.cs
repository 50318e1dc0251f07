/*
 * Keeps a knife beside the local player, toggles it with A and swings it on left click. Update
 * mirrors possession from inventory slot 2 and shows the sprite only while the knife is equipped.
 * A click sets isAttacking and isFlipping, stores the facing in flip and enables the
 * BoxCollider2D. Animation rotates the knife through a swing, releases the facing pin, waits the
 * slot's damageRate and clears isAttacking, after which Update disables the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MWeapon3 : MonoBehaviour
{
    public bool possessed;
    public bool equip;
    public bool isAttacking;
    public bool isAnimating;
    public float animationSpeed;
    private int flip;

    public static bool isFlipping;

    static GameObject knife;

    private void Awake() {
        knife = GameObject.FindGameObjectWithTag("W3");
        knife.GetComponent<SpriteRenderer>().enabled = false;
        knife.GetComponent<BoxCollider2D>().enabled = false;
    }

    void Update() {
        Vector3 pos = MPlayerManager.LocalPlayerInstance.GetComponent<Transform>().position;
        pos.y += -0.5f;
        // With isFlipped = 1, the knife sits 0.4 right of and 0.5 below the player's position.
        pos.x += 0.4f * MPlayerMovement.instance.isFlipped;
        transform.position = pos;

        possessed = Inventory.MInventory.weapons[2].possessed;
        // Slot 2 must be the selected weapon to equip; unequipping only needs the knife possessed
        // and equipped.
        if (possessed && PlayerDamage.actualWeapon == 2 && !equip && Input.GetKeyDown(KeyCode.A)) {
            equip = true; 
        }
        else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
            equip = false;
        }
        knife.GetComponent<SpriteRenderer>().enabled = equip;  

        //animation
        if (Input.GetMouseButton(0) && equip == true && !isAttacking) {
            isAttacking = true;
            isFlipping = true;
            flip = MPlayerMovement.instance.isFlipped;
            knife.GetComponent<BoxCollider2D>().enabled = true; 
        }
        if (isAttacking)
        {
            if (!isAnimating) {
                // The coroutine sets isAnimating before its first yield, so holding the button
                // never stacks swings.
                StartCoroutine(Animation());
            }
            if (isFlipping)
            {
                MPlayerMovement.instance.isFlipped = flip;
            }
        }
        else {
            isFlipping = false;
            knife.GetComponent<BoxCollider2D>().enabled = false; 
        }       
    }

    IEnumerator Animation() {
        isAnimating = true;
        // Nine -10 * flip steps rotate the knife 90 degrees, and the +90 * flip below returns it:
        // with flip = -1 it turns through +10 … +90, then back to 0.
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
        
        // During this cooldown isAttacking stays true, so the collider remains enabled for
        // damageRate seconds after the visible swing.
        yield return new WaitForSeconds(Inventory.MInventory.weapons[2].damageRate);
        isAttacking = false;
        
        yield return new WaitForSeconds(0.01f);
        
        isAnimating = false; 
    }
    
}
