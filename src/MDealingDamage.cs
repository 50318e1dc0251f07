/*
 * Builds an attack box in front of the owned character every frame and, when the damage key is
 * pressed, hurts each enemy the box cast found, with less damage for each later target.
 */
using UnityEngine;
using Photon.Pun;

public class MDealingDamage : MonoBehaviourPunCallbacks
{
    [Header("Physics")]
    public int damage = 1;
	public float attackAngle = 0.0f;


    public float rangeModifier = 4.0f;
    public float heightRangeMofifier = -0.75f;
    public float startRayModifier = -1.0f;

    public string rayCheckOffset = "Enemy";

	private Vector2 rayPosition;
	private Vector2 rayDirection = Vector2.right;
    private RaycastHit2D[] enemyInRange;

    private MEnemyHealth enemyHealth;
	[Header("Keybinding")]
    public string damageKey = "mouse 0";

    [Header("Custom Behavior")]
    public bool canDealDamage = true;
    public int damageBuff = 1;
    public int damageDebuf = 1;

	void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(1.0f,0.0f,0.0f,0.5f);
        Gizmos.DrawCube(new Vector2(-startRayModifier,heightRangeMofifier), new Vector2(rangeModifier,-heightRangeMofifier));
    }

	void Update () {
		if (photonView.IsMine){
			Debug.DrawRay(this.rayPosition, this.rayDirection * this.rangeModifier, Color.red);
			
			// The facing comes from the sign of the x scale; while it stays between -0.01 and
			// 0.01, the previous direction and origin are kept.
			if (transform.localScale.x < -0.01f)
			{
				this.rayDirection = Vector2.left;
				this.rayPosition = new Vector2(transform.position.x - this.startRayModifier,transform.position.y + this.heightRangeMofifier);
			}
			else if (transform.localScale.x > 0.01f)
			{
				this.rayDirection = Vector2.right;
				this.rayPosition = new Vector2(transform.position.x + this.startRayModifier,transform.position.y + this.heightRangeMofifier);
			}
			// The box is rangeModifier wide and -heightRangeMofifier tall, swept half the range
			// along the facing, and only hits colliders on the layer whose name is in
			// rayCheckOffset.
			this.enemyInRange = Physics2D.BoxCastAll(this.rayPosition,new Vector2(this.rangeModifier,-this.heightRangeMofifier),this.attackAngle,this.rayDirection,(this.rangeModifier / 2),LayerMask.GetMask(this.rayCheckOffset));

			if (Input.GetKeyDown(this.damageKey)){
				Debug.Log("Attack!");
				this.Attack();
			}
		}
	}

    private void Attack(){
        if (this.canDealDamage && this.enemyInRange.Length != 0)
        {
			// Base damage falls by one per target and stops at zero, then buff minus debuff is
			// added: damage 3 with buff 2 and debuff 1 gives 4, 3, 2, 1, 1.
			int newDamage = this.damage;
			foreach(RaycastHit2D enemy in this.enemyInRange)
			{
				Debug.Log("damage to : " + enemy.transform.name);
            	this.enemyHealth = enemy.transform.GetComponent<MEnemyHealth>();
            	this.enemyHealth.TakeDamage(newDamage + (damageBuff - damageDebuf));
				if (newDamage > 0){newDamage -= 1;}
			}
        }
    }
}
