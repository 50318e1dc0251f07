/*
 * Holds the clock and Weight that DayNightCycle copies in every physics step; the first instance
 * to wake becomes the static instance, and later ones only log a warning.
 */
using UnityEngine;

public class TimeForSave : MonoBehaviour
{
    public int days = 1;
    public float seconds;
    public int mins;
    public int hours;

    public static TimeForSave instance;
    
    public float Weight;

    void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("Il y a plus d'une instance de position dans la scène");
        }
        else
        {
            instance = this;
        }
    }

}
