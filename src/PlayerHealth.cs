/*
 * Holds the player's hit points and armor, and drives the heart display, armor text and death
 * animation from them every frame. Damage goes first to a one-hit shield flag, then to armor, then
 * to health. Any hit that leaves the player alive starts a timed invincibility window during which
 * the sprite blinks. The first instance to wake becomes the shared instance that other scripts
 * read.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour {

	public int currentHealth;
	public int maxHealth = 6;
	public bool isInvincible;

	private static readonly int IsDead = Animator.StringToHash("isDead");
	public bool isDead;

	private static SpriteRenderer graphics;

	public int armor;
	private static Text armorText;
	
	public bool invincible;
	public float invincibleTime;

	public bool reborn;

	private static Health health;


	public static PlayerHealth instance;

	private void Awake()
	{
		graphics = GameObject.FindGameObjectWithTag("Player").GetComponent<SpriteRenderer>();
		armorText = GameObject.FindGameObjectWithTag("ArmorText").GetComponent<Text>();
		health = GameObject.FindGameObjectWithTag("Health").GetComponent<Health>();
		currentHealth = maxHealth;
		
		// A later instance logs a warning and leaves the first one as instance, though the static
		// references above have already been overwritten.
		if (instance != null)
		{
			Debug.LogWarning("Il y a plus d'un instance de playerHealth dans la scène");
			return;
		}
		
		instance = this;
	}

	void Start () {
		health.SetBaseHealth(maxHealth);
	}

	void Update(){

		// Health is capped at 6, not at maxHealth.
		if (currentHealth > 6) {
			currentHealth = 6;
		}
		
		if (currentHealth <= 0) {
			isDead = true;
			GetComponent<Animator>().SetBool(IsDead, true);
		}
		
		GetComponent<Animator>().SetBool(IsDead, isDead);

		if (armorText != null) {
			armorText.text = armor.ToString();
		}
		health.SetHealth(currentHealth);

		if (Input.GetKeyDown(KeyCode.H)) {

			TakeDamage(1);
		}

		if (Input.GetKeyDown(KeyCode.G) && !isDead) {
			
			GainHp(1);
			
		}
	}

	public void GainHp(int hp) {

		if (!isDead) {

			currentHealth += hp;
		}
	}

	public void TakeDamage(int damage) {

		if (!isInvincible && !isDead) {

			if (invincible) {
				invincible = false;
			} else if (armor > 0){
				
				// Armor absorbs damage and any overflow reaches health: armor 1 hit for 3 leaves
				// armor at -2, so health drops by 2 and armor resets to 0.
				armor -= damage;
				if (armor < 0) {
					currentHealth += armor;
					armor = 0;
				}
				
			} else{
				
				currentHealth -= damage;
			}

			// A fatal hit skips the invincibility window.
			if (currentHealth <= 0) return;
			
			isInvincible = true;
		
		
			StartCoroutine(InvincibilityFlash());
			StartCoroutine(HandleInvincibilityDelay(invincibleTime));

		}
	}
	
	public void TakeTrueDamage(int damage) {

		if (!isDead) {

			currentHealth -= damage;
			if (currentHealth <= 0) return;

			// A window still running is replaced, not cut short by its own end.
			StopAllCoroutines();
			isInvincible = true;
		
		
			StartCoroutine(InvincibilityFlash());
			StartCoroutine(HandleInvincibilityDelay(invincibleTime));

		}
	}
	
	public IEnumerator InvincibilityFlash() {

		while (isInvincible) {
			
			graphics.color = new Color(1, 1, 1, 0);
			yield return new WaitForSeconds(0.1f);
		
			graphics.color = new Color(1, 1, 1, 1);
			yield return new WaitForSeconds(0.1f);

		}
	}

	public IEnumerator HandleInvincibilityDelay(float time) {

		yield return new WaitForSeconds(time);
		isInvincible = false;

	}
}
