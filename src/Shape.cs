/*
 * A draggable piece held in a slot and built from ShapeGrid cells. Init records the slot, home
 * position and scale, and colours every cell. On the first call only, it also gathers the filled
 * cells and builds a column-by-row layout. Any call may place a star. During a drag, OnSelect
 * lifts and enlarges the piece, OnDrag follows the pointer, and OnDeselect recycles it or sends it
 * home, then clears each cell's board match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityBox.Factory;
using UnityEngine;

public class Shape : Item
{
    public int index;//所在槽位索引
    public int factoryId;//标识该方块是哪个工厂产出的
    public ShapeGrid[] grids;
    [SerializeField]
    private ObjectFactory starFactory;//工厂用于产出星星
    public int column, row;
    public ShapeGrid[,] layout;
    /// <summary>
    /// The cell at column 0, row 0 of the layout, which exists only after the first Init.
    /// </summary>
    public ShapeGrid FirstGrid
    {
        get
        {
            return layout[0, 0];
        }
    }
    private List<ShapeGrid> filledGrids = new List<ShapeGrid>();
    public int blockNum = 0;

    private Vector3 originalPos = Vector3.zero;
    private Vector3 originalScale = Vector3.one;
    private Vector3 pointerPosition = Vector3.zero;
    private Vector3 dragOffset = Vector3.zero;

    public Enum_BlockColor color = Enum_BlockColor.Uninit;

    private bool inited = false;

    private new Camera camera;
    public void Init(Camera c, int slotIndex, Vector3 position, Vector3 scale, Enum_BlockColor cl = Enum_BlockColor.Uninit)
    {
        //记忆camera
        if (!camera)
        {
            camera = c;
        }

        //记录对应槽位
        index = slotIndex;

        originalPos = position;
        //设置scale大小
        originalScale = scale;
        //设置颜色
        color = cl == Enum_BlockColor.Uninit ? (Enum_BlockColor)Random.Range(0, 7) : cl;
        foreach (var g in grids)
        {
            g.SetColor(color);
            // The inited guard stops a reused piece from adding its filled cells and blockNum a
            // second time.
            if (!inited && g.isFill)
            {
                filledGrids.Add(g);
                blockNum++;
            }
        }

        if (layout == null)
        {
            layout = new ShapeGrid[column, row];
            for (int i = 0; i < grids.Length; i++)
            {
                // Cells are listed row by row. With column 3, grid index 4 goes to layout[1, 1]
                // and index 5 to layout[2, 1].
                layout[i % column, i / column] = grids[i];
            }
        }

        //15%的概率在一个填充格上放置星星
        if (Random.Range(0, 100) < 15)
        {
            // The star goes on one of the filled cells gathered during the first Init.
            int index = Random.Range(0, filledGrids.Count);
            filledGrids[index].SetStar(starFactory.Get<Star>());
        }

        if (!inited)
        {
            inited = true;
        }
    }


    public void OnSelect()
    {
        Vector3 clickPoint = camera.ScreenToWorldPoint(Input.mousePosition);
        pointerPosition = new Vector3(transform.position.x, transform.position.y + 2.0f, 0f);
        transform.localPosition = pointerPosition;
        // This multiplies the current scale; OnDeselect and Resettle put originalScale back.
        transform.localScale *= 1.8f;

        // Keeping this offset means the piece stays at its lifted spot relative to the pointer
        // instead of jumping under it.
        dragOffset = clickPoint - pointerPosition;
    }

    public void OnDrag()
    {
        Vector3 currentMousePos = camera.ScreenToWorldPoint(Input.mousePosition);
        transform.localPosition = currentMousePos - dragOffset;
    }

    public void OnDeselect(bool canFill)
    {
        transform.localScale = originalScale;

        if (canFill)
        {
            Recycle();
        }
        else
        {
            Resettle();
        }

        foreach (var grid in grids)
        {
            grid.MatchingGrid = null;
        }
    }

    public void Resettle()
    {
        transform.localScale = originalScale;

        transform.position = originalPos;
    }
    public override void Recycle()
    {
        base.Recycle();
    }
}
