/*
 * Moves a spawned projectile horizontally in the player's facing direction, which is read once
 * when it starts. It is destroyed on hitting a wall, ice wall or enemy tag, or after a set
 * lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Arrow : MonoBehaviour {

	public bool isLaunched;
	
	private static SpriteRenderer ball1;
	private static SpriteRenderer ball2;

	public int speed = 16;
	public float duration = 2.5f;

	private Vector3 dir;

	private void Awake()
	{
	}

	private void OnCollisionEnter2D(Collision2D col)
	{

		if (col.transform.CompareTag("Wall") || col.transform.CompareTag("BallPic1") || col.transform.CompareTag("Wall2")
		    || col.transform.CompareTag("Enemy") || col.transform.CompareTag("Spiders") || col.transform.CompareTag("SpiderBoss")
		    || col.transform.CompareTag("IceWall") || col.transform.CompareTag("IceBoss"))
		{
			Destroy(gameObject);
		}
	}

	void Start () {
		
		
		// The facing sign sets both the travel direction and the sprite flip, and a facing of -1
		// mirrors both.
		dir = PlayerMovement.instance.isFlipped * Vector3.right;

		if (PlayerMovement.instance.isFlipped == -1) {
			GetComponent<SpriteRenderer>().flipX = true;
		} else {
			GetComponent<SpriteRenderer>().flipX = false;
		}

	}
	
	void Update () {

		StartCoroutine(Finish());
		
		// At speed 16 and duration 2.5, the arrow covers up to 40 world units.
		transform.Translate(dir * speed * Time.deltaTime, Space.World);
	}

	private IEnumerator Finish() {
		yield return new WaitForSeconds(duration);
		
		Destroy(gameObject);
	}
}
