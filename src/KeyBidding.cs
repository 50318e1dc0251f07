/*
 * Lets the player rebind controls from a menu. Clicking a button whose name is in Buttons waits
 * for the next key press and stores the typed characters in the matching static binding field. The
 * bindings are static, so every instance and any reader share them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class KeyBidding : MonoBehaviour, IPointerClickHandler
{
    private GameObject _button;
    List<string> Buttons = new List<string>();
    public Text text;
    public Text description;

    public void Start()
    {
        Buttons.Add("Forward_Button");
        Buttons.Add("Backward_Button");
        Buttons.Add("Left_Button");
        Buttons.Add("Right_Button");
        Buttons.Add("Jump_Button");
        Buttons.Add("UseObject_Button");
        Buttons.Add("UseSpell_Button");
    }

    public static string Forward = "z";
    public static string Backward = "s";
    public static string Left = "q";
    public static string Right = "d";
    public static string Jump = "Jump";
    public static string UseObject = "e";
    public static string UseSpell = "f";

    public void OnPointerClick(PointerEventData eventData)
    {
        _button = eventData.pointerClick;

        bool check = false;
        int i = 0;

        // i counts entries up to and including the match, so Buttons[i - 1] is the clicked name;
        // with no match, check stays false and nothing starts.
        foreach (string sName in Buttons)
        {
            i++;
            if (sName == _button.name)
            {
                check = true;
                break;
            }
        }

        if (check == true)
        {
            StartCoroutine(ChangeTouch(Buttons[i - 1]));
        }
    }

    /// <summary>
    /// Only waits for a key press.
    /// </summary>
    static IEnumerator ChangeTouch()
    {      
        yield return new WaitUntil(() => (Input.anyKeyDown == true));      
    }

    private IEnumerator ChangeTouch(string sName)
    {
        yield return StartCoroutine(ChangeTouch());

        // The binding name is the text before the first underscore, e.g. UseSpell_Button gives
        // UseSpell, which the switch matches.
        string s = sName.Substring(0, sName.IndexOf("_", StringComparison.Ordinal)); 
        // Input.inputString holds the characters typed during the current frame, read right after
        // the wait ends on the frame a key went down.
        string last = Input.inputString;

        switch (s)
        {
            case "Forward":
                Forward = last;
                break;

            case "Backward":
                Backward = last;
                break;

            case "Left":
                Left = last;
                break;

            case "Right":
                Right = last;
                break;

            case "Jump":
                Jump = last;
                break;

            case "UseObject":
                UseObject = last;
                break;

            case "UseSpell":
                UseSpell = last;
                break;
        }
    }
}
