/*
 * Advances an in-game clock each physics step and shows it as HH:MM with a day count. It also
 * drives a post-processing Volume weight that ramps up during hour 21 and back down during hour 6,
 * switching a set of lights near the end of each ramp. Each step copies the clock and the weight
 * into TimeForSave.instance, so a TimeForSave must exist in the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DayNightCycle : MonoBehaviour
{
    public int days = 1;
    public float tick;

    private const double FIXED_WEIGHT = 0.4916667;

    public float seconds=0;
    public int mins=0;
    public int hours=0;

    private static Text timeDisplay;
    private static Text dayDisplay;

    public float Weight;

    public bool activateLights;

    public GameObject[] lights;


    private static Volume ppv;

    void Start()
    {
        StartCoroutine(ApplyWeight());
    }
    /// <summary>
    /// Reapplies Weight to the Volume 3 seconds after Start; CalcTime also writes it every physics
    /// step.
    /// </summary>
    IEnumerator ApplyWeight()
    {
        yield return new WaitForSeconds(3);
        ppv.weight = Weight;
    }

    void Awake()
    {
        timeDisplay = GameObject.FindGameObjectWithTag("TimeDisplay").GetComponent<Text>();
        dayDisplay = GameObject.FindGameObjectWithTag("DayDisplay").GetComponent<Text>();
        ppv = GameObject.FindGameObjectWithTag("Volume").GetComponent<Volume>();
    }
    void FixedUpdate()
    {
        CalcTime();
        DisplayTime();

        // In the "Niveau 1" scene the ramps in ControlPPV are skipped and Weight is pinned to
        // FIXED_WEIGHT. CalcTime has already pushed Weight to the Volume above, so the pinned
        // value reaches it on the next step.
        if (SceneManager.GetActiveScene().name == "Niveau 1")
        {
            Weight = (float) FIXED_WEIGHT;
        }

        TimeForSave.instance.seconds = seconds;
        TimeForSave.instance.mins = mins;
        TimeForSave.instance.hours = hours;
        TimeForSave.instance.days = days;
        TimeForSave.instance.Weight = Weight;
    }

    public void CalcTime()
    {
        // Game time moves by tick game seconds per real second. For example, tick 60 with a 0.02 s
        // fixed step adds 1.2 s, so a game minute takes 50 steps.
        seconds += Time.fixedDeltaTime * tick ;

        // Seconds is set to 0 rather than reduced by 60, so the overshoot is dropped. The checks
        // run in order, so one step can roll seconds, minutes and hours together.
        if (seconds >= 60)
        {
            seconds = 0;
            mins = mins + 1;
        }
        if (mins >= 60)
        {
            mins = 0;
            hours = hours + 1;
        }
        if (hours >= 24)
        {
            hours = 0;
            days = days + 1;
        }

        ControlPPV();
        ppv.weight = Weight;
    }    
    
    public void ControlPPV()
    {
        // Outside hours 21 and 6, Weight is left alone, so the value reached at the end of a ramp
        // holds until the next ramp.
        if (hours >= 21 && hours < 22)
        {
            if (!(SceneManager.GetActiveScene().name == "Niveau 1"))
            {
                // For the evening ramp, 21:00 gives 0, 21:30 gives 0.25 and 21:59 gives about
                // 0.49.
                Weight = (float) mins / 120;
                // activateLights makes the lights switch on once, at the first step past 21:45,
                // not every step.
                if (!(activateLights) && mins > 45)
                {
                    for (int i = 0; i < lights.Length; i++)
                    {
                        lights[i].SetActive(true);
                    }
                    activateLights = true;
                }
            }
        }

        if (hours >= 6 && hours < 7)
        {
            if (!(SceneManager.GetActiveScene().name == "Niveau 1"))
            {
                // The morning ramp runs the other way: 06:00 gives 0.5, 06:30 gives 0.25 and 06:59
                // gives about 0.008; the lights go off once past 06:45.
                Weight = (float)(0.5 - mins / 120f);
                if (activateLights && mins > 45)
                {
                    for (int i = 0; i < lights.Length; i++)
                    {
                        lights[i].SetActive(false);
                    }
                    activateLights = false;
                }
            }
        }
    }
    
    public void DisplayTime()
    {
        // The 00 format pads to two digits, so 9 hours and 5 minutes shows as 09:05.
        timeDisplay.text = string.Format("{0:00}:{1:00}", hours, mins);
        dayDisplay.text = "Day: "+ days ;
    }
}
