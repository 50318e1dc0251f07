/*
 * Swaps two UI panels: Enter shows newUI and hides oldUI, and EnterReverse does the opposite, each
 * logging a message.
 */
using UnityEngine;

public class ChangeMenu : MonoBehaviour
{
    public GameObject newUI;
    public GameObject oldUI;

    public void EnterReverse()
    {
        newUI.SetActive(false);
        oldUI.SetActive(true);
        Debug.Log("new interface");
    }

    public void Enter()
    {
        newUI.SetActive(true);
        oldUI.SetActive(false);
        Debug.Log("old interface");
    }
}
