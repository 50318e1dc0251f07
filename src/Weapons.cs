using UnityEngine;

	// Scriptable object. 
	// Can be modified via the inspector.
	// Can be stored as asset.
	[CreateAssetMenu(fileName="Weapons", menuName="Inventory/Weapons")]
	public class Weapons : ScriptableObject 
	{
		public int id;
        /// <summary>Nom</summary>        
        public string namae;
        public Sprite image;        
        public string description;
		public int damage;
        /// <summary>
        /// Seconds of cooldown after a swing; Weapon5 waits this long before allowing another
        /// attack.
        /// </summary>
        public float damageRate;
        public int price;
        /// <summary>
        /// Read every frame by Weapon5 to decide whether the axe can be equipped.
        /// </summary>
        public bool possessed;
    }
