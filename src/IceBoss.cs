/*
 * Runs the ice boss fight while the player stands inside the rectangle between the LeftUpCorner
 * and DownRightCorner markers. During that time it spawns falling blocks, slides the scene's
 * IcePic object leftward and shows its name and health bar. Awake caches the UI, markers and
 * templates in static fields, and Start sizes the slider from hp. Each attack coroutine starts
 * only when its flag is clear and clears that flag when it ends, so at most one of each runs.
 */
using Inventory;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IceBoss : MonoBehaviour
{
    public int hp;

    private static GameObject pic;
    private static GameObject block;
    private static GameObject wall;

    private static Slider imHp;
    private static GameObject health;
    private static Text bossName;
    private static Transform upLeftCorner;
    private static Transform downRightCorner;

    public static bool isInRange;

    private bool isPicLaunching;
    private bool isBlocking;

    public float icePicSpeed;
    public float icePicDuration;
    public float blockRate;
    public bool picLaunch;

    public string name;

    private void Awake()
    {
        imHp = GameObject.FindGameObjectWithTag("BossHealth").GetComponent<Slider>();
        health = GameObject.FindGameObjectWithTag("BossHealth");
        bossName = GameObject.FindGameObjectWithTag("BossName").GetComponent<Text>();
        upLeftCorner = GameObject.FindGameObjectWithTag("LeftUpCorner").GetComponent<Transform>();
        downRightCorner = GameObject.FindGameObjectWithTag("DownRightCorner").GetComponent<Transform>();
        pic = GameObject.FindGameObjectWithTag("IcePic");
        block = GameObject.FindGameObjectWithTag("IceBlock");
        wall = GameObject.FindGameObjectWithTag("IceWall");
    }
    void Start()
    {
        imHp.maxValue = hp;
        imHp.minValue = 0;
    }

    void Update()
    {
        // isInRange is written at the end of Update, so these checks use the previous frame's
        // value.
        if (!isBlocking && isInRange)
        {
            isBlocking = true;
            StartCoroutine(Block());
        }

        if (!isPicLaunching && isInRange)
        {
            isPicLaunching = true;
            StartCoroutine(Pic());
        }

        if (picLaunch && isInRange)
        {
            // Moves the scene's IcePic object itself while Pic holds picLaunch: with icePicSpeed 5
            // and icePicDuration 2 it travels about 10 units left, or less if the player leaves
            // range.
            pic.transform.Translate(Vector3.left * icePicSpeed * Time.deltaTime, Space.World);
        }

        // Either the boss's death or the player's ends the fight: it sets
        // PlayerDamage.instance.isDead, hides the boss UI and destroys the pic, block template and
        // wall. Destroy(this) removes only this component, so the GameObject stays, invisible and
        // without a collider.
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
            GetComponent<PolygonCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            Destroy(pic);
            Destroy(block);
            Destroy(wall);
            Destroy(this);
            return;
        }
        Transform playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        // The upper-left marker bounds the minimum x and maximum y, and the lower-right marker the
        // maximum x and minimum y; a position exactly on an edge counts as inside.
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

    IEnumerator Pic()
    {
        yield return new WaitForSeconds(icePicDuration);
        picLaunch = true;
        yield return new WaitForSeconds(icePicDuration);
        // After the slide, the pic is reset to 2 units below the boss and the flags are cleared,
        // so Update starts the next cycle from there.
        Vector3 pos = transform.position;
        pos.y -= 2;
        pic.transform.position = pos;
        picLaunch = false;
        isPicLaunching = false;

    }
    IEnumerator Block()
    {
        // Clones the block template and enables IceBlock on the copy; the wait limits spawning to
        // one block per blockRate seconds.
        GameObject _block = Instantiate(block);
        _block.GetComponent<IceBlock>().enabled = true;
        yield return new WaitForSeconds(blockRate);
        isBlocking =false;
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
