using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    /// <summary>
    /// Player inventory that builds the item and weapon lists, shows the selected item's sprite,
    /// name and count, and applies the selected item to the player when F is pressed.
    /// </summary>
    public class MInventory : MonoBehaviour
    {
        /// <summary>
        /// True while a Display coroutine is running, so Update starts at most one at a time.
        /// </summary>
        bool displaying;

        /// <summary>
        /// Every tag looked up here must exist in the scene with the named component, because each
        /// lookup is dereferenced straight away.
        /// </summary>
        private void Awake()
        {
            guide = GameObject.FindGameObjectWithTag("Guide").GetComponent<Text>();
            namae = GameObject.FindGameObjectWithTag("Namae").GetComponent<Text>();
            objCount = GameObject.FindGameObjectWithTag("ObjCount").GetComponent<Text>();
            
            pHe = GameObject.FindGameObjectWithTag("PotionH").GetComponent<SpriteRenderer>().sprite;
            pIn = GameObject.FindGameObjectWithTag("PotionI").GetComponent<SpriteRenderer>().sprite;
            pAr = GameObject.FindGameObjectWithTag("PotionArmor").GetComponent<SpriteRenderer>().sprite;
            lGe = GameObject.FindGameObjectWithTag("LifeGem").GetComponent<SpriteRenderer>().sprite;
            pMa = GameObject.FindGameObjectWithTag("ManaPotion").GetComponent<SpriteRenderer>().sprite;

            // The mana potion sprite is not part of this check.
            if(pHe == null || pIn == null || pAr == null || lGe == null)
            {
                Debug.LogWarning("pas de sprite des items");
            }

            obj = GameObject.FindGameObjectWithTag("Obj").GetComponent<Image>();

            pH = ScriptableObject.CreateInstance<Item>();
            pH.description = "une potion qui redonne 1 coeur";
            pH.id = 1;
            pH.image = pHe;
            pH.invincibility = false;
            pH.name = "Health Potion";
            pH.price = 10;
            pH.hpGiven = 2;

            pI = ScriptableObject.CreateInstance<Item>();
            pI.description = "une potion qui annule le prochain coup d'un ennemi";
            pI.id = 2;
            pI.image = pIn;
            pI.invincibility = true;
            pI.name = "Invincibility Potion";
            pI.price = 20;
            pI.hpGiven = 0;

            pA = ScriptableObject.CreateInstance<Item>();
            pA.id = 3;
            pA.name = "Armor Potion";
            pA.description = "Add 2 to your armor";
            pA.price = 20;
            pA.armor = 2;
            pA.image = pAr;

            lG = ScriptableObject.CreateInstance<Item>();
            lG.name="Life Gem";
            lG.description="Allow you to gain one heart when killed";
            lG.id=4;
            lG.price=75;
            lG.reborn=true;
            lG.image=lGe;

            pM = ScriptableObject.CreateInstance<Item>();
            pM.name="Mana Potion";
            pM.description="Gives 60 mana";
            pM.id=5;
            pM.price=30;
            pM.image = pMa;
            pM.mana=60;

            // The list is static and shared, so it is emptied before refilling to keep exactly
            // five entries on a repeated Awake.
            items.Clear();

            // The order here is load-bearing: index 0 is health, 1 armour, 2 mana, 3
            // invincibility, 4 life gem, and count1..count5 follow that order.
            items.Add(pH);  // Items are added like this to items list
            items.Add(pA);
            items.Add(pM);
            items.Add(pI);
            items.Add(lG);

            //Here are all the weapons with useful informations about them

            sword = ScriptableObject.CreateInstance<Weapons>();
            sword.damage=3;
            sword.description="arme de base";
            sword.namae="Sword";
            sword.id=6;
            sword.possessed=false;
            sword.damageRate=0.8f;
            sword.price=50;

            spear = ScriptableObject.CreateInstance<Weapons>();
            spear.damage=5;
            spear.description="big";
            spear.namae="Spear";
            spear.id=7;
            spear.possessed=false;
            spear.damageRate=1.15f;
            spear.price=70;

            knife = ScriptableObject.CreateInstance<Weapons>();
            knife.damage=2;
            knife.description="speed";
            knife.namae="Knife";
            knife.id=8;
            knife.possessed=false;
            knife.damageRate=0.3f;
            knife.price=85;

            bow = ScriptableObject.CreateInstance<Weapons>();
            bow.damage=2;
            bow.description="distance";
            bow.namae="Bow";
            bow.id=9;
            bow.possessed=false;
            bow.damageRate=1f;
            bow.price=100;

            axe = ScriptableObject.CreateInstance<Weapons>();
            axe.damage=6;
            axe.description="damage";
            axe.namae="Axe";
            axe.id=10;
            axe.possessed=false;
            axe.damageRate=1.1f;
            axe.price=125;

            // All the weapons are added to an inventory list to be easy to manage
            
            weapons.Clear();
            weapons.Add(sword);
            // Weapon order is sword, spear, knife, bow, axe, matching b1..b5 in Update.
            weapons.Add(spear);
            weapons.Add(knife);
            weapons.Add(bow);
            weapons.Add(axe);

            // The lists and static fields above are rebuilt even by a duplicate instance; only the
            // singleton assignment and the first display are skipped.
            if(instance != null) // Do not even try to create another instance of this pre-created thing.
            {
                Debug.LogWarning("Il y a plus d'une instance d'inventory dans la sc�ne");
                return;
            }

            instance = this; //self explanatory...

            // base visual when the game starts
            
            obj.sprite = items[contentCurrentIndex].image;
            // The count shown here is still the item's own value; the countN fields are only
            // copied in on the first Update.
            objCount.text = items[contentCurrentIndex].count.ToString();
            namae.text = items[contentCurrentIndex].name;
        }

        public static List<Item> items = new List<Item>();
        public static List<Armor> armors = new List<Armor>();
        public static List<Weapons> weapons = new List<Weapons>();

        /// <summary>
        /// Inspector-editable starting stock, copied into the items every frame; count1 is health,
        /// count2 armour, count3 mana, count4 invincibility, count5 life gem.
        /// </summary>
        public int count1 = 4; //npied du joueur = 4
        public int count2 = 2;
        public int count3 = 2;
        public int count4 = 1;
        public int count5 = 1;
        //This systems manages how many of each items you have

        public int contentCurrentIndex = 0; // this index manages what item will be displayed (it is a value)

        /// <summary>
        /// Unity key names passed to Input.GetKeyDown, such as "q" or "e"; they must name a valid
        /// key.
        /// </summary>
        public string next;
        public string previous; // These variables are here to manage what key to press to change the displayed item to next one or previous one

        private static Weapons sword;
        private static Weapons spear;
        private static Weapons bow;
        private static Weapons knife;
        private static Weapons axe; // shortcuts to the entries of the weapons list

        /// <summary>
        /// Ownership flags copied every frame into weapons[0..4], in the list order sword, spear,
        /// knife, bow, axe.
        /// </summary>
        public bool b1;
        public bool b2;
        public bool b3;
        public bool b4;
        public bool b5; // those are used to manage ownership of a weapon

        private static Item pH;
        private static Item pI;
        private static Item pA;
        private static Item lG;
        private static Item pM; // same, for the items list

        // Those are the sprites for the items, need to be preloaded to avoid overload. They are found with tags, tags allow to find an object
        // with only its tag, these tags are on the sprites like potionHeal, potionInvicibility, lifeGem -> Those tags are associated with the sprite (easy to find)

        private static Sprite pMa;
        private static Image obj;
        private static Sprite pHe;
        private static Sprite pIn;
        private static Sprite pAr;
        private static Sprite lGe;

        private static Text objCount;

        private static Text guide; // Text that is in the background
        private static Text namae; // Other text (The one that display "SWORD" or item name)
        
        /// <summary>
        /// Set by the first instance to wake; later instances leave it unchanged.
        /// </summary>
        public static MInventory instance;

        void Update()
        {
            // Without this flag a new coroutine would start every frame; with it the weapon log
            // runs about once every 1.25 seconds.
            if (!displaying)
            {
                StartCoroutine(Display());
            }

            UpdateInventoryUI(contentCurrentIndex); // Displayed items are updated if another one was selected

            // These fields overwrite the item counts every frame, so any change made to an item's
            // count must also be written back to its countN field or it is undone on the next
            // frame.
            items[0].count = count1;
            items[1].count = count2;
            items[2].count = count3;
            items[3].count = count4;
            items[4].count = count5; // Double check to confirm that the correct amount is displayed

            weapons[0].possessed = b1;
            weapons[1].possessed = b2;
            weapons[2].possessed = b3;
            weapons[3].possessed = b4; 
            weapons[4].possessed = b5; // Again, double-check to show if we own the weapon or not

            objCount.text = items[contentCurrentIndex].count.ToString(); // TEXT SPE

            // A negative count matches neither branch, so the guide keeps its previous text.
            if (items[contentCurrentIndex].count == 0)
            {
                guide.text = "No More ...";
            }

            if (items[contentCurrentIndex].count > 0)
            {
                guide.text = "Press F to use";
            }

            namae.text = items[contentCurrentIndex].name;
             // TEXT SPE
            
            if (Input.GetKeyDown(KeyCode.F))
            {
                ConsumeItem(); // the selected item is cosumed when F is pressed
            }

            if (Input.GetKeyDown(previous))
            {
                GetPreviousItem();
            }

            if (Input.GetKeyDown(next))
            {
                GetNextItem(); // Change displayed item to next or previous depending on what key is pressed
            }
        }

        /// <summary>
        /// Applies every effect of the selected item at once; each field an item leaves unset adds
        /// nothing, so one path serves all item kinds.
        /// </summary>
        public void ConsumeItem()
        {
            if(items.Count == 0)
            {
                return;
            } // if there's no items

            Item selectedItem = items[contentCurrentIndex];

            if (selectedItem.count == 0)
            {
                // Stops the count from going below zero through this method.
                return;
            } // if there's none of this item

            MPlayerHealth.instance.GainHp(selectedItem.hpGiven);
            // OR-ing means an item can switch invincibility or rebirth on but never off.
            MPlayerHealth.instance.invincible |= selectedItem.invincibility;
            // Armour and mana stack: two armour potions give +4 armour, two mana potions +120
            // mana.
            MPlayerHealth.instance.armor += selectedItem.armor;

            MPlayerHealth.instance.reborn |= selectedItem.reborn;
            PlayerDamage.instance.mana += selectedItem.mana;
            // Those are the effect of the items

            selectedItem.count--; // Remove one potion or gem (or something else i don't know)

            UpdateInventoryUI(contentCurrentIndex); // update the visual

            // Writes the new counts back into the fields Update reads, keeping the pH, pA, pM, pI,
            // lG order that matches count1..count5.
            count1 = pH.count;
            count2 = pA.count;
            count3 = pM.count;
            count4 = pI.count;
            count5 = lG.count; // To save the count and not reset when the script reloads
        }

        public void GetNextItem()
        {
            contentCurrentIndex++;
            // Wraps to the first item: with five items, index 4 moves to 0.
            if(contentCurrentIndex > items.Count - 1) //For the looping when we are at the end of the list
            {
                contentCurrentIndex = 0;
            }

            UpdateInventoryUI(contentCurrentIndex); // It only changes the item shown
        }

        public void GetPreviousItem()
        {
            contentCurrentIndex--;
            // Wraps to the last item: with five items, index 0 moves to 4.
            if(contentCurrentIndex < 0) //For the looping when we are at the beginning of the list
            {
                contentCurrentIndex = items.Count - 1;
            }

            UpdateInventoryUI(contentCurrentIndex); // It only changes the item shown
        }

        /// <summary>
        /// Only the sprite changes here; the name and count texts are refreshed in Update.
        /// </summary>
        public void UpdateInventoryUI(int index)
        {
            obj.sprite = items[index].image; // only changes the visuals
        }

        /// <summary>
        /// Logs the name of each owned weapon after a 1.25 second wait, then clears the flag so
        /// Update can start the next pass.
        /// </summary>
        IEnumerator Display()
        {
            displaying = true;
            yield return new WaitForSeconds(1.25f);
            if(sword.possessed)
            {
                Debug.Log("Sword");
            }

            if(spear.possessed)
            {
                Debug.Log("Spear");
            }

            if(axe.possessed)
            {
                Debug.Log("Axe");
            }

            if(knife.possessed)
            {
                Debug.Log("Knife");
            }

            if(bow.possessed)
            {
                Debug.Log("Bow");
            }

            displaying = false;
        }
    }
}
