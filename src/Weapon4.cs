/*
 * Keeps a bow and a template arrow, found by tags W4 and Arrow, above the player and shows both
 * while equipped. A left click fires by cloning the template with its Arrow script and collider
 * switched on. A Delay coroutine holds isAttacking for the weapon's damageRate, which limits the
 * fire rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon4 : MonoBehaviour {

	public bool possessed;
	public bool equip;

	public bool isAttacking;

	private static GameObject bow;
	private static GameObject arrow;

	private void Awake() {
		
		bow = GameObject.FindGameObjectWithTag("W4");
		bow.GetComponent<SpriteRenderer>().enabled = false;

		arrow = GameObject.FindGameObjectWithTag("Arrow");

		if (arrow == null) {
			Debug.Log("arrow de merde");
		}

		// The template's Arrow script and collider stay off so it neither flies nor hits; only
		// clones get them.
		arrow.GetComponent<SpriteRenderer>().enabled = false;
		arrow.GetComponent<BoxCollider2D>().enabled = false;
		arrow.GetComponent<Arrow>().enabled = false;

	}
	
	// Update is called once per frame
	private void Update () {

		if (PlayerHealth.instance.isDead) {
			
			equip = false;
			
		}


		Vector3 pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		pos.y += .8f;
		pos.x += .4f * PlayerMovement.instance.isFlipped;
		bow.transform.position = pos;
		arrow.transform.position = pos;

		possessed = Inventory.Inventory.weapons[3].possessed;

		if (possessed && PlayerDamage.actualWeapon == 3 && !equip && Input.GetKeyDown(KeyCode.A)) {
			
			equip = true;
			
		} else if (possessed && equip && Input.GetKeyDown(KeyCode.A)) {
			
			equip = false;
		}

		bow.GetComponent<SpriteRenderer>().enabled = equip;
		arrow.GetComponent<SpriteRenderer>().enabled = equip;

		if (Input.GetMouseButton(0) && equip && !isAttacking) {
			
			isAttacking = true;

			StartCoroutine(Delay());
			GameObject clone = Instantiate(arrow);
			// The clone starts at this object's own position, and its Arrow script reads the
			// player's facing when it starts.
			clone.transform.position = transform.position;
			clone.GetComponent<Arrow>().enabled = true;
			clone.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	private IEnumerator Delay() {
		yield return new WaitForSeconds(Inventory.Inventory.weapons[3].damageRate);
		
		isAttacking = false;
	}
}
