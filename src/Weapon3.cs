/*
 * Places this object beside the player each frame, lets the A key show or hide the knife tagged
 * W3, and plays a timed slash on left click. A slash enables the knife's collider and pins the
 * player's facing to the value captured at its start. The coroutine turns this object through 90
 * degrees and back and waits the weapon's damageRate cooldown. It then clears isAttacking, so
 * Update disables the collider and accepts another click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon3 : MonoBehaviour {

	public bool possessed;
	public bool equip;

	public bool isAttacking;
	public bool isAnimating;

	public float animationSpeed;

	public static bool isFlipping;
	private int flip;

	private static GameObject knife;

	private void Awake() {
		
		knife = GameObject.FindGameObjectWithTag("W3");
		
		knife.GetComponent<SpriteRenderer>().enabled = false;
		knife.GetComponent<BoxCollider2D>().enabled = false;
	}
	
	// Update is called once per frame
	private void Update () {

		if (PlayerHealth.instance.isDead) {
			
			equip = false;
			
		}
		
		Vector3 pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += .4f * PlayerMovement.instance.isFlipped;
		transform.position = pos;

		possessed = Inventory.Inventory.weapons[2].possessed;

		// Equipping requires slot 2 to be the selected weapon, but unequipping ignores the
		// selection.
		if (possessed && PlayerDamage.actualWeapon == 2 && !equip && Input.GetKeyDown(KeyCode.A)) {
			
			equip = true;
			
		} else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
			
			equip = false;
		}

		knife.GetComponent<SpriteRenderer>().enabled = equip;


		// GetMouseButton is true while the button is held, so holding it starts a new slash as
		// soon as the previous one clears isAttacking.
		if (Input.GetMouseButton(0) && equip && !isAttacking) {
			isAttacking = true;
			isFlipping = true;
			flip = PlayerMovement.instance.isFlipped;
			knife.GetComponent<BoxCollider2D>().enabled = true;
		}

		if (isAttacking) {

			if (!isAnimating) {
				StartCoroutine(Animation());
			}

			if (isFlipping) {
				PlayerMovement.instance.isFlipped = flip;
			}
		} else {
			
			isFlipping = false;
			knife.GetComponent<BoxCollider2D>().enabled = false;
			
		}

	}
	IEnumerator Animation() {
		isAnimating = true;

		// With flip -1 each step turns +10 degrees, which mirrors the slash for the other facing.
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

		// Undoes the nine steps, returning this object to its starting angle.
		transform.Rotate(Vector3.forward, 90 * flip);
		
		isFlipping = false;
		
		yield return new WaitForSeconds(Inventory.Inventory.weapons[2].damageRate);
		

		isAttacking = false;
		yield return new WaitForSeconds(0.01f);
		isAnimating = false;
	}
}
