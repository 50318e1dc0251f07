/*
 * Keeps a bow and a display arrow above the local player and fires networked arrows on left click
 * while the bow is equipped. Awake hides both scene objects and disables the display arrow's
 * collider and MArrow. Update positions them, mirrors possession from inventory slot 3 and toggles
 * visibility with A.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MWeapon4 : MonoBehaviour
{
    public bool possessed;
    public bool equip;
    /// <summary>
    /// The field is static, so the cooldown is shared by every MWeapon4 instance.
    /// </summary>
    public static bool isAttacking;

    static GameObject bow;
    static GameObject arrow;

    private void Awake() {
        bow = GameObject.FindGameObjectWithTag("W4");
        bow.GetComponent<SpriteRenderer>().enabled = false;
        arrow = GameObject.FindGameObjectWithTag("Arrow");
        if (arrow == null) {
            Debug.Log("arrow de merde");
        }
        arrow.GetComponent<SpriteRenderer>().enabled = false;
        arrow.GetComponent<BoxCollider2D>().enabled = false;
        arrow.GetComponent<MArrow>().enabled = false;
    }

    void Update() {
        Vector3 pos = MPlayerManager.LocalPlayerInstance.GetComponent<Transform>().position;
        pos.y += 0.8f;
        pos.x += 0.4f * MPlayerMovement.instance.isFlipped;
        bow.transform.position = pos;
        arrow.transform.position = pos;

        possessed = Inventory.MInventory.weapons[3].possessed;
        if (possessed && PlayerDamage.actualWeapon == 3 && !equip && Input.GetKeyDown(KeyCode.A)) {
            equip = true; 
        }
        else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
            equip = false;
        }
        bow.GetComponent<SpriteRenderer>().enabled = equip;  
        arrow.GetComponent<SpriteRenderer>().enabled = equip;

        if (Input.GetMouseButton(0) && equip == true && !isAttacking) {
            isAttacking = true;
            // Delay clears isAttacking after the slot's damageRate, so holding the button fires
            // one arrow per cooldown.
            StartCoroutine(Delay());

            // The clone spawns at this component's own position, and only the clone gets MArrow
            // and a collider enabled.
            var clone = Photon.Pun.PhotonNetwork.Instantiate("Arrow", transform.position, Quaternion.identity, 0);
            clone.GetComponent<MArrow>().enabled = true;
            clone.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    IEnumerator Delay() {
        yield return new WaitForSeconds(Inventory.MInventory.weapons[3].damageRate);
        isAttacking = false;      
    }
}
