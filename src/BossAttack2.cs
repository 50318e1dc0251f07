/*
 * Moves the boss laser. While Boss1.isLaserLaunching is clear, the laser sits on the boss and
 * records the player's position. Once the flag is set, the laser becomes visible and solid and
 * flies toward the recorded point. Reaching that point, or hitting the player, a fireball or a
 * wall, clears the shared flag so the laser goes back to waiting.
 */
using UnityEngine;

public class BossAttack2 : MonoBehaviour
{
    public int damage;
    public int bulletSpeed;
    public bool isLaunched;
    private Vector3 pos;
    public bool launched;

    private static Transform laser;
    private static SpriteRenderer spriteLaser;
    private static Collider2D colLaser;



    void Awake() 
    {
        laser = transform;
        spriteLaser = GetComponent<SpriteRenderer>();
        colLaser = GetComponent<Collider2D>();
        colLaser.enabled = false;
        spriteLaser.enabled = false;


    }

    void Update()
    {
        isLaunched = Boss1.isLaserLaunching;

        float x1 = transform.position.x;
        float y1 = transform.position.y;
        float x2 = pos.x;
        float y2 = pos.y;
        // This uses the same aiming as Rotate, but toward the recorded point, and is reapplied
        // every frame.
        double theta = System.Math.Atan((y1 - y2) / (x1 - x2));
        theta = theta * (180 / System.Math.PI);
        if (x1 - x2 > 0)
            theta += 180;
        transform.rotation = Quaternion.Euler(0, 0, (float)theta);

        if (isLaunched) 
        {
            colLaser.enabled = true;
            spriteLaser.enabled = true;
            // The shot ends within 0.3 units of pos, which stays fixed once the laser is launched.
            if (Vector3.Distance(laser.position, pos) < 0.3f) 
            {
                Boss1.isLaserLaunching = false;
                launched = false;
                return;
            }
            Vector3 posMove = pos - laser.position;
            posMove *= 10;
            
            if (!launched) {
                transform.Rotate(0, 0,  Vector3.Angle(transform.position, pos));
                launched = true;
            }

            // The direction is a world-space one, so it is applied in world space.
            laser.Translate(posMove.normalized * bulletSpeed * Time.deltaTime, Space.World);
        } 
        else 
        {
            // This is recorded every idle frame, so the laser targets where the player was on the
            // last frame before launch, not where the player is now.
            pos = GameObject.FindGameObjectWithTag("Player").transform.position;
            laser.position = GameObject.FindGameObjectWithTag("Boss1").transform.position;
        }
    }
    void OnCollisionEnter2D(Collision2D col) 
    {
        if (col.collider.CompareTag("Player")) 
        {
            PlayerHealth.instance.TakeDamage(damage);
            launched = false;
            Boss1.isLaserLaunching = false;
        }  
        if (col.collider.CompareTag("FireBall")) 
        {
            launched = false;
            Boss1.isLaserLaunching = false;
        }  
        if (col.collider.CompareTag("Wall")) 
        {
            launched = false;
            Boss1.isLaserLaunching = false;
        }        
    }

}
