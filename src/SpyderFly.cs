/*
 * Hides this sprite once no object tagged Spiders is left in the scene.
 */
using UnityEngine;

public class SpyderFly : MonoBehaviour
{
    void Update()
    {
        if(GameObject.FindGameObjectsWithTag("Spiders").Length == 0)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
