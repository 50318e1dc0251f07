/*
 * Places this object beside the player each frame, lets the A key show or hide the sword tagged
 * W1, and plays a timed swing on left click. Starting a swing enables the sword's collider and
 * locks the player's facing. The swing coroutine turns this object 90 degrees and back, then waits
 * out the weapon's cooldown. It then clears the flags, so Update disables the collider and accepts
 * the next swing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon1 : MonoBehaviour {

	public static bool isFlipping;
	private int flip;

	public bool possessed;
	public bool equip;

	public bool isAttacking;
	public bool isAnimating;

	public float animationSpeed;

	private static GameObject sword;

	private void Awake() {
		
		sword = GameObject.FindGameObjectWithTag("W1");
		
		sword.GetComponent<SpriteRenderer>().enabled = false;
		sword.GetComponent<BoxCollider2D>().enabled = false;
	}

	private void Update() {

		if (PlayerHealth.instance.isDead) {
			
			equip = false;
			
		}
		
		Vector3 pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += .4f * PlayerMovement.instance.isFlipped;
		transform.position = pos;

		possessed = Inventory.Inventory.weapons[0].possessed;

		// Equipping needs slot 0 to be the selected weapon, but unequipping works with any
		// selection.
		if (possessed && PlayerDamage.actualWeapon == 0 && !equip && Input.GetKeyDown(KeyCode.A)) {

			equip = true;

		} else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {

			equip = false;
		}

		sword.GetComponent<SpriteRenderer>().enabled = equip;


		if (Input.GetMouseButton(0) && equip && !isAttacking) {
			
			isAttacking = true;
			flip = PlayerMovement.instance.isFlipped;
			isFlipping = true;
			sword.GetComponent<BoxCollider2D>().enabled = true;
		}

		if (isAttacking) {

			if (!isAnimating) {
				StartCoroutine(Animation());
			}

			// Reapplying the captured facing each frame stops the player turning mid-swing.
			if (isFlipping) {
				PlayerMovement.instance.isFlipped = flip;
			}
		} else {
			
			isFlipping = false;
			sword.GetComponent<BoxCollider2D>().enabled = false;
			
		}

	}

	IEnumerator Animation() {
		
		isAnimating = true;

		// Nine steps of -10 times flip add up to -90 times flip, and the +90 step below undoes
		// them.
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
		
		yield return new WaitForSeconds(Inventory.Inventory.weapons[0].damageRate);

		// A swing holds isAttacking for nine animationSpeed waits plus damageRate: at 0.05 and 0.5
		// that is 0.95 seconds.
		isAttacking = false;
		yield return new WaitForSeconds(0.01f);
		
		isAnimating = false;
	}
}
