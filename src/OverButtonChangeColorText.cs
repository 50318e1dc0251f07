/*
 * Highlights a button's label while the pointer is over it: white on enter and grey on exit,
 * through explicit interface implementations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OverButtonChangeColorText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text text;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        text.color = Color.white;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        text.color = Color.grey;
    }
}
