/*
 * Draws a shield on the player that the 1 key starts. While it is up, PlayerHealth is invincible
 * and manaCost is charged every shieldDuration seconds, until mana runs short or the key is
 * pressed again.
 */
using UnityEngine;
using System.Collections;

public class Shield : MonoBehaviour
{
	public float angle1 = 0;
	public float animation = 0;
	public bool isShielding = false;
	public bool activated = false;
	public float shieldDuration;
	public int manaCost;

	void Awake()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}

	void Update()
	{
		Vector3 position = new Vector3(GameObject.FindGameObjectWithTag("Player").transform.position.x, GameObject.FindGameObjectWithTag("Player").transform.position.y);
		transform.position = position;

		if (isShielding == false)
		{
			GetComponent<SpriteRenderer>().enabled = false;
		}

		// While shielding, a new Rotation coroutine starts every frame, and each one turns the
		// shield by angle1 once after animation seconds.
		if (isShielding == true)
		{
			PlayerHealth.instance.isInvincible = true;

			GetComponent<SpriteRenderer>().enabled = true;
			StartCoroutine(Rotation());
		}

		// activated stays true while a Shielding cycle runs, so the key cannot start a second one;
		// pressing it during a shield reaches the next block instead.
		if (Input.GetKeyDown(KeyCode.Alpha1) && PlayerDamage.instance.mana >= manaCost && activated == false)
		{
			activated = true;
			StartCoroutine(Shielding());
		}

		if (Input.GetKeyDown(KeyCode.Alpha1) && isShielding == true)
		{
			isShielding = false;
			StartCoroutine(RemoveShield());
			isShielding = false;
			if (PlayerDamage.instance.mana >= manaCost)
			{
				PlayerDamage.instance.mana -= manaCost;
			}
		}
	}

	IEnumerator Shielding()
	{
		activated = true;
		yield return new WaitForSeconds(0.2f);
		isShielding = true;
		yield return new WaitForSeconds(shieldDuration);
		// Example with manaCost 5 and mana 12: the first cycle ends paying 5 (7 left), the second
		// pays 5 (2 left), and the third finds 2 < 5 and drops the shield.
		if (PlayerDamage.instance.mana >= manaCost && isShielding == true)
		{
			PlayerDamage.instance.mana -= manaCost;
			activated = false;
		}
		else
		{
			isShielding = false;
			PlayerHealth.instance.isInvincible = false;
			activated = false;
		}
		if (isShielding == true)
		{
			StartCoroutine(Shielding());
		}

	}

	public IEnumerator RemoveShield()
	{
		yield return new WaitForSeconds(0.3f);
		PlayerHealth.instance.isInvincible = false;
		isShielding = false;
	}

	IEnumerator Rotation()
	{
		yield return new WaitForSeconds(animation);
		transform.Rotate(new Vector3(0f, 0f, angle1));
	}
}
