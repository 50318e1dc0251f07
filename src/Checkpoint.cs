/*
 * Loops a checkpoint through three sprites and reacts when the player stands in its trigger and
 * presses E. It then moves the PlayerSpawn object and the Position record to its own position,
 * heals the player by 6 and saves all data a second later. The trigger callbacks set isInRange and
 * show or hide the shared InteractUI prompt that Update reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Checkpoint : MonoBehaviour
{
	public Transform playerSpawn;
	public List<Sprite> sprites;
	PlayerHealth player;
	public float freq;
	private bool isInRange;
	private Text interact;
	bool isAnimating;
	
	void Awake()
	{
		playerSpawn = GameObject.FindGameObjectWithTag("PlayerSpawn").transform;
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>();
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
	}
		
    void Update()
    {
		// isAnimating lets only one Animation coroutine run at a time; Animation clears it after
		// its last frame, so the next Update starts a new cycle.
		if (isAnimating == false)
		{
			isAnimating = true;
			StartCoroutine(Animation());
		}
		if (isInRange == true && Input.GetKeyDown(KeyCode.E))
		{
			playerSpawn.position = transform.position;
			Position.instance.player_x = transform.position.x;
			Position.instance.player_y = transform.position.y;
			player.GainHp(6);
			interact.enabled = false;
			StartCoroutine(Wait());
        }
    }
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			interact.enabled = true;
			isInRange = true;
		}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			interact.enabled = false;
			isInRange = false;
		}
	}
	
	IEnumerator Wait()
	{
		yield return new WaitForSeconds(1f);
		SaveData.instance.SaveToJson();
	}
    IEnumerator Animation()
    {
         SpriteRenderer sprite = GetComponent<SpriteRenderer>();
         // sprites needs at least three entries, and each is shown for freq seconds, so one cycle
         // lasts 3 × freq.
         sprite.sprite = sprites[0];
         yield return new WaitForSeconds(freq);
         sprite.sprite = sprites[1];
         yield return new WaitForSeconds(freq);
         sprite.sprite = sprites[2];
         yield return new WaitForSeconds(freq);
         isAnimating = false;
    }
}
