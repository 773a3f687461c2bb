/*
 * Asset listing shape factories with matching weights. GetShape picks a factory at random in
 * proportion to its weight, while GetChosenShape uses the index it is given. Both stamp the
 * factory index on the shape so that it can be saved and rebuilt later.
 */
using UnityBox.Factory;
using UnityEngine;

[CreateAssetMenu(fileName = "ShapeSet", menuName = "Config/Shape Set")]
public class ShapeSet : ScriptableObject
{
    [SerializeField]
    private ObjectFactory[] shapeFactories;

    [SerializeField]
    private int[] weights;

    public Shape GetShape()
    {
        int totalWeight = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            totalWeight += weights[i];
        }

        int randomPoint = Random.Range(0, totalWeight);

        int index = shapeFactories.Length - 1;

        // Walks down from the last factory. With weights 1, 2, 3 the total is 6: point 4 stops at
        // index 2, point 2 at index 1 and point 0 at index 0.
        while (randomPoint < totalWeight - weights[index])
        {
            totalWeight -= weights[index];
            index--;
        }

        Shape shape= shapeFactories[index].Get<Shape>();
        shape.factoryId=index;
        return shape;
    }

    public Shape GetChosenShape(int index)
    {
        Shape shape = shapeFactories[index].Get<Shape>();
        shape.factoryId = index;
        return shape;
    }
}
