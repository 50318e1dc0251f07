/*
 * Clicking this UI object closes the application with Application.Quit, then logs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuitGame : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Application.Quit();
        Debug.Log("App is exiting");
    }
}
