/*
 * Component with empty Start and Update, so it has no run-time effect.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class GameGrid : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}
