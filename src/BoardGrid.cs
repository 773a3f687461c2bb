/*
 * Models one board cell that holds at most one block and an optional star. A color written through
 * Color is kept until SetBlock applies it to the next block, while reading Color asks the current
 * block, so reading needs a block present. Match empties the cell at once and recycles the block
 * after its shrink animation.
 */
using DG.Tweening;
using UnityEngine;

public class BoardGrid : MonoBehaviour
{
    [SerializeField]
    private Block block;
    [SerializeField]
    private Star star;
    private bool isMatching;
    Enum_BlockColor color;

    public int column, row;

    public Star Star
    {
        get
        {
            return star;
        }
        set
        {
            star = value;
        }
    }

    public bool Filled
    {
        get
        {
            return block != null;
        }
    }

    public Enum_BlockColor Color
    {
        get { return block.Color; }
        set
        {
            this.color = value;
        }
    }

    public void SetBlock(Block b)
    {
        block = b;
        isMatching = false;
        block.transform.localScale = Vector3.one;
        block.transform.position = transform.position;
        block.SetColor(color);
    }

    public void SetStar(Star star)
    {
        Star = star;
        Star.transform.SetParent(transform, false);
        Star.transform.localPosition = Vector3.zero;
        star.GetComponent<SpriteRenderer>().sortingOrder = 11;
    }

    public void Match(float delayTime = 0)
    {
        if (!block)
        {
            return;
        }

        isMatching = true;
        Block b = block;
        // Cleared before the tween so Filled turns false immediately and a second Match on this
        // cell returns early.
        block = null;
        b.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
         {
             b.Recycle();
         });
    }
}
