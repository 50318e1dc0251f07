/*
 * Tracks the player's health and armor, shows them on scene UI for the owned copy, and sends
 * health from the owner to the other copies over Photon. A hit goes through a one-hit shield or
 * armor, then opens a timed invincibility window; isInvincible is shared by the damage check, the
 * blink loop and the timer, so clearing it ends both the blinking and the protection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Photon.Pun;

public class MPlayerHealth : MonoBehaviourPunCallbacks, IPunObservable
{
    public bool isInvincible;
    public SpriteRenderer graphics;

    public int maxHealth = 6;
    public int currentHealth = 6;
    public int armor;
    public Text armorText;
    public bool invincible;
    public float invincibleTime;
    public bool reborn;
    public Health health;
    public static MPlayerHealth instance;

    void Awake()
    {
        graphics = GetComponent<SpriteRenderer>();
        armorText = GameObject.Find("ArmorText").GetComponent<Text>();
        health = GameObject.Find("Health").GetComponent<Health>();
        // Only the local player's copy is the instance that game over and the inventory use.
        if (!photonView.IsMine) return;
        if(instance != null)
        {
            Debug.LogWarning("Il y a plus d'un instance de playerHealth dans la scène");
            return;
        }
        instance = this;
    }

    void Start()
    {
        // Health starts full whatever value currentHealth had in the inspector.
        currentHealth = maxHealth;
        if (health != null)
        {
            health.SetBaseHealth(maxHealth);
        }
    }
    
    void Update()
    {
        // Caps health at the literal 6 every frame, so a GainHp overshoot lasts at most until the
        // next frame.
        if (currentHealth > 6)
        {
            currentHealth = 6;
        }
        if (armorText != null && photonView.IsMine)
        {
            armorText.text = armor.ToString();
        }
        if (health != null && photonView.IsMine)
        {
            health.SetHealth(currentHealth);
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            TakeDamage(1);
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            GainHp(1);
        }
    }

    #region IPunObservable implementation
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner writes its health and every other copy overwrites its own with the received
        // value.
        if(stream.IsWriting)
        {
            stream.SendNext(currentHealth);
        }
        else
        {
            this.currentHealth = (int)stream.ReceiveNext();
        }
    }
    #endregion

    public void GainHp(int hp)
    {
        currentHealth += hp;
    }

    public void TakeDamage(int damage)
    {
        if (!isInvincible && photonView.IsMine)
        {
            // A set invincible flag absorbs the whole hit once and is consumed; otherwise armor
            // absorbs first and overflow reaches health: armor 1 and damage 3 leave armor -2, so
            // health drops by 2 and armor resets to 0.
            if (invincible)
            {
                invincible = false;
            }
            else if (armor > 0)
            {
                armor -= damage;
                if (armor < 0)
                {
                    currentHealth += armor;
                    armor = 0;
                }
            }
            else
            {
                currentHealth -= damage;
            }
            isInvincible = true;
            StartCoroutine(InvincibilityFlash());
            StartCoroutine(HandleInvincibilityDelay(invincibleTime));
        }
    }

    public void TakeTrueDamage(int damage)
    {
        currentHealth -= damage;
        isInvincible = true;
        StartCoroutine(InvincibilityFlash());
        StartCoroutine(HandleInvincibilityDelay(invincibleTime));
    }

    public IEnumerator InvincibilityFlash()
    {
        // Each pass hides then shows the sprite for 0.1 s, and the flag is checked only after the
        // visible half, so the sprite ends shown.
        while (isInvincible)
        {
            graphics.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            yield return new WaitForSeconds(0.1f);
            graphics.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public IEnumerator HandleInvincibilityDelay(float time)
    {
        yield return new WaitForSeconds(time);

        isInvincible = false;
    }
}
