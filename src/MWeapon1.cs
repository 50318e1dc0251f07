/*
 * Keeps a melee weapon beside the local player, toggles it with A and swings it on left click.
 * Update mirrors possession from inventory slot 0 and shows the sprite only while the weapon is
 * equipped. A click sets isAttacking, stores the facing in flip, enables the BoxCollider2D and,
 * through isFlipping, pins the player's facing. Animation rotates the weapon, releases the pin,
 * waits the slot's damageRate and clears isAttacking, after which Update disables the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MWeapon1 : MonoBehaviour
{
    public bool possessed;
    public bool equip;
    public bool isAttacking;
    public bool isAnimating;
    public float animationSpeed;
    private int flip;

    public static bool isFlipping;

    static GameObject sword;

    private void Awake() {
        sword = GameObject.FindGameObjectWithTag("W1");
        sword.GetComponent<SpriteRenderer>().enabled = false;
        sword.GetComponent<BoxCollider2D>().enabled = false;
    }

    void Update() {
        Vector3 pos = MPlayerManager.LocalPlayerInstance.GetComponent<Transform>().position;
        pos.y += -0.5f;
        // With isFlipped = -1, the weapon sits 0.4 left of and 0.5 below the player's position.
        pos.x += 0.4f * MPlayerMovement.instance.isFlipped;
        transform.position = pos;

        possessed = Inventory.MInventory.weapons[0].possessed;
        // Equipping needs slot 0 to be the selected weapon, but unequipping does not, so A hides a
        // possessed, equipped weapon whatever is selected.
        if (possessed && PlayerDamage.actualWeapon == 0 && !equip && Input.GetKeyDown(KeyCode.A)) {
            equip = true; 
        }
        else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
            equip = false;
        }
        sword.GetComponent<SpriteRenderer>().enabled = equip;  

        //animation
        if (Input.GetMouseButton(0) && equip == true && !isAttacking) {
            isAttacking = true;
            flip = MPlayerMovement.instance.isFlipped;
            isFlipping = true;
            sword.GetComponent<BoxCollider2D>().enabled = true; 
        }
        if (isAttacking)
        {
            if (!isAnimating) {
                // StartCoroutine runs up to the first yield at once and sets isAnimating, so only
                // one swing coroutine starts per attack.
                StartCoroutine(Animation());
            }
            if (isFlipping)
            {
                MPlayerMovement.instance.isFlipped = flip;
            }
        }
        else {
            isFlipping = false;
            sword.GetComponent<BoxCollider2D>().enabled = false; 
        }       
    }

    IEnumerator Animation() {
        isAnimating = true;
        // Nine steps of -10 * flip turn the weapon 90 degrees, and the +90 * flip below undoes
        // them: with flip = 1 the angle goes 0, -10 … -90, then back to 0.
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
        
        // isAttacking is still true during this wait, so the hit box stays enabled for damageRate
        // seconds after the swing.
        yield return new WaitForSeconds(Inventory.MInventory.weapons[0].damageRate);
        isAttacking = false;  
        
        yield return new WaitForSeconds(0.01f);
        
        isAnimating = false;
    }
    
}
