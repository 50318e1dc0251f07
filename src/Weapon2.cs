/*
 * Places this object 1.8 units opposite the player's facing each frame, lets the A key show or
 * hide the spear tagged W2, and plays a thrust on left click. Starting a thrust enables the
 * spear's collider, sets the shared isFlipping flag and locks the player's facing. While that flag
 * is set, Update stops positioning the object, and the thrust coroutine moves it instead in
 * thirteen timed steps that track the player's current position. After the cooldown, the coroutine
 * clears isAttacking, which lets Update disable the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon2 : MonoBehaviour {

	public bool possessed;
	public bool equip;

	public bool isAttacking;
	public bool isAnimating;

	public float animationSpeed;

	public static bool isFlipping;
	private int flip;

	private static GameObject spear;

	private void Awake() {
		
		spear = GameObject.FindGameObjectWithTag("W2");
		
		spear.GetComponent<SpriteRenderer>().enabled = false;
		spear.GetComponent<BoxCollider2D>().enabled = false;
	}
	
	// Update is called once per frame
	private void Update () {

		if (PlayerHealth.instance.isDead) {
			
			equip = false;
			
		}
		
		Vector3 pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.8f * PlayerMovement.instance.isFlipped;
		// While a thrust runs the coroutine owns the position, so Update must not reset it to the
		// rest offset.
		if (!isFlipping) {
			transform.position = pos;
		}
		

		possessed = Inventory.Inventory.weapons[1].possessed;

		// Equipping needs slot 1 selected, but unequipping does not check the selection.
		if (possessed && PlayerDamage.actualWeapon == 1 && !equip && Input.GetKeyDown(KeyCode.A)) {
			
			equip = true;
			
		} else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
 			
			equip = false;
		}

		spear.GetComponent<SpriteRenderer>().enabled = equip;


		if (Input.GetMouseButton(0) && equip && !isAttacking) {
			isAttacking = true;
			isFlipping = true;
			flip = PlayerMovement.instance.isFlipped;
			spear.GetComponent<BoxCollider2D>().enabled = true;
		}

		if (isAttacking) {

			if (!isAnimating) {
				StartCoroutine(Animation());
			}

			// Holding the captured facing keeps the thrust's direction fixed even if the player
			// tries to turn.
			if (isFlipping) {
				PlayerMovement.instance.isFlipped = flip;
			}
		} else {
			
			isFlipping = false;
			spear.GetComponent<BoxCollider2D>().enabled = false;
			
		}
	}

	IEnumerator Animation() {
		
		isAnimating = true;
		
		// With flip 1, the x offset climbs from -1.8 in 0.15 steps to -0.45, then goes to -0.1,
		// 0.1 and 0.2. The spear ends 2 units from where it started, toward the side opposite its
		// rest offset.
		Vector3 pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.8f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		// Each step rereads the player's position, so the thrust follows a moving player.
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.65f * flip;
		transform.position = pos;

		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.5f * flip;
		transform.position = pos;

		yield return new WaitForSeconds(animationSpeed);

		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.35f * flip;
		transform.position = pos;
			
		yield return new WaitForSeconds(animationSpeed);

		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.2f * flip;
		transform.position = pos;
				
		yield return new WaitForSeconds(animationSpeed);

		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -1.05f * flip;
		transform.position = pos;

		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -.9f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -.75f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -.6f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -.45f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += -.1f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += .1f * flip;
		transform.position = pos;
		
		yield return new WaitForSeconds(animationSpeed);
		
		pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += -.5f;
		pos.x += .2f * flip;
		transform.position = pos;

		yield return new WaitForSeconds(animationSpeed);

		// Clearing isFlipping here frees the player's facing and lets Update snap the spear back
		// to its rest offset next frame. Update does not switch the collider off until isAttacking
		// clears below.
		isFlipping = false;
		
		yield return new WaitForSeconds(Inventory.Inventory.weapons[1].damageRate);
		
		isAttacking = false;
		yield return new WaitForSeconds(0.01f);
		isAnimating = false;
	}
}
