/*
 * Runs an in-world shop: when the player is in its trigger and presses E, it shows the
 * ShopInterface panels, a weapon page of five images and a cursor. After 0.6 s the keys browse and
 * buy. Y moves the cursor, N switches between the weapon page and the item page, B buys the
 * selected entry from Inventory with coinsCount, and E or Escape closes the shop. UI references
 * are found by tag and object name in Awake and stored in static fields shared by every Shop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// items holds ten images, with indexes 0–4 for the weapon page and 5–9 for the item page,
    /// filled in Awake by GameObject name; curseurs holds one cursor per entry of a page.
    /// </summary>
    private Image[] items = new Image[10];
    private Image[] curseurs = new Image[5];
    private static Text interact;
    private static Image inter;
    private static GameObject[] objs;
	private GameObject[] ok = new GameObject[2];
    private static Text indic;
    private static Text name;
    private static Text price;
  	/// <summary>
  	/// isShoping turns on the browsing keys, while isFirstShoping and isSecondShoping mark which
  	/// page is shown and which Inventory array B buys from.
  	/// </summary>
  	public bool isShoping;
  	public bool isFirstShoping;
    public bool isSecondShoping;
    public int currentItem;
  	public bool isInRange;
    private static Text quit;
  	public static Shop instance;

    void Awake()
    {
        instance = this;
  		ok = GameObject.FindGameObjectsWithTag("ShopInterface");
		// The four Texts are taken by position, so the child order under ok[1] decides which
		// becomes indic, name, price and quit; fewer than four would throw here.
		Text[] texts = ok[1].GetComponentsInChildren<Text>();
        indic = texts[0];
		name = texts[1];
		price = texts[2];
  		quit = texts[3];
        name.enabled = false;
  		price.enabled = false;
        quit.enabled = false;

        foreach (GameObject obj in ok)
        {
            obj.GetComponent<Image>().enabled = false;
            foreach (Text tex in obj.GetComponentsInChildren<Text>())
            {
                tex.enabled = false;
            }
            foreach (Image img in obj.GetComponentsInChildren<Image>())
            {
                img.enabled = false;
            }
        } // shopInterface

        objs = GameObject.FindGameObjectsWithTag("Item");
        foreach (GameObject obj in objs)
        {
            // Objects whose names match none of these cases are ignored, leaving their slot null.
            switch (obj.name)
            {
				case "Arme": items[0] = obj.GetComponent<Image>(); break;
				case "Arme (1)": items[1] = obj.GetComponent<Image>(); break;
				case "Arme (2)": items[2] = obj.GetComponent<Image>(); break;
				case "Arme (3)": items[3] = obj.GetComponent<Image>(); break;
				case "Arme (4)": items[4] = obj.GetComponent<Image>(); break;
				case "Item": items[5] = obj.GetComponent<Image>(); break;
				case "Item (1)": items[6] = obj.GetComponent<Image>(); break;
				case "Item (2)": items[7] = obj.GetComponent<Image>(); break;
				case "Item (3)": items[8] = obj.GetComponent<Image>(); break;
				case "Item (4)": items[9] = obj.GetComponent<Image>(); break;
        	}
    	} //Items

        objs = GameObject.FindGameObjectsWithTag("Curseur");
        foreach (GameObject obj in objs)
        {
            switch (obj.name)
            {
				case "Curseur": curseurs[0] = obj.GetComponent<Image>(); break;
				case "Curseur (1)": curseurs[1] = obj.GetComponent<Image>(); break;
				case "Curseur (2)": curseurs[2] = obj.GetComponent<Image>(); break;
				case "Curseur (3)": curseurs[3] = obj.GetComponent<Image>(); break;
				case "Curseur (4)": curseurs[4] = obj.GetComponent<Image>(); break;
        	}
    	} //curseurs
		interact = GameObject.FindGameObjectWithTag("InteractUI").GetComponent<Text>();
        interact.enabled = false;
    }

    void Start()
    {
        // Logs every cursor object and every item image with its index, to check the mapping made
        // in Awake.
        int i = 0;
        foreach (GameObject obj in objs)
        {
            Debug.Log(i + " : " + obj.name + " | ");
            i++;
        }
        i = 0;
        foreach (Image item in items)
        {
            Debug.Log(i + " : " +  item.name + " | ");
            i++;
        }
    }

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			interact.enabled = true;
			isInRange = true;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			interact.enabled = false;
			isInRange = false;
		}
	}

    void Update()
    {
        // Opening always shows the weapon page, but the cursor stays on currentItem from the
        // previous visit, since closing does not reset it.
        if (isInRange == true && !isShoping && Input.GetKeyDown(KeyCode.E))
        {
            interact.enabled = false;
			isFirstShoping = true;
            indic.enabled = true;
            name.enabled = true;
            quit.enabled = true;
            price.enabled = true;
            ok[0].GetComponent<Image>().enabled = true;
            items[0].enabled = true;
            items[1].enabled = true;
            items[2].enabled = true;
            items[3].enabled = true;
            items[4].enabled = true;
            curseurs[currentItem].enabled = true;
            // isShoping turns true only after 0.6 s, so until then the browsing keys, including E
            // for closing, are not read.
            StartCoroutine(ToShop());
        }

		if (isShoping == true)
		{
	  		curseurs[currentItem].enabled = true;
			if (isFirstShoping == true)
			{
				// The labels are refreshed every frame from the static Inventory arrays at
				// currentItem, so they follow the cursor without extra calls.
				name.text = Inventory.Inventory.weapons[currentItem].namae;
				price.text = "price : " + Inventory.Inventory.weapons[currentItem].price;
			}
			else if(isSecondShoping == true)
			{
				name.text = Inventory.Inventory.items[currentItem].name;
				price.text = "price : " + Inventory.Inventory.items[currentItem].price;
			}

	 		if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Escape))
	 		{
	            StartCoroutine(NotToShop());
	        }

			if (Input.GetKeyDown(KeyCode.Y))
	        {
	            curseurs[currentItem].enabled = false;
	            // Wraps around the five cursors: from 4, (4 + 1) % 5 gives 0.
	            currentItem = (currentItem + 1) % curseurs.Length;
	            curseurs[currentItem].enabled = true;
	        }
			if (Input.GetKeyDown(KeyCode.N))
			{
				curseurs[currentItem].enabled = false;
				if(isFirstShoping)
				{
					// Switching page resets the cursor to the first entry and swaps the visible
					// images from 0–4 to 5–9, or back.
					currentItem = 0;
					isFirstShoping = false;
					isSecondShoping = true;
                	foreach (var item in items)
                	{
                    	item.enabled = false;
                	}
                	items[5].enabled = true;
                	items[6].enabled = true;
                	items[7].enabled = true;
                	items[8].enabled = true;
                	items[9].enabled = true;
				}
				else if(isSecondShoping)
				{
					currentItem = 0;
					isFirstShoping = true;
					isSecondShoping = false;
                	foreach (var item in items)
                	{
                    	item.enabled = false;
                	}
                	items[0].enabled = true;
                	items[1].enabled = true;
                	items[2].enabled = true;
                	items[3].enabled = true;
                	items[4].enabled = true;
				}
			}

			if (Input.GetKeyDown(KeyCode.B))
			{
				if (isFirstShoping)
				{
					Weapons weapon = Inventory.Inventory.weapons[currentItem];
					// A purchase needs a weapon not yet possessed and coinsCount at least equal to
					// the price; otherwise nothing changes.
					if (!weapon.possessed && Inventory.Inventory.instance.coinsCount >= weapon.price)
					{
						// With coinsCount 10 and price 7, buying leaves 3, and a second B on the
						// same weapon does nothing since it is now possessed.
						Inventory.Inventory.instance.coinsCount -= weapon.price;
						weapon.possessed = true;
						// b1 to b5 mirror the possessed flag of weapons 0 to 4 on the Inventory
						// instance, which SaveData serializes.
						switch (currentItem)
						{
							case 0:
								Inventory.Inventory.instance.b1 = true;
								break;
							case 1:
								Inventory.Inventory.instance.b2 = true;
								break;
							case 2:
								Inventory.Inventory.instance.b3 = true;
								break;
							case 3:
								Inventory.Inventory.instance.b4 = true;
								break;
							case 4:
								Inventory.Inventory.instance.b5 = true;
								break;
						}
					}
				}
				if (isSecondShoping)
				{
					Item item = Inventory.Inventory.items[currentItem];
					// Items have no ownership check, so each B press buys another one while coins
					// last; count1 to count5 mirror the count of items 0 to 4.
					if (Inventory.Inventory.instance.coinsCount >= item.price)
					{
						Inventory.Inventory.instance.coinsCount -= item.price;
						item.count++;
						switch (currentItem)
						{
							case 0:
								Inventory.Inventory.instance.count1++;
								break;
							case 1:
								Inventory.Inventory.instance.count2++;
								break;
							case 2:
								Inventory.Inventory.instance.count3++;
								break;
							case 3:
								Inventory.Inventory.instance.count4++;
								break;
							case 4:
								Inventory.Inventory.instance.count5++;
								break;
						}
					}
				}
			}
    	}
    }

    IEnumerator ToShop()
    {
        yield return new WaitForSeconds(0.6f);
        isShoping = true;
    }

    IEnumerator NotToShop()
    {
        // The 0.6 s delay keeps the shop open briefly after E or Escape, and the cursor is hidden
        // 0.02 s after the rest.
        yield return new WaitForSeconds(0.6f);
        isShoping = false;
		isFirstShoping = false;
		isSecondShoping = false;
        name.enabled = false;
  		price.enabled = false;
        quit.enabled = false;
        foreach(var item in items)
        {
            item.enabled = false;
        }
		ok[0].GetComponent<Image>().enabled = false;
		ok[1].GetComponent<Image>().enabled = false;
        indic.enabled = false;
        yield return new WaitForSeconds(0.02f);
        curseurs[currentItem].enabled = false;
    }
}
