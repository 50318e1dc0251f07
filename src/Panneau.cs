/*
 * Shows a sign's message. While the player stands in its trigger the interact prompt appears, E
 * swaps it for txt in the shared sign text, and leaving hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panneau : MonoBehaviour
{
    /// <summary>
    /// Both Text fields are static and shared by all signs, so each sign writes its own txt into
    /// the same label.
    /// </summary>
    private static Text interact;
    private static Text texte;
    public bool isInRange;
    public string txt;
    void Awake()
    {
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        texte = GameObject.FindGameObjectWithTag("TextPanneau").GetComponent<Text>();

        texte.enabled = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E) && isInRange)
        {
            interact.enabled = false;
            texte.text = txt;
            texte.enabled = true;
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
            texte.enabled = false;
            interact.enabled = false;
            isInRange = false;
        }
       
    }
}
