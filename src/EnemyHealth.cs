/*
 * Tracks an enemy's hit points. Damage is taken from the player's weapon table, chosen by the tag
 * of whatever hits the enemy, and each hit flashes the sprite. The enemy object is destroyed once
 * health reaches zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHealth : MonoBehaviour {

	[Header("Graphics")]
	public SpriteRenderer graphics;
	
	[Header("Values")]
	public int maxHealth = 4;
	public int currentHealth = 1;

	public bool invincible;

	void Start () {
		currentHealth = maxHealth;
	}
	
	void Update(){

		if (currentHealth <= 0){
			Destroy(transform.gameObject);
		}
	}
	
	public void TakeDamage(int damage) {

		// Negative damage is ignored, and invincibility blocks the loss, but the flash still
		// plays.
		if (!invincible && damage >= 0) {
			currentHealth -= damage;
		}
		
		StartCoroutine(DamageFlash());
	}
	
	public IEnumerator DamageFlash() {
		
		graphics.color = new Color(1, 1, 1, 0);
		yield return new WaitForSeconds(0.1f);
		
		graphics.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(0.1f);
		
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		if (col.transform.CompareTag("FireBall")){
			TakeDamage(PlayerDamage.fireballDamage);
		}
		
		// Tags W1, W2, W3 and W5 map to weapon slots 0, 1, 2 and 4, and arrows use slot 3.
		if (col.collider.CompareTag("W1")){
			TakeDamage(Inventory.Inventory.weapons[0].damage);
		}
		if (col.collider.CompareTag("W2")){
			TakeDamage(Inventory.Inventory.weapons[1].damage);
		}
		if (col.collider.CompareTag("W3")){
			TakeDamage(Inventory.Inventory.weapons[2].damage);
		}
		if (col.collider.CompareTag("W5")){
			TakeDamage(Inventory.Inventory.weapons[4].damage);
		}
		
		if (col.collider.CompareTag("Arrow")){
			TakeDamage(Inventory.Inventory.weapons[3].damage);
		}
	}
}
