/*
 * Turns the object each frame so that its local x axis points at the Player-tagged object.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
   public Transform objectToLookAt;


    void Awake() 
    {
        objectToLookAt = GameObject.FindGameObjectWithTag("Player").transform;
    }

   private void Update() {
        float x1 = transform.position.x;
        float y1 = transform.position.y;
        float x2 = objectToLookAt.position.x;
        float y2 = objectToLookAt.position.y;
        // Atan only covers plus or minus 90 degrees, so 180 is added when the target lies to the
        // left.
        double theta = System.Math.Atan((y1 - y2)/(x1 - x2));
        theta = theta * (180 / System.Math.PI);
        if (x1 - x2 > 0)
            theta += 180;
        transform.rotation = Quaternion.Euler(0, 0, (float)theta);
   }
}
