/*
 * Handles melee hits. Every frame it box-casts from the character toward the side it faces, on the
 * layer named by rayCheckOffset, and keeps the hits. Pressing damageKey then damages each hit's
 * EnemyHealth, so every object on that layer needs one.
 */
using UnityEngine;

public class DealingDamage : MonoBehaviour
{
    //Physics
    [Header("Physics")]
    public int damage = 1;
    public float startRayModifier;
    public float rangeModifier = 1f;
    public float attackAngle;
    public float heightRangeMofifier = 1f;
    public string rayCheckOffset = "Enemy";
    private Vector2 rayDirection = Vector2.right;
    private Vector2 rayPosition;
    private RaycastHit2D[] enemyInRange;
    private EnemyHealth enemyHealth;

    //Keybinding
    [Header("Keybinding")]
    public string damageKey = "None";

    //Custom Behavior
    [Header("Custom Behavior")]
    public bool canDealDamage = true;
    public int damageBuff = 1;
    public int damageDebuf = 1;

    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(1, 0, 0, .5f);
        Gizmos.DrawCube(
            new Vector2(-startRayModifier, heightRangeMofifier),
            new Vector2(rangeModifier, -heightRangeMofifier)
        );
    }

    void Update() 
    {
        Debug.DrawRay(rayPosition, (rayDirection * rangeModifier), Color.red);

        // Facing follows the sign of localScale.x, and the cast starts startRayModifier ahead and
        // heightRangeMofifier up. Within ±0.01 the previous direction and start point are kept.
        if(transform.localScale.x < -0.01f)
        {
            rayDirection = Vector2.left;
            rayPosition = new Vector2(transform.position.x - startRayModifier, transform.position.y + heightRangeMofifier);
        }
        else if (transform.localScale.x > 0.01f)
        {
            rayDirection = Vector2.right;
            rayPosition = new Vector2(transform.position.x + startRayModifier, transform.position.y + heightRangeMofifier);
        }
        // The cast runs every frame, so an attack uses this frame's hits; the box travels
        // rangeModifier / 2 along the facing direction.
        enemyInRange = Physics2D.BoxCastAll(rayPosition, new Vector2(rangeModifier, -heightRangeMofifier), attackAngle, rayDirection, rangeModifier / 2, LayerMask.GetMask(rayCheckOffset));

        if (Input.GetKeyDown(damageKey))
        {
            Debug.Log("Attack!");
            Attack();
        } 
    }

    private void Attack()
    {
        if (canDealDamage && enemyInRange.Length != 0)
        {
            // The base falls by one per enemy hit and stops at 0, and buff minus debuff is added
            // to each hit. With damage 3, buff 2 and debuff 1, five enemies take 4, 3, 2, 1 and 1.
            int newDamage = this.damage;

            foreach (RaycastHit2D enemy in enemyInRange)
            {
                Debug.Log("damage to : " + enemy.transform.name);
                enemyHealth = enemy.transform.GetComponent<EnemyHealth>();
                enemyHealth.TakeDamage(newDamage + (damageBuff - damageDebuf));
                if (newDamage > 0)
                {
                    newDamage--;
                }
            }
        }
    }
}
