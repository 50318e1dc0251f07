/*
 * Persists six singletons as separate JSON files under Application.persistentDataPath: Inventory,
 * Position, PlayerHealth, TimeForSave, PlayerDamage and ChestForSave. It can also read those files
 * back into the live objects or delete them. Each singleton is handled only when its instance is
 * non-null, so a scene lacking one neither saves nor loads it. Save, load and erase must use the
 * same file names for a round trip to work.
 */
using UnityEngine;
using System.IO;
using Photon.Pun;
using Inventory;

public class SaveData : MonoBehaviour
{
    [Tooltip("The Link between (the world) SaveData and others script, you can use it to call SaveToJson and LoadFromJson")]
    public static SaveData instance;

    /// <summary>
    /// Keeps the first SaveData as instance; a later one logs a warning and leaves instance
    /// unchanged, though the duplicate component itself stays alive.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'un instance de playerHealth dans la scène");
            return;
        }
        instance = this;
    }

    /// <summary>
    /// JsonUtility.ToJson writes the serializable fields of each component, and File.WriteAllText
    /// replaces any earlier file, so each call overwrites the last save rather than appending.
    /// </summary>
    public void SaveToJson()
    {
        if (Inventory.Inventory.instance != null)
        {
            string json = JsonUtility.ToJson(Inventory.Inventory.instance);
            string path = Application.persistentDataPath + "/InventoryData.json";
            Debug.Log(path);
            File.WriteAllText(path, json);
            Debug.Log("Saved");
        }
        // Checkpoints, doors and the final gate set player_x and player_y on Position before
        // calling SaveToJson, so the file holds the latest of those positions.
        if (Position.instance != null)
        {
            string json = JsonUtility.ToJson(Position.instance);
            string path = Application.persistentDataPath + "/Position.json";
            Debug.Log(path);
            File.WriteAllText(path, json);
            Debug.Log("Saved");
        }
        if (PlayerHealth.instance != null)
        {
            string json = JsonUtility.ToJson(PlayerHealth.instance);
            string path = Application.persistentDataPath + "/Health.json";
            Debug.Log(path);
            File.WriteAllText(path, json);
            Debug.Log("Saved");
        }
        if (TimeForSave.instance != null)
        {
            string json = JsonUtility.ToJson(TimeForSave.instance);
            string path = Application.persistentDataPath + "/Time.json";
            Debug.Log(path);
            File.WriteAllText(path, json);
            Debug.Log("Saved");
        }
        if (PlayerDamage.instance != null)
        {
            string json = JsonUtility.ToJson(PlayerDamage.instance);
            string path = Application.persistentDataPath + "/Damage.json";
            Debug.Log(path);
            File.WriteAllText(path, json);
            Debug.Log("Saved");
        }
        if (ChestForSave.instance != null)
        {
            string json = JsonUtility.ToJson(ChestForSave.instance);
            string path = Application.persistentDataPath + "/Chest.json";
            Debug.Log(path);
            File.WriteAllText(path, json);
            Debug.Log("Saved");
        }
    }

    /// <summary>
    /// FromJsonOverwrite writes the saved fields onto the existing instances instead of creating
    /// new objects, so references held elsewhere still point at the loaded data. If a file is
    /// missing, File.ReadAllText throws FileNotFoundException and the remaining blocks are skipped.
    /// SaveToJson must therefore have run first with the same singletons present.
    /// </summary>
    public void LoadFromJson()
    {
		if (Inventory.Inventory.instance != null)
		{
			var json = File.ReadAllText(Application.persistentDataPath + "/InventoryData.json"); // you can also use '\'
			JsonUtility.FromJsonOverwrite(json, Inventory.Inventory.instance);
			Debug.Log("Loaded");
		}
		if (Position.instance != null)
		{
			var json = File.ReadAllText(Application.persistentDataPath + "/Position.json"); // you can also use '\'
			JsonUtility.FromJsonOverwrite(json, Position.instance);
			Debug.Log("Loaded");
		}
		if (PlayerHealth.instance != null)
        {
            var json = File.ReadAllText(Application.persistentDataPath + "/Health.json"); // you can also use '\'
            JsonUtility.FromJsonOverwrite(json, PlayerHealth.instance);
            Debug.Log("Loaded");
        }
		if (TimeForSave.instance != null)
        {
            string path = Application.persistentDataPath + "/Time.json";
            var json = File.ReadAllText(path);
            Debug.Log(path);
            JsonUtility.FromJsonOverwrite(json, TimeForSave.instance);
            Debug.Log("Loaded");
        }
		if (PlayerDamage.instance != null)
		{
			string path = Application.persistentDataPath + "/Damage.json";
			var json = File.ReadAllText(path);
			Debug.Log(path);
			JsonUtility.FromJsonOverwrite(json, PlayerDamage.instance);
			Debug.Log("Loaded");
		}
		if (ChestForSave.instance != null)
        {
            string path = Application.persistentDataPath + "/Chest.json";
            var json = File.ReadAllText(path);
            Debug.Log(path);
			JsonUtility.FromJsonOverwrite(json, ChestForSave.instance);
            Debug.Log("Loaded");
        }
    }

    /// <summary>
    /// Deletes all six save files without checking instances; File.Delete does not throw when a
    /// path does not exist, so erasing before any save, or twice, completes without error.
    /// </summary>
    public void EraseJson()
    {    
        string path0 = Application.persistentDataPath + "/Chest.json";
        string path1 = Application.persistentDataPath + "/Damage.json";
        string path2 = Application.persistentDataPath + "/Time.json";
        string path3 = Application.persistentDataPath + "/Health.json";
        string path4 = Application.persistentDataPath + "/Position.json";
        string path5 = Application.persistentDataPath + "/InventoryData.json";
        File.Delete(path0);
        File.Delete(path1);
        File.Delete(path2);
        File.Delete(path3);
        File.Delete(path4);
        File.Delete(path5);
    }
}
