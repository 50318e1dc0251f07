using UnityEngine;

/// <summary>
/// Beam fired by the parent MobSorcier. It locks onto the player's position at launch and travels
/// there.
/// </summary>
public class MobLaser : MonoBehaviour
{
    public int damage;
    public int bulletSpeed;

    public bool isLaunched;
    public bool launched;

    Transform laser;
    SpriteRenderer spriteLaser;
    Collider2D colLaser;

    private Vector3 pos;

    void Awake()
    {

        //Find components
        laser = transform;
        spriteLaser = this.gameObject.GetComponent<SpriteRenderer>();
        colLaser = this.gameObject.GetComponent<Collider2D>();

        colLaser.enabled = false;
        spriteLaser.enabled = false;

        //Getting target
        pos = GameObject.FindGameObjectWithTag("Player").transform.position;
       
    }

    // Update is called once per frame
    void Update()
    {
        //Going to the target
        isLaunched = transform.parent.GetComponent<MobSorcier>().isLaserLaunching;

        //Rotation of the bullet
        float x1 = this.transform.position.x;
        float y1 = this.transform.position.y;
        float x2 = pos.x;
        float y2 = pos.y;

        // Atan of the slope only spans -90 to 90 degrees. The +180 below covers targets to the
        // left. Example: laser (2,0), target (0,0) gives atan(0) = 0, then 180, pointing left.
        double angle = System.Math.Atan(
            (y1 - y2) /
            (x1 - x2)
        );

        angle = angle * 180 / System.Math.PI;

        if (x1 - x2 > 0) {
            angle = angle + 180;
        }
        
        transform.rotation = Quaternion.Euler(0f, 0f, (float) angle);
        

        if(isLaunched) { 

            colLaser.enabled = true;
            spriteLaser.enabled = true;

            //Stop the laser once it has reached the target position
            if (Vector3.Distance(laser.position, pos) < 0.3f) {
                transform.parent.GetComponent<MobSorcier>().isLaserLaunching = false;
                isLaunched = false;
            } else {

                //Calculating the direction to take
                Vector3 direction = pos - laser.position;

                //Switch the rotation in the direction
                if(!launched) {
                    transform.Rotate(0f, 0f, Vector3.Angle(this.transform.position, pos));
                    launched = true;
                }

                //Calcul from the stock position of the player
                laser.Translate(direction.normalized * bulletSpeed * Time.deltaTime, Space.World);
            }
        }else {
            //To Refresh the target position when the laser is not launched
            pos = GameObject.FindGameObjectWithTag("Player").transform.position;
            laser.position = transform.parent.position;
                 
            spriteLaser.enabled = false;
            colLaser.enabled = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D col) {
        //If collide with target
        if(col.collider.CompareTag("Player")) {
            PlayerHealth.instance.TakeDamage(damage);

            launched = false;
            isLaunched = false;
            transform.parent.GetComponent<MobSorcier>().isLaserLaunching = false;
        }

        if(col.collider.CompareTag("FireBall")) {
            launched = false;
            isLaunched = false;
            transform.parent.GetComponent<MobSorcier>().isLaserLaunching = false;
        }

        if(col.collider.CompareTag("Wall")) {
            launched = false;
            isLaunched = false;
            transform.parent.GetComponent<MobSorcier>().isLaserLaunching = false;
        }
    }
}
