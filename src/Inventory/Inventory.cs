/*
 * Builds a fixed catalogue of five consumable items and five weapons, keeps them in static lists
 * shared by every instance, and runs a one-slot item selector on screen. Awake finds the UI texts,
 * image and sprites by tag, creates the item and weapon objects, registers the first instance and
 * shows item 0. Each frame, Update copies the public count and ownership fields into the lists,
 * refreshes the selected item's sprite, name, count and hint, and handles the F, previous and next
 * keys. ConsumeItem applies the selected item's effects to the PlayerHealth and PlayerDamage
 * singletons, then writes the new counts back into the public fields. AddCoins and RemoveCoins
 * change the coin total and refresh its text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    public class Inventory : MonoBehaviour
    {
        /// <summary>
        /// Set to true when a Display coroutine starts and false when it ends, so Update never has
        /// two running at once.
        /// </summary>
        bool displaying;

        public int coinsCount;
        /// <summary>
        /// Static like the other UI references, so whichever instance runs Awake last sets it for
        /// all of them.
        /// </summary>
        private static Text coinsCountText;

        private void Awake()
        {
            coinsCountText = GameObject.FindGameObjectWithTag("CoinsText").GetComponent<Text>();
            guide = GameObject.FindGameObjectWithTag("Guide").GetComponent<Text>();
            namae = GameObject.FindGameObjectWithTag("Namae").GetComponent<Text>();
            objCount = GameObject.FindGameObjectWithTag("ObjCount").GetComponent<Text>();
            
            pHe = GameObject.FindGameObjectWithTag("PotionH").GetComponent<SpriteRenderer>().sprite;
            pIn = GameObject.FindGameObjectWithTag("PotionI").GetComponent<SpriteRenderer>().sprite;
            pAr = GameObject.FindGameObjectWithTag("PotionArmor").GetComponent<SpriteRenderer>().sprite;
            lGe = GameObject.FindGameObjectWithTag("LifeGem").GetComponent<SpriteRenderer>().sprite;
            pMa = GameObject.FindGameObjectWithTag("ManaPotion").GetComponent<SpriteRenderer>().sprite;

            // This only logs a warning and Awake goes on, so each item gets whatever sprite was
            // found.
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

            // The lists are static and outlive any one instance, so without Clear a second Awake
            // would append duplicates. The add order fixes the index mapping used elsewhere: 0
            // Health, 1 Armor, 2 Mana, 3 Invincibility, 4 Life Gem.
            items.Clear();

            items.Add(pH);
            items.Add(pA);
            items.Add(pM);
            items.Add(pI);
            items.Add(lG);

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
            
            // The order here is sword, spear, knife, bow, axe, which is the order b1 to b5 are
            // copied into in Update.
            weapons.Clear();
            weapons.Add(sword);
            weapons.Add(spear);
            weapons.Add(knife);
            weapons.Add(bow);
            weapons.Add(axe);

            // A second instance returns here after it has already rebuilt the shared lists and
            // references, but it leaves instance unchanged and skips the initial display.
            if(instance != null)
            {
                Debug.LogWarning("Il y a plus d'une instance d'inventory dans la scène");
                return;
            }

            instance = this;

            // contentCurrentIndex must lie within 0 to 4 here, or the list indexing throws.
            obj.sprite = items[contentCurrentIndex].image;
            objCount.text = items[contentCurrentIndex].count.ToString(); // TEXT SPE

            namae.text = items[contentCurrentIndex].name;

            UpdateTextUI(); // TEXT SPE
        }

        public static List<Item> items = new List<Item>();
        public static List<Armor> armors = new List<Armor>();
        public static List<Weapons> weapons = new List<Weapons>();

        /// <summary>
        /// These fields hold the real counts. Update writes them into items[0..4] every frame, so a
        /// change made only to an Item's count is lost on the next frame.
        /// </summary>
        public int count1 = 4; //npied du joueur = 4
        public int count2 = 2;
        public int count3 = 2;
        public int count4 = 1;
        public int count5 = 1;

        /// <summary>
        /// This is the position in items of the item being shown. GetNextItem and GetPreviousItem
        /// keep it in range by wrapping around.
        /// </summary>
        public int contentCurrentIndex = 0;

        /// <summary>
        /// Both are key names passed to Input.GetKeyDown(string).
        /// </summary>
        public string next;
        public string previous;

        private static Weapons sword;
        private static Weapons spear;
        private static Weapons bow;
        private static Weapons knife;
        private static Weapons axe;

        /// <summary>
        /// Each frame these are copied into weapons[0..4], that is sword, spear, knife, bow and
        /// axe.
        /// </summary>
        public bool b1;
        public bool b2;
        public bool b3;
        public bool b4;
        public bool b5;

        private static Item pH;
        private static Item pI;
        private static Item pA;
        private static Item lG;
        private static Item pM;

        private static Sprite pMa;
        private static Image obj;
        private static Sprite pHe;
        private static Sprite pIn;
        private static Sprite pAr;
        private static Sprite lGe;

        private static Text objCount;

        private static Text guide;
        private static Text namae;
        
        public static Inventory instance;

        void Update()
        {
            // Display waits 1.25 seconds before clearing the flag, so it logs the owned weapons
            // about once every 1.25 seconds.
            if (!displaying)
            {
                StartCoroutine(Display());
            }

            UpdateInventoryUI(contentCurrentIndex);

            // The counts are synced before the text and the F key are handled, so both see the
            // current field values.
            items[0].count = count1;
            items[1].count = count2;
            items[2].count = count3;
            items[3].count = count4;
            items[4].count = count5;

            weapons[0].possessed = b1;
            weapons[1].possessed = b2;
            weapons[2].possessed = b3;
            weapons[3].possessed = b4; 
            weapons[4].possessed = b5;

            objCount.text = items[contentCurrentIndex].count.ToString(); // TEXT SPE
            UpdateTextUI();

            // The two checks are separate, so a negative count set from outside matches neither
            // one and the previous hint stays on screen.
            if (items[contentCurrentIndex].count == 0)
            {
                guide.text = "No More ...";
            }

            if (items[contentCurrentIndex].count > 0)
            {
                guide.text = "Press F to use";
            }

            namae.text = items[contentCurrentIndex].name;
            
            if (Input.GetKeyDown(KeyCode.F))
            {
                ConsumeItem();
            }

            if (Input.GetKeyDown(previous))
            {
                GetPreviousItem();
            }

            if (Input.GetKeyDown(next))
            {
                GetNextItem();
            }
        }

        public void ConsumeItem()
        {
            if(items.Count == 0)
            {
                return;
            }

            // This relies on contentCurrentIndex being in range. The empty-list check above only
            // guards against Count being zero.
            Item selectedItem = items[contentCurrentIndex];

            // This return keeps the count from going below zero through consumption.
            if (selectedItem.count == 0)
            {
                return;
            }

            // The effects add up. A Health Potion calls GainHp(2) and an Armor Potion adds 2 to
            // armor. The invincible and reborn flags are combined with OR, so an item without the
            // flag never clears one already set.
            PlayerHealth.instance.GainHp(selectedItem.hpGiven);
            PlayerHealth.instance.invincible |= selectedItem.invincibility;
            PlayerHealth.instance.armor += selectedItem.armor;

            PlayerHealth.instance.reborn |= selectedItem.reborn;
            PlayerDamage.instance.mana += selectedItem.mana;

            // Only the Item object is decremented here. Without the write-back below, the next
            // Update would restore the old value from count1 to count5.
            selectedItem.count--;

            UpdateInventoryUI(contentCurrentIndex);

            // The write-back goes by field, not by index, and pH, pA, pM, pI, lG match list
            // positions 0 to 4. For example, count1 = 4 and one Health Potion used gives pH.count
            // = 3, so count1 becomes 3.
            count1 = pH.count;
            count2 = pA.count;
            count3 = pM.count;
            count4 = pI.count;
            count5 = lG.count;
        }

        public void GetNextItem()
        {
            contentCurrentIndex++;
            // With five items, stepping from 4 gives 5, which wraps to 0.
            if(contentCurrentIndex > items.Count - 1)
            {
                contentCurrentIndex = 0;
            }

            UpdateInventoryUI(contentCurrentIndex);
        }

        public void GetPreviousItem()
        {
            contentCurrentIndex--;
            // Stepping back from 0 gives -1, which wraps to 4, the last index.
            if(contentCurrentIndex < 0)
            {
                contentCurrentIndex = items.Count - 1;
            }

            UpdateInventoryUI(contentCurrentIndex);
        }

        /// <summary>
        /// Only the sprite changes here. The name, count and hint are refreshed by Update on the
        /// next frame.
        /// </summary>
        public void UpdateInventoryUI(int index)
        {
            obj.sprite = items[index].image;
        }

        public void AddCoins(int count)
        {
            coinsCount += count;

            UpdateTextUI(); // TEXT SPE
        }

        public void RemoveCoins(int count)
        {
            // The total has no lower bound, so 5 coins minus 10 leaves -5.
            coinsCount -= count;

            UpdateTextUI(); // TEXT SPE
        }

        //Text D'en Dessous  TEXT SPE

        public void UpdateTextUI()
        {
            coinsCountText.text = coinsCount.ToString();
        }

        IEnumerator Display()
        {
            displaying = true;
            // The check reads the static weapon fields after the wait, so it sees any possessed
            // values Update copied in during that time.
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
