/*
 * Tracks an enemy's health and syncs it from the owner over Photon, and the owner destroys the
 * enemy at zero. Collisions with objects tagged W1 to W5 remove one point each, while TakeDamage
 * divides damage by armor and wears the armor down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class MEnemyHealth : MonoBehaviourPunCallbacks, IPunObservable
{
    [Header("Values")]
    public int maxHealth = 6;
    public int currentHealth = 1;
    public int armor = 5;
    public bool invincible;

    [Header("Graphics")]
    public SpriteRenderer graphics;


    void Start()
    {
        currentHealth = maxHealth;
    }

    void Update()
    {
        if (currentHealth <= 0 && photonView.IsMine)
            PhotonNetwork.Destroy(this.gameObject);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.CompareTag("W1") || col.collider.CompareTag("W2") || col.collider.CompareTag("W3") || col.collider.CompareTag("W4") || col.collider.CompareTag("W5"))
            currentHealth--;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting )
        {
            stream.SendNext(currentHealth);
        }
        else
        {
            // Non-owners take the owner's value, so their local collision decrements are
            // overwritten.
            this.currentHealth = (int)stream.ReceiveNext();
        }
    }

    public void TakeDamage(int damage)
    {
        if (!invincible && damage >= 0)
        {
            // This is integer division. Damage of 5 against armor 5 removes 1 and armor drops to
            // 4, while damage of 3 against armor 5 removes 0. This step never lowers armor below
            // 1.
            currentHealth -= (damage / armor);
            if (armor > 1)
                armor--;
        }
        StartCoroutine(DamageFlash());
    }

    public IEnumerator DamageFlash()
    {
        graphics.color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(0.1f);
        graphics.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(0.1f);
    }
}
