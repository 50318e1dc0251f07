/*
 * Shows the player's hit points as six UI heart images found by tags H1 to H6, switching each one
 * on or off for a health value from 6 down to 0. The image references are static, so every
 * instance's Awake overwrites the same six fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour {

	private static Image h1;
	private static Image h2;
	private static Image h3;
	private static Image h4;
	private static Image h5;
	private static Image h6;
	
    public void Awake()
    {
	    h1 = GameObject.FindGameObjectWithTag("H1").GetComponent<Image>();
	    h2 = GameObject.FindGameObjectWithTag("H2").GetComponent<Image>();
	    h3 = GameObject.FindGameObjectWithTag("H3").GetComponent<Image>();
	    h4 = GameObject.FindGameObjectWithTag("H4").GetComponent<Image>();
	    h5 = GameObject.FindGameObjectWithTag("H5").GetComponent<Image>();
	    h6 = GameObject.FindGameObjectWithTag("H6").GetComponent<Image>();
    }

    /// <summary>
    /// Shows all six images whatever value is passed.
    /// </summary>
    public void SetBaseHealth(int health) {

	    h1.enabled = true;
	    h2.enabled = true;
	    h3.enabled = true;
	    h4.enabled = true;
	    h5.enabled = true;
	    h6.enabled = true;

    }
    
    /// <summary>
    /// Each branch sets all six images: 5 hides h3, 4 also hides h6, 3 also hides h2, 2 also hides
    /// h5, 1 leaves only h4, and 0 or below hides all. Values above 6 change nothing.
    /// </summary>
    public void SetHealth(int health) {

	    if (health == 6) {
		    SetBaseHealth(6);
	    }

	    if (health == 5) {
		    h3.enabled = false;
		    
		    h1.enabled = true;
		    h2.enabled = true;
		    h4.enabled = true;
		    h5.enabled = true;
		    h6.enabled = true;

	    }

	    if (health == 4) {
		    
		    h1.enabled = true;
		    h2.enabled = true;
		    h3.enabled = false;
		    h4.enabled = true;
		    h5.enabled = true;
		    h6.enabled = false;

	    }
	    if (health == 3) {

		    h1.enabled = true;
		    h3.enabled = false;
		    h4.enabled = true;
		    h5.enabled = true;
		    h6.enabled = false;
		    
		    h2.enabled = false;

	    }
	    if (health == 2) {
		    
		    h1.enabled = true;
		    h3.enabled = false;
		    h4.enabled = true;
		    h6.enabled = false;
		    
		    h2.enabled = false;
		    h5.enabled = false;

	    }
	    if (health == 1) {

		    h1.enabled = false;
		    h2.enabled = false;
		    h3.enabled = false;
		    h4.enabled = true;
		    h5.enabled = false;
		    h6.enabled = false;
	    }
	    
	    // Zero and negative values share this branch, so damage beyond zero still clears every
	    // image.
	    if (health <= 0) {

		    h1.enabled = false;
		    h2.enabled = false;
		    h3.enabled = false;
		    h4.enabled = false;
		    h5.enabled = false;
		    h6.enabled = false;
		    
	    }
    }

}
