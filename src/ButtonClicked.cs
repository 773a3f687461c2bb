/*
 * Moves the button 6.5 units down on press and the same amount up on release, so the two cancel
 * out.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClicked : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform button;

    public void OnPointerDown(PointerEventData eventData)
    {
        button.anchoredPosition -= new Vector2(0, 6.5f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        button.anchoredPosition += new Vector2(0, 6.5f);
    }
}
