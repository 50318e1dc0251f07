/*
 * Spins the object angle1 degrees per frame around z while following the boss.
 */
using UnityEngine;

public class bossSpin : MonoBehaviour
{
    public int angle1;

    private void Update() {
       transform.Rotate(new Vector3(0, 0, angle1));
       transform.position = GameObject.FindGameObjectWithTag("Boss1").transform.position; 
    }
}
