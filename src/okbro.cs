/*
 * Each frame, hides ui while the Shop-tagged object's Shop component is disabled.
 */
using UnityEngine;

public class okbro : MonoBehaviour
{
    public GameObject ui;
    
    void Update()
    {
        if(!GameObject.FindGameObjectWithTag("Shop").GetComponent<Shop>().enabled) {
            ui.SetActive(false);
        }
    }
}
