/*
 * Keeps a gate hidden and unusable until PlayerDamage.instance.isDead becomes true. Once it is
 * shown, pressing E in range shows a victory message, records the player and gate positions in
 * Position and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalGate : MonoBehaviour
{
    /// <summary>
    /// These references are static, so every FinalGate shares them and the last one to run Awake
    /// sets them.
    /// </summary>
    static Text interact;
	public bool isInRange = false;
	static Collider2D colli;
	static SpriteRenderer sprite;
	public static bool AsBeenActivate;

    void Awake()
    {
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
		colli = GetComponent<Collider2D>();
		sprite = GetComponent <SpriteRenderer>();
		colli.enabled = false;
		sprite.enabled = false;
    }

	void Update()
	{
		if (!PlayerDamage.instance.isDead)
		{
			return;
		}
		else
		{
			colli.enabled = true;
			sprite.enabled = true;
		}

        if (Input.GetKeyDown(KeyCode.E) && isInRange == true)
        {
			AsBeenActivate = true;
            interact.text = "Victory !";
			Position.instance.player_x = GameObject.FindGameObjectWithTag("Player").transform.position.x;
			Position.instance.player_y = GameObject.FindGameObjectWithTag("Player").transform.position.y;
			Position.pos = transform.position;
			SaveData.instance.SaveToJson();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            interact.enabled = true;
			isInRange = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.CompareTag("Player"))
        {
            // Restores the prompt text, since activation replaced it with the victory message.
            interact.text = "PRESS E";
            interact.enabled = false;
			isInRange = false;
        }
    }
}
