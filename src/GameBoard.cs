/*
 * Runs the placement board. Init maps the child cells into a [column, row] array and restores a
 * save, CheckFill previews a dragged Shape by picking the cells it would cover, and FillShape
 * commits that preview. FillShape places blocks and moves stars, then CheckMatch clears every full
 * column and row, flies stars to the counter and scores with a combo multiplier. The preview lists
 * are shared state: CheckFill fills them, FillShape reads them and ClearFillingData empties them,
 * so FillShape relies on a CheckFill run for the same shape. CheckShapeFill separately answers
 * whether a shape fits anywhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityBox.Factory;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using TMPro;

public class GameBoard : MonoBehaviour
{
    [SerializeReference]
    private GameBoardConfig config;
    [SerializeField]
    private BoardGrid[,] grids;

    public BoardGrid[,] Grids { get { return grids; } }
    [SerializeField]
    private ObjectFactory blockFactory, starFactory;

    /// <summary>
    /// Cells to clear after one placement; a cell in both a full row and a full column appears
    /// twice, and its second Match returns early.
    /// </summary>
    List<BoardGrid> matchingGrids = new List<BoardGrid>(30);
    //填充图形时 预览标记的对象们
    public List<BoardGrid> fillingGrids = new List<BoardGrid>(10);
    //填充图形时 可触发消除的行列
    public List<int> matchingColumns = new List<int>(10), matchingRows = new List<int>(10);
    /// <summary>
    /// Full lines found by CheckMatch, counted only for the score.
    /// </summary>
    List<int> matchedColumns = new List<int>(), matchedRows = new List<int>();
    public bool CanFill { get { return fillingGrids.Count > 0; } }


    /// <summary>
    /// Counts consecutive placements that cleared something; a placement that clears nothing resets
    /// it to 0.
    /// </summary>
    int combo = 0;

    public void Init(BoardGridData[,] data)
    {
        grids = new BoardGrid[config.column, config.row];
        //初始化棋盘上的格子
        for (int i = 0; i < transform.childCount; i++)
        {
            BoardGrid g = transform.GetChild(i).GetComponent<BoardGrid>();
            // Children are taken in order, row after row: with 10 columns, child 23 becomes column
            // 3, row 2. There must be no more than column × row children.
            int x = i % config.column, y = i / config.column;
            grids[x, y] = g;
            g.column = x;
            g.row = y;
        }

        //加载上次的存档
        if (data != null)
        {
            InitWithSave(data);
        }
    }

    public void InitWithSave(BoardGridData[,] data)
    {
        for (int y = 0; y < config.row; y++)
        {
            for (int x = 0; x < config.column; x++)
            {
                if (data[x, y] != null && data[x, y].isFilled)
                {
                    BoardGrid g = grids[x, y];
                    // Sets the pending color first, because SetBlock applies it to the new block.
                    g.Color = data[x, y].color;
                    g.SetBlock(blockFactory.Get<Block>());
                    if (data[x, y].isStar)
                    {
                        g.SetStar(starFactory.Get<Star>());
                    }
                }

            }
        }
    }

    public void FillShape(Shape shape)
    {
        if (CanFill)
        {
            // Placement points are awarded only when the preview found cells to fill.
            GameManager.Instance.AddScore(shape.blockNum);
        }
        foreach (var item in shape.grids)
        {
            // Only shape cells that CheckFill linked to a board cell hand over their star.
            if (item.MatchingGrid && item.Star)
            {
                item.MatchingGrid.SetStar(item.Star);
                item.Star = null;
            }
        }
        foreach (var g in fillingGrids)
        {
            Block b = blockFactory.Get<Block>();
            // SetBlock colors each block with the pending color that CheckFill gave the cell.
            g.SetBlock(b);
        }

        CheckMatch(shape);
        // Called before ClearFillingData so it still sees whether the preview succeeded.
        shape.OnDeselect(CanFill);
        ClearFillingData(shape);
    }

    //检查图形拖拽到棋盘上时图形响应的不同效果
    public bool CheckShapeFill(Shape shape)
    {
        // Tries every cell as the position of the shape's layout[0,0] and stops at the first one
        // where the whole layout fits, so true means the shape can be placed somewhere.
        bool result = false;
        Vector2Int startFill = Vector2Int.zero;//记录对形状右上角格子放置在哪个格子上

        //自下而上一行行检查格子
        foreach (var item in grids)
        {
            //当前格子不可放置，跳到下一个格子
            if (item.Filled && shape.FirstGrid.isFill)
            {
                continue;
            }
            //索引不够，则不需要继续检查
            if (item.column + shape.column > config.column || item.row + shape.row > config.row)
            {
                // For example, with 10 columns a 3-wide shape anchored at column 8 would need
                // column 10, so it is skipped, while column 7 still fits.
                continue;
            }

            startFill.x = item.column;
            startFill.y = item.row;
            if (!CheckRest(shape, startFill))
            {
                continue;
            }

            result = true;
            break;
        }

        return result;
    }

    /// <summary>
    /// Checks every layout cell except [0,0], which the caller has already tested; a cell conflicts
    /// only when the shape fills it and the board cell is already filled.
    /// </summary>
    bool CheckRest(Shape shape, Vector2Int startFill)
    {
        for (int y = 0; y < shape.row; y++)
        {
            for (int x = 0; x < shape.column; x++)
            {
                if (x == 0 && y == 0)
                {
                    continue;
                }
                BoardGrid g = grids[startFill.x + x, startFill.y + y];
                ShapeGrid s = shape.layout[x, y];

                //如果有格子要填充，该格子已被填充，则不能放置
                if (g.Filled && s.isFill)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void CheckFill(Shape shape)
    {
        fillingGrids.Clear();
        // The 999 values stay when no board cell is near enough, and the bounds check below then
        // rejects the position.
        Vector2Int startFill = new Vector2Int(999, 999);
        
        //自下而上一行行检查格子
        foreach (var item in grids)
        {
            //主格距离（0.9）太远，跳过
            if (Vector2.Distance(shape.FirstGrid.transform.position, item.transform.position) >= 0.9f)
            {
                continue;
            }
            //当前格子不可填充与该图形的核心格子不可填充，跳过
            if (item.Filled && shape.FirstGrid.isFill)
            {
                continue;
            }
            startFill.x = item.column;
            startFill.y = item.row;

            // A shape whose first cell is empty takes its position from the first nearby cell,
            // filled or not, and marks nothing there.
            if (!shape.FirstGrid.isFill)
            {
                break;
            }

            fillingGrids.Add(item);
            shape.FirstGrid.MatchingGrid = item;
            // This is only the pending color; the cell shows it once FillShape calls SetBlock.
            item.Color = shape.FirstGrid.Color;

            if (!matchingColumns.Contains(item.column))
            {
                matchingColumns.Add(item.column);
            }
            if (!matchingRows.Contains(item.row))
            {
                matchingRows.Add(item.row);
            }
            break;
        }

        // A filled first cell with no free board cell within 0.9 units means there is no preview.
        if (shape.FirstGrid.isFill && fillingGrids.Count == 0)
        {
            ClearFillingData(shape);
            return;
        }

        //索引不够 清除标记数据并且return
        if (startFill.x + shape.column > config.column || startFill.y + shape.row > config.row)
        {
            ClearFillingData(shape);
            return;
        }

        //自下而上一行行检查格子
        //图片按行左右扫描
        for (int y = 0; y < shape.row; y++)
        {
            for (int x = 0; x < shape.column; x++)
            {
                if (x == 0 && y == 0)
                {
                    continue;
                }
                BoardGrid g = grids[startFill.x + x, startFill.y + y];
                ShapeGrid s = shape.layout[x, y];

                //如果有格子要填充，该格子已被填充，则不能填充
                if (g.Filled && s.isFill)
                {
                    // One conflict cancels the whole preview, including cells already marked in
                    // this pass.
                    ClearFillingData(shape);
                    return;
                }

                //如果该shapegrid可填充则标记它们的对应规则下的matchinggrid
                if (s.isFill)
                {
                    fillingGrids.Add(g);
                    s.MatchingGrid = g;
                    // Every filled cell takes the first cell's color, so a placed shape is all one
                    // color.
                    g.Color = shape.FirstGrid.Color;

                    if (!matchingColumns.Contains(g.column))
                    {
                        matchingColumns.Add(g.column);
                    }
                    if (!matchingRows.Contains(g.row))
                    {
                        matchingRows.Add(g.row);
                    }
                }
            }
        }
    }

    void AddGrids()
    {

    }

    /// <summary>
    /// Undoes a preview: unlinks the shape's cells from board cells and empties the preview and
    /// match lists.
    /// </summary>
    void ClearFillingData(Shape shape)
    {
        foreach (var item in shape.grids)
        {
            item.MatchingGrid = null;
        }

        fillingGrids.Clear();
        matchingColumns.Clear();
        matchingRows.Clear();

        matchedColumns.Clear();
        matchedRows.Clear();
    }

    //填充后 检查是否要消除
    void CheckMatch(Shape shape)
    {
        //记录消完行/列的数量
        //记录消除的格子

        //列消行消
        //遍历所有待检查的列
        foreach (var item in matchingColumns)
        {
            // Only columns the placed shape touched are tested; the queue is emptied at the first
            // empty cell, so only a completely filled column adds its cells.
            Queue<BoardGrid> que = new Queue<BoardGrid>();
            //检查这一列是否被填满
            for (int i = 0; i < config.row; i++)
            {
                BoardGrid g = grids[item, i];
                if (!g.Filled)
                {
                    que.Clear();
                    break;//直接跳出循环
                }
                que.Enqueue(g);
            }

            if (que.Count > 0)
            {
                matchedColumns.Add(item);
            }

            foreach (var grid in que)
            {
                matchingGrids.Add(grid);
            }
        }

        //同上
        foreach (var item in matchingRows)
        {
            Queue<BoardGrid> que = new Queue<BoardGrid>();
            //检查这一行是否被填满
            for (int i = 0; i < config.column; i++)
            {
                BoardGrid g = grids[i, item];
                if (!g.Filled)
                {
                    que.Clear();
                    break;//直接跳出循环
                }
                que.Enqueue(g);
            }
            if (que.Count > 0)
            {
                matchedRows.Add(item);
            }

            //将通过行列消除的格子加入列表依次消除
            foreach (var grid in que)
            {
                matchingGrids.Add(grid);
            }
        }

        foreach (var item in matchingGrids)
        {
            // Match empties the cell but leaves its star, which is handled next.
            item.Match();
            if (item.Star != null)
            {
                Star s = item.Star;
                if (s)
                {
                    s.transform.SetParent(GameManager.Instance.transform);
                    s.gameObject.SetActive(true);
                    // The count changes only in memory here; it reaches disk when the StarData
                    // entry is saved.
                    DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData).starNum++;
                    Sequence seq = DOTween.Sequence();
                    seq.Append(s.transform.DOScale(Vector3.one * 1.2f, 0.3f).SetEase(Ease.OutBack));
                    seq.AppendInterval(0.3f);
                    seq.Append(s.transform.DOMove(GameManager.Instance.imageStar.transform.position, 0.5f));
                    // The counter text is updated only after the flight ends, reading the count at
                    // that moment.
                    seq.Play().OnComplete(() =>
                   {
                       GameManager.Instance.imageStar.transform.DOPunchScale(0.08f * Vector3.one, 0.3f, 10, 1f);
                       GameManager.Instance.textStar.text = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData).starNum.ToString();
                       s.Recycle();
                   });
                    item.Star = null;
                }
            }
        }

        if (matchingGrids.Count > 0)
        {
            combo++;

            // For example, on a 10 × 10 board, one column and one row cleared on the second
            // clearing placement in a row score (10 + 10) × 2 = 40.
            int matchScoreColumn = matchedColumns.Count * config.column;
            int matchScoreRow = matchedRows.Count * config.row;
            GameManager.Instance.AddScore((matchScoreColumn + matchScoreRow) * combo);
        }
        else
        {
            combo = 0;
        }
        // Emptied here so the next placement starts its line count from zero.
        matchedColumns.Clear();
        matchedRows.Clear();
        matchingGrids.Clear();
    }

    public void CheckOver()
    {

    }

    /// <summary>
    /// Removes every star and block on the board, and the blocks shrink away through Match.
    /// </summary>
    public void Clear()
    {
        foreach (var grid in grids)
        {
            if (grid.Star)
            {
                grid.Star.Recycle();
                grid.Star = null;
            }
            grid.Match();
        }
    }
}
