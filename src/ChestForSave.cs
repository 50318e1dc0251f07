/*
 * Keeps ten open flags, reset to false on wake, and caches every Chest-tagged object in a static
 * array; the first instance to wake becomes the static instance, and later ones only log a
 * warning.
 */
using UnityEngine;

public class ChestForSave : MonoBehaviour
{
    public bool[] open = new bool[10];

    public static GameObject[] chests;
    public static ChestForSave instance;

    void Awake()
    {
        chests = GameObject.FindGameObjectsWithTag("Chest");
        open = new bool[10];
        for(int i = 0; i < open.Length; i++)
        {
            open[i] = false;
        }
        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'une instance de position dans la scène");
        }
        else
        {
            instance = this;
        }
    }
}
