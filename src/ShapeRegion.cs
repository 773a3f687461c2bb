/*
 * Holds the shapes currently offered to the player. CreateShapes first recycles any existing
 * shapes. It then rebuilds saved slots from ShapeSlotData, or draws shapeNum random shapes into
 * slots 0 upward. Each shape pops in from zero scale with a bounce over 0.4 seconds. CheckShape
 * removes a placed shape and refills the region once it is empty.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShapeRegion : MonoBehaviour
{
    [SerializeField]
    private List<Shape> shapes;
    [SerializeField]
    private ShapeRegionConfig shapeRegionConfig;
    [SerializeField]
    private ShapeSet[] shapeConfigs;
    [SerializeField]
    private ResetButton resetButton;
    public List<Shape> Shapes => shapes;

    public void Init(ShapeSlotData[] data)
    {
        // Replaces the serialized list with an empty one sized for shapeNum.
        shapes = new List<Shape>(shapeRegionConfig.shapeNum);
        CreateShapes(data);
    }

    public void CreateShapes(ShapeSlotData[] data = null)
    {
        if (shapes.Count > 0)
        {
            ClearShapes();
        }

        Debug.Log(data == null);

        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                ShapeSlotData slotData = data[i];
                // Null entries are skipped, so only the occupied saved slots are restored.
                if (slotData != null)
                {
                    // shapeId is used as the factory index in the first ShapeSet, the same value
                    // stored as factoryId when a shape is drawn.
                    Shape shape = shapeConfigs[0].GetChosenShape(slotData.shapeId);
                    var trans = shape.transform;
                    // Stops any running tween on a reused transform so that an old animation
                    // cannot override the new scale.
                    trans.DOKill();
                    trans.position = shapeRegionConfig.positions[slotData.shapeSlotIndex];
                    trans.localScale = Vector3.zero;
                    trans.DOScale(shapeRegionConfig.shapeScale, 0.4f).SetEase(Ease.OutBounce);

                    // Init receives the target scale rather than the current zero, so Resettle
                    // later restores the full size.
                    shape.Init(Camera.main, slotData.shapeSlotIndex, shapeRegionConfig.positions[slotData.shapeSlotIndex], shapeRegionConfig.shapeScale, slotData.color);
                    shapes.Add(shape);
                }
            }
        }
        else
        {
            for (int i = 0; i < shapeRegionConfig.shapeNum; i++)
            {
                Shape shape = shapeConfigs[0].GetShape();
                var trans = shape.transform;
                trans.DOKill();
                trans.position = shapeRegionConfig.positions[i];
                trans.localScale = Vector3.zero;
                trans.DOScale(shapeRegionConfig.shapeScale, 0.4f).SetEase(Ease.OutBounce);

                shape.Init(Camera.main, i, shapeRegionConfig.positions[i], shapeRegionConfig.shapeScale);
                shapes.Add(shape);
            }
        }

    }

    private void ClearShapes()
    {
        foreach (Shape shapeItem in shapes)
        {
            shapeItem.Recycle();
        }
        shapes.Clear();

    }

    //放置一个shape后将其移除，若区域已空则重新生成。
    public void CheckShape(Shape shape)
    {
        shapes.Remove(shape);
        if (shapes.Count == 0)
        {
            CreateShapes();
        }
    }


}
