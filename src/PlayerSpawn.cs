/*
 * At scene start, this restores a saved game. It triggers the fade-out, and if all six save files
 * exist under persistentDataPath, it freezes player movement and loads the JSON save. It then
 * copies the TimeForSave clock into the DayNightCycle on the Volume object, turns off
 * regeneration, and runs Wait to move the player. Invincibility is cleared whether or not a save
 * was found.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSpawn : MonoBehaviour
{
    void Start()
    {
        GameObject.FindGameObjectWithTag("FadeOut").GetComponent<Animator>().SetTrigger("SoloFadeOut");
        string inventoryPath = Application.persistentDataPath + "/InventoryData.json";
        string positionPath = Application.persistentDataPath + "/Position.json";
        string healthPath = Application.persistentDataPath + "/Health.json";
        string timePath = Application.persistentDataPath + "/Time.json";
        string dmgPath = Application.persistentDataPath + "/Damage.json";
        string chestPath = Application.persistentDataPath + "/Chest.json";

        // If any one of the six files is missing, the whole load is skipped, so a partial set
        // counts as no save.
        if (File.Exists(inventoryPath) && File.Exists(positionPath) && File.Exists(healthPath) && File.Exists(timePath) && File.Exists(dmgPath) && File.Exists(chestPath))
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().enabled = false;
            SaveData.instance.LoadFromJson();
            DayNightCycle day = GameObject.FindGameObjectWithTag("Volume").GetComponent<DayNightCycle>();
            day.seconds = TimeForSave.instance.seconds;
            day.mins = TimeForSave.instance.mins;
            day.hours = TimeForSave.instance.hours;
            day.days = TimeForSave.instance.days;
            day.Weight = TimeForSave.instance.Weight;
            PlayerDamage.instance.isRegen = false;

            StartCoroutine(Wait());
        }

        PlayerHealth.instance.isInvincible = false;
    }

    private IEnumerator Wait()
    {
        // Position.instance.scene holds a scene name, and a mismatch with the active scene
        // switches to that scene by name.
        if (SceneManager.GetActiveScene().name != Position.instance.scene)
        {
            SceneManager.LoadScene(Position.instance.scene);
        }

        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().enabled = false;

        // Movement is disabled first, the player is placed after 0.5 s, and the spawn marker
        // follows 1 s later, so the player cannot walk during the 1.5 s restore.
        yield return new WaitForSeconds(0.5f);
        GameObject.FindGameObjectWithTag("Player").transform.position = Position.pos;
        yield return new WaitForSeconds(1f);
        GameObject.FindGameObjectWithTag("PlayerSpawn").transform.position = Position.pos;

        // Movement returns only after both the player and the spawn marker sit at Position.pos.
        // Then immobilize is cleared on the PlayerMovement singleton.
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().enabled = true;

        Debug.Log("Loaded !!!!!!!!!!!");

        PlayerMovement.instance.immobilize = false;
    }
}
