/*
 * Acts as a scene door: when the player is in its trigger and presses E, it records the target
 * scene and its own position and resets chest and isDead state. It then saves, fades out and loads
 * sceneName 1.5 seconds later. instance points to the last LoadSpecificScene to run Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class LoadSpecificScene : MonoBehaviour
{
    public string sceneName;
    public Animator fadeSystem; //[SerializeField] is an alternative to public, 
    PlayerMovement player;
    Text interact;
    public GameObject portal1;
    bool isInRange;
    public bool isChange;

    public static LoadSpecificScene instance;

    public void Awake()
    {
        fadeSystem = GameObject.FindGameObjectWithTag("FadeSystem").GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        instance = this;
	}

    void Update()
    {
        // isChange goes true inside loadNextScene and nothing in this class clears it, so one door
        // starts at most one transition.
        if (isInRange && !isChange && Input.GetKeyDown(KeyCode.E))
        {
            interact.enabled = false;
            player.horizontalMovement = 0;
            StartCoroutine(loadNextScene());
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player")) // CompareTag for compare the tag, here the tag player
        {
            interact.enabled = true;
            isInRange = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            interact.enabled = false;
            isInRange = false;
        }
    }
    public IEnumerator loadNextScene()// IEnumerator for perform actions with time delay (here is the updating action)
    {
        Position.instance.scene = sceneName;
        GameObject.FindGameObjectWithTag("PlayerSpawn").transform.position = transform.position;
        Position.instance.player_x = transform.position.x;
        Position.instance.player_y = transform.position.y;
        // All chest open flags are cleared before SaveToJson runs, so the saved chest data starts
        // fresh for the next scene.
        for (int i = 0; i < ChestForSave.instance.open.Length; i++)
        {
            ChestForSave.instance.open[i] = false;
        }
        PlayerDamage.instance.isDead = false;
        isChange = true;
        SaveData.instance.SaveToJson();
        player.immobilize = true;
        GameObject.FindGameObjectWithTag("FadeOut").GetComponent<Animator>().SetTrigger("SoloFadeOut");
        // The 1.5 s wait lets the SoloFadeOut animation play before the scene is replaced.
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(sceneName);
    }
}
