/*
 * Runs the dark mage boss fight while the player is inside the rectangle between the LeftUpCorner
 * and DownRightCorner markers. During that time it keeps spawning copies of the MageZone and
 * MageBounce objects and shows its name and health bar. Awake caches the UI, markers and templates
 * in static fields and switches off the templates' sprites and colliders, so the originals stay
 * inert. Each attack coroutine starts only when its flag is clear and clears it after its delay.
 * Weapon collisions lower hp until Update ends the fight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Inventory;

public class MageBoss : MonoBehaviour
{
    public string name = "Dark Mage";
    /// <summary>
    /// Static, so every instance and MageHand share one value; MageHand adds to it, and Start does
    /// not reset it.
    /// </summary>
    public static int hp = 60;
    private static GameObject zone;
    private static GameObject bounce;

    private static Slider imHp;
    private static GameObject health;
    private static Text bossName;
    private static Transform upLeftCorner;
    private static Transform downRightCorner;

    public static bool isInRange;

    private bool isZoning;
    private bool isBouncing;

    public float zoneSpeed;
    public float bounceRate;
    public bool zoneLaunch;

    private void Awake()
    {
        imHp = GameObject.FindGameObjectWithTag("BossHealth").GetComponent<Slider>();
        health = GameObject.FindGameObjectWithTag("BossHealth");
        bossName = GameObject.FindGameObjectWithTag("BossName").GetComponent<Text>();
        upLeftCorner = GameObject.FindGameObjectWithTag("LeftUpCorner").GetComponent<Transform>();
        downRightCorner = GameObject.FindGameObjectWithTag("DownRightCorner").GetComponent<Transform>();
        zone = GameObject.FindGameObjectWithTag("MageZone");
        bounce = GameObject.FindGameObjectWithTag("MageBounce");
        zone.GetComponent<SpriteRenderer>().enabled = false;
        bounce.GetComponent<SpriteRenderer>().enabled = false;
        zone.GetComponent<CapsuleCollider2D>().enabled = false;
        bounce.GetComponent<CircleCollider2D>().enabled = false;
    }
    void Start()
    {
        // Taken from the current static hp, so the bar's maximum is whatever hp holds when this
        // instance starts.
        imHp.maxValue = hp;
        imHp.minValue = 0;
    }

    void Update()
    {
        if (!isBouncing && isInRange)
        {
            isBouncing = true;
            StartCoroutine(Bounce());
        }

        // isInRange is updated at the end of Update, so attacks begin one frame after the player
        // enters.
        if (!isZoning && isInRange)
        {
            isZoning = true;
            StartCoroutine(Zone());
        }

        // Either death ends the fight: it sets PlayerDamage.instance.isDead, hides the UI and
        // destroys both templates. Destroy(this) leaves the invisible, collider-less GameObject in
        // place.
        if (hp <= 0 || PlayerDamage.instance.isDead)
        {
            PlayerDamage.instance.isDead = true;
            isInRange = false;
            foreach (Image im in health.GetComponentsInChildren<Image>())
            {
                im.enabled = false;
            }
            imHp.enabled = false;
            bossName.enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            Destroy(zone);
            Destroy(bounce);
            Destroy(this);
            return;
        }
        Transform playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        // The upper-left marker bounds the minimum x and maximum y, and the lower-right marker the
        // maximum x and minimum y; edges count as inside.
        if (playerTransform.position.y < downRightCorner.position.y || playerTransform.position.y > upLeftCorner.position.y || playerTransform.position.x > downRightCorner.position.x || playerTransform.position.x < upLeftCorner.position.x)
        {
            isInRange = false;
        }
        else
        {
            isInRange = true;
        }

        if (isInRange)
        {
            bossName.text = name;
            imHp.value = hp;
            foreach (Image im in health.GetComponentsInChildren<Image>())
            {
                im.enabled = true;
            }
            imHp.enabled = true;
            bossName.enabled = true;
        }
        else
        {
            foreach (Image im in health.GetComponentsInChildren<Image>())
            {
                im.enabled = false;
            }
            imHp.enabled = false;
            bossName.enabled = false;
        }
    }

    IEnumerator Zone()
    {
        // The clone copies the template's disabled sprite and collider, so they are switched back
        // on here along with AttackZone. One zone spawns per zoneSpeed seconds.
        GameObject _zone = Instantiate(zone);
        _zone.GetComponent<AttackZone>().enabled = true;
        _zone.GetComponent<SpriteRenderer>().enabled = true;
        _zone.GetComponent<CapsuleCollider2D>().enabled = true;
        yield return new WaitForSeconds(zoneSpeed);
        isZoning = false;
    }
    IEnumerator Bounce()
    {
        // Same pattern for the bouncing projectile, one per bounceRate seconds.
        GameObject _bounce = Instantiate(bounce);
        _bounce.GetComponent<AttackBounce>().enabled = true;
        _bounce.GetComponent<SpriteRenderer>().enabled = true;
        _bounce.GetComponent<CircleCollider2D>().enabled = true;
        yield return new WaitForSeconds(bounceRate);
        isBouncing = false;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("Player"))
        {
            PlayerHealth.instance.TakeDamage(2);
        }
        if (col.collider.CompareTag("W1"))
        {
            // Weapon tags map to inventory slots: W1 to W3 use 0 to 2, Arrow uses 3 and W5 uses 4;
            // FireBall costs a fixed 2.
            hp -= Inventory.Inventory.weapons[0].damage;
        }
        if (col.collider.CompareTag("W2"))
        {
            hp -= Inventory.Inventory.weapons[1].damage;
        }
        if (col.collider.CompareTag("W3"))
        {
            hp -= Inventory.Inventory.weapons[2].damage;
        }
        if (col.collider.CompareTag("Arrow"))
        {
            hp -= Inventory.Inventory.weapons[3].damage;
        }
        if (col.collider.CompareTag("W5"))
        {
            hp -= Inventory.Inventory.weapons[4].damage;
        }
        if (col.collider.CompareTag("FireBall"))
        {
            hp -= 2;
        }
    }
}
