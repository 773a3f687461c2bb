/*
 * Shifts its RectTransform down 100 units once at start on screens at least twice as tall as wide,
 * such as 2340 by 1080.
 */
using UnityEngine;

public class NotchHelper : MonoBehaviour
{
    void Start()
    {
        if (Screen.height * 1.0f / Screen.width >= 2.0f)
        {
            var rect = GetComponent<RectTransform>();
            var position = rect.anchoredPosition;
            rect.anchoredPosition = new Vector2(position.x, position.y - 100);
        }
    }

    void Update()
    {

    }
}
