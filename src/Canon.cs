/*
 * A turret cycles one bullet object. Each cycle, a coroutine puts the bullet back at its start and
 * waits fireRate seconds. Update then steers the bullet toward the target until it comes within
 * 0.3 units or touches a FireBall, and either event ends the cycle so the next one can begin.
 * Colliding with the Player deals bulletDamage.
 */
using System.Collections;
using UnityEngine;

public class Canon : MonoBehaviour
{
    public Transform bullet;
    public Transform target;

    public Vector3 initialPosition;

    public float bulletSpeed;
    public int bulletDamage;
    public float fireRate;

    public bool isFiring;
    private bool isReloading;


    void Awake()
    {
        // The bullet's starting scene position is stored once here as the reload point that
        // LaunchBullet returns it to on every cycle.
        initialPosition = bullet.position;

    }

    void Update()
    {
        // An idle frame starts one LaunchBullet, which snaps the bullet home and sets isFiring
        // after fireRate seconds.
        if (!isFiring && !isReloading)
        {
            StartCoroutine(LaunchBullet());
        }

        if (isFiring)
        {
            if (Vector3.Distance(bullet.position, target.position) < 0.3f)
            {
                isFiring = false;
            }

            else
            {
                Vector3 direction = target.position - bullet.position;
                // Translate works in the bullet's own local space by default, and each step covers
                // bulletSpeed units per second. At speed 5 with a 0.02 s frame, the bullet moves
                // 0.1 units.
                bullet.Translate(direction.normalized * bulletSpeed * Time.deltaTime);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.CompareTag("Player"))
        {
            col.transform.GetComponent<PlayerHealth>().TakeDamage(bulletDamage);
        }

        if (col.transform.CompareTag("FireBall"))
        {
            isFiring = false;
        }
    }

    IEnumerator LaunchBullet()
    {
        // isReloading stops Update from starting a second coroutine during the wait. It is cleared
        // only after isFiring is set, so no frame sees both flags false in between.
        isReloading = true;
        bullet.position = initialPosition;
        yield return new WaitForSeconds(fireRate);
        isFiring = true;
        isReloading = false;

    }
}
