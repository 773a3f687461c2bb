/*
 * Draws a board block whose color picks its sprite from a shared BlockConfig; SetColor keeps the
 * stored color and the sprite in step.
 */
using UnityBox.Factory;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Block : Item
{
    [SerializeReference]
    private BlockConfig config;
    [SerializeReference]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Enum_BlockColor color;

    public Enum_BlockColor Color
    {
        get
        {
            return color;
        }
        private set { color = value; }
    }

    public void SetColor(Enum_BlockColor pColor)
    {
        color = pColor;
        // Gets null, leaving no sprite, when the config has no entry for the color.
        spriteRenderer.sprite = config.GetColorSprite(pColor);
    }
}
