/*
 * Holds a spear at a rest offset behind the local player, toggles it with A and thrusts it forward
 * on left click. Update mirrors possession from inventory slot 1 and shows the sprite only while
 * the spear is equipped. A click sets isAttacking and isFlipping, saves the facing in flip and
 * enables the BoxCollider2D. While isFlipping is set, the player's facing is pinned and Animation,
 * not Update, places the spear. After the thrust and the slot's damageRate cooldown, isAttacking
 * clears and Update turns the collider off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MWeapon2 : MonoBehaviour
{
    public bool possessed;
    public bool equip;
    public bool isAttacking;
    public bool isAnimating;
    public float animationSpeed;
    private int flip;

    public static bool isFlipping;

    static GameObject spear;

    private void Awake() {
        spear = GameObject.FindGameObjectWithTag("W2");
        spear.GetComponent<SpriteRenderer>().enabled = false;
        spear.GetComponent<BoxCollider2D>().enabled = false;
    }

    void Update() {
        Vector3 pos = MPlayerManager.LocalPlayerInstance.GetComponent<Transform>().position;
        pos.y += -0.5f;
        // The rest position lies 1.8 behind the facing direction: with isFlipped = 1 and the
        // player at x = 0, the spear rests at x = -1.8, where the thrust also begins.
        pos.x += -1.8f * MPlayerMovement.instance.isFlipped;

        // During a thrust, Animation sets the position, so Update must not overwrite it; once
        // isFlipping clears, the spear returns to the rest offset.
        if (!isFlipping) {
            transform.position = pos;
        }
        
        possessed = Inventory.MInventory.weapons[1].possessed;
        // Selection gates only equipping; pressing A unequips a possessed spear whatever weapon is
        // selected.
        if (possessed && PlayerDamage.actualWeapon == 1 && !equip && Input.GetKeyDown(KeyCode.A)) {
            equip = true; 
        }
        else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
            equip = false;
        }
        spear.GetComponent<SpriteRenderer>().enabled = equip;  

        //animation
        if (Input.GetMouseButton(0) && equip == true && !isAttacking) {
            isAttacking = true;
            isFlipping = true;
            // The facing at click time is saved so that every thrust step and the facing pin use
            // the same sign.
            flip = MPlayerMovement.instance.isFlipped;
            spear.GetComponent<BoxCollider2D>().enabled = true; 
        }
        if (isAttacking)
        {
            if (!isAnimating) {
                // isAnimating is set before the coroutine's first yield, so this check, repeated
                // each frame, starts only one coroutine per attack.
                StartCoroutine(Animation());
            }
            if (isFlipping){
                MPlayerMovement.instance.isFlipped = flip;
            }
        }
        else {
            isFlipping = false;
            spear.GetComponent<BoxCollider2D>().enabled = false; 
        }   
    }

    /// <summary>
    /// Thirteen steps move the x offset from -1.80 * flip to 0.2 * flip, mostly in 0.15 steps. With
    /// flip = 1 and the player at x = 0, the spear goes from -1.8 to 0.2. Each step rereads the
    /// local player, so the thrust tracks a moving player.
    /// </summary>
    IEnumerator Animation() {
        isAnimating = true;

        Vector3 pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -1.80f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -1.65f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -1.50f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -1.35f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -1.2f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -1.05f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -0.9f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -0.75f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -0.6f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += -0.45f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        // The last steps are larger (0.35, 0.2, then 0.1), so the spear moves farthest per step as
        // it crosses the player.
        pos.x += -0.1f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += 0.1f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        pos = MPlayerManager.LocalPlayerInstance.transform.position;
        pos.y += -0.5f;
        pos.x += 0.2f * flip;
        transform.position = pos;

        yield return new WaitForSeconds(animationSpeed);

        // Facing unlocks as soon as the thrust ends, but the hit box stays on through the
        // damageRate wait because isAttacking is still true.
        isFlipping = false;
        
        yield return new WaitForSeconds(Inventory.MInventory.weapons[1].damageRate);
        isAttacking = false; 

        // isAnimating clears 0.01 s after isAttacking. A click in that gap starts a new attack,
        // and its coroutine launches once isAnimating clears.
        yield return new WaitForSeconds(0.01f);
        
        isAnimating = false;
    }
    
}
