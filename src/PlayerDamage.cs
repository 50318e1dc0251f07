/*
 * Runs the player's mana and fireball attack. Update cycles the weapon slot with Tab, keeps one
 * regeneration coroutine running, erases the save on M, fires a fireball on Alpha2 and shows mana
 * in the NBMana label. A hidden fireball template is found once and cloned for each shot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerDamage : MonoBehaviour
{
    public int mana;
    public int nbManaRegen;
    public int manaCost;
    public float fireRate;
    public static int actualWeapon;
    public static int fireballDamage = 2;
    public float manaRegen;
    public List<GameObject> fires;
    private static List<Weapons> weaponsOwned;
    public bool isRegen;
    public bool canAttack;
    public bool isDead;
    private static Text nbMana;
    private static GameObject fireball;
    public static PlayerDamage instance;

    void Awake()
    {
        // Later instances log a warning and skip setup, leaving the first as instance.
        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'une instance d'inventory dans la scène");
            return;
        }

        instance = this;

        nbMana = GameObject.FindGameObjectWithTag("NBMana").GetComponent<Text>();
        fireball = GameObject.FindGameObjectWithTag("FireBall");
        fireball.GetComponent<Collider2D>().enabled = false;
        fireball.GetComponent<SpriteRenderer>().enabled = false;
        canAttack = true;
    }

    void Update()
    {
        Boss1Weakspot.isDead = isDead;
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            // Cycles slots 0 to 4, e.g. 4 wraps back to 0.
            actualWeapon = (actualWeapon + 1) % 5;
        }
        
        // isRegen blocks a second coroutine until Regen resets it, so mana rises by nbManaRegen
        // once per manaRegen seconds.
        if (!isRegen)
        {
            isRegen = true;
            StartCoroutine(Regen());
        }
        if(Input.GetKeyDown(KeyCode.M))
        {
            SaveData.instance.EraseJson();
        }

        // e.g. mana 10 and manaCost 3 leaves 7; canAttack stays false for fireRate seconds through
        // Delay.
        if(Input.GetKeyDown(KeyCode.Alpha2) && canAttack && mana >= manaCost)
        {
            canAttack = false;
            StartCoroutine(Delay());
            mana -= manaCost;
            // The clone copies the template's disabled parts, so each one is enabled again here.
            GameObject fire = Instantiate(fireball);
            fire.GetComponent<SpriteRenderer>().enabled = true;
            fire.GetComponent<BoxCollider2D>().enabled = true;
            fire.GetComponent<fireball>().enabled = true;
            fires.Add(fire);
            if(fire == null)
            {
                Debug.Log("Probleeeeeeme");
            }
        }

        nbMana.text = mana.ToString();
    }

    IEnumerator Regen()
    {
        yield return new WaitForSeconds(manaRegen);
        mana += nbManaRegen;
        isRegen = false;
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(fireRate);
        canAttack = true;
    }
}
