/*
 * Holds the board size, 10 × 10 by default, and the cell prefab.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameBoardConfig : ScriptableObject
{
    public BoardGrid prefab;
    public int column = 10, row = 10;
}
