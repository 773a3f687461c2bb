/*
 * Asset data for the shape region: how many shapes to offer, their display scale, and one position
 * per slot index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShapeRegionconfig", menuName = "Config/Shape Region Config")]
public class ShapeRegionConfig : ScriptableObject
{
    public int shapeNum;
    public Vector3 shapeScale = new Vector3(0.5f, 0.5f, 1f);
    public Vector3[] positions;
}
