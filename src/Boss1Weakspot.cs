/*
 * Tracks the boss's hit points, which drop when the player's projectile and weapon tags collide
 * with it. Each frame the health bar and name label are shown only while Boss1 reports the player
 * inside the arena. When hit points reach zero or the player-damage death flag is set, the bar is
 * hidden, the HandSpinner object is destroyed and that flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss1Weakspot : MonoBehaviour
{
    public static bool isDead;
    public int bossHp = 24;
    private static Slider slider;
    private static GameObject health;
    public string name;
    private static Text bossName;

    private void Awake() 
    {
        slider = GameObject.FindGameObjectWithTag("BossHealth").GetComponent<Slider>(); 
        // The bar's maximum is the starting hit points from the inspector, 24 by default.
        slider.maxValue = bossHp;
        health = GameObject.FindGameObjectWithTag("BossHealth");
        bossName = GameObject.FindGameObjectWithTag("BossName").GetComponent<Text>();
    }

    void OnCollisionEnter2D(Collision2D col) 
    {
        if (col.collider.CompareTag("FireBall")) 
        {
            bossHp -= PlayerDamage.fireballDamage;
        }
         // W1, W2, W3, Arrow and W5 read weapon slots 0, 1, 2, 3 and 4 respectively.
         if (col.collider.CompareTag("W1")) 
        {
            bossHp -= Inventory.Inventory.weapons[0].damage;
        }
         if (col.collider.CompareTag("W2")) 
        {
            bossHp -= Inventory.Inventory.weapons[1].damage;
        }
         if (col.collider.CompareTag("W3")) 
        {
            bossHp -= Inventory.Inventory.weapons[2].damage;
        }
         if (col.collider.CompareTag("W5")) 
        {
            bossHp -= Inventory.Inventory.weapons[4].damage;
        }
        if (col.collider.CompareTag("Arrow")) 
        {
            bossHp -= Inventory.Inventory.weapons[3].damage;
        }
    }

    void Update() 
    {
        Image[] images = health.GetComponentsInChildren<Image>();
        if (bossName == null)  Debug.Log("oooookkkk");
        else if (!Boss1.isInZone) 
        {
            foreach(Image image in images)
                image.enabled = false;  
            bossName.enabled = false;
        } 
        else 
        {
            foreach(Image image in images)
                image.enabled = true;  
            bossName.enabled = true;
            bossName.text = name;
        }
        slider.value = bossHp;
        if (bossHp <= 0 || PlayerDamage.instance.isDead) 
        {
            foreach(Image image in images)
                image.enabled = false;
            bossName.enabled = false;   
            Destroy(GameObject.FindGameObjectWithTag("HandSpinner"));
            PlayerDamage.instance.isDead = true;
        }
        // The weak spot is moved onto the Boss1-tagged object every frame.
        transform.position = GameObject.FindGameObjectWithTag("Boss1").transform.position;
    }
}
