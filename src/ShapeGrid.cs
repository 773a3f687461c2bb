/*
 * One cell of a shape. SetEnable shows or hides the block and marks whether the cell counts as
 * filled. SetColor records the colour and passes it to the block. SetStar parents a star at the
 * cell's centre and draws it at sorting order 21.
 */
using UnityEngine;

public class ShapeGrid : MonoBehaviour
{
    [SerializeField]
    private Block block;

    public bool isFill = false;
    private Star star;

    public Star Star { get => star; set => star = value; }

    public BoardGrid MatchingGrid { get; set; }
    public void SetStar(Star s)
    {
        star = s;
        var trans = star.transform;
        // Passing false keeps the star's local values, so the position set next puts it at the
        // cell's centre.
        trans.SetParent(this.transform, false);
        trans.localPosition = Vector3.zero;
        star.GetComponent<SpriteRenderer>().sortingOrder = 21;
    }

    public Enum_BlockColor Color { get; set; }

    public void SetEnable(bool isEnable)
    {
        block.gameObject.SetActive(isEnable);
        isFill = isEnable;
    }

    public void SetColor(Enum_BlockColor color)
    {
        Color = color;
        block.SetColor(color);
    }
}
