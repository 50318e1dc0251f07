/*
 * Marks every object listed in objects to survive scene loads when Awake runs.
 */
using UnityEngine;

public class DontDestroyOnScene : MonoBehaviour
{
   public GameObject[] objects;

   private void Awake()
   {
        foreach (GameObject obj in objects)
        {
            DontDestroyOnLoad(obj);
        }
   }
}
