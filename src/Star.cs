/*
 * A pooled star that also detaches from its cell when recycled.
 */
using UnityBox.Factory;
using UnityEngine;

public class Star : Item
{
    public override void Recycle()
    {
        base.Recycle();
        transform.SetParent(null);
    }
}
