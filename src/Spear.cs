/*
 * A spear trap is driven by the Interrupteur found under the same parent. While the switch is
 * active, the spear is shown and moves toward target, jumping back to its start when within 0.3
 * units so the thrust repeats. While inactive, it is hidden, its collider is off, and it sits at
 * its start. Touching the player deals spearDamage.
 */
using UnityEngine;

public class Spear : MonoBehaviour
{
    public SpriteRenderer spear;
    public BoxCollider2D spearCollider;
    public Interrupteur button;

    public Transform target;

    public Vector3 initialPosition;

    public int spearDamage;
    public float spearSpeed;

    public GameObject parent;

    private void Awake()
    {
        parent = transform.parent.gameObject;

        spear = GetComponent<SpriteRenderer>();
        spearCollider = GetComponent<BoxCollider2D>();
        // GetComponentInChildren returns the first Interrupteur under the parent, so if there are
        // several switches, only that one drives this spear.
        button = parent.GetComponentInChildren<Interrupteur>();
        initialPosition = transform.position;
        // Both the sprite and collider start off, so the spear is invisible and harmless until
        // Update sees the switch active.
        spearCollider.enabled = false;
        spear.enabled = false;
    }


    private void Update()
    {
        if (button.isActivated)
        {
            spear.enabled = true;
            spearCollider.enabled = true;

            Vector3 direction = target.position - transform.position;
            // Translate works in the spear's local space by default. With spearSpeed 4 and a 0.02
            // s frame, the spear advances 0.08 units.
            transform.Translate(direction.normalized * spearSpeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, target.position) < 0.3f)
            {
                transform.position = initialPosition;
            }
        }

        else
        {
            spear.enabled = false;
            spearCollider.enabled = false;
            // Resetting on every inactive frame means a switch that turns off mid-flight snaps the
            // spear home.
            transform.position = initialPosition;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            col.transform.GetComponent<PlayerHealth>().TakeDamage(spearDamage);
        }
    }
}
