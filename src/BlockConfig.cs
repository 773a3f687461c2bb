/*
 * Maps block colors to sprites by pairing the two serialized arrays index by index, and rebuilds
 * that lookup after every deserialization.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class BlockConfig : ScriptableObject, ISerializationCallbackReceiver
{
    [SerializeReference]
    Sprite[] sprites;
    [SerializeReference]
    Enum_BlockColor[] colors;
    Dictionary<Enum_BlockColor, Sprite> colorSprites;

    public Sprite GetColorSprite(Enum_BlockColor color)
    {
        if (colorSprites.TryGetValue(color, out Sprite s))
        {
            return s;
        }
        return null;
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        colorSprites = new Dictionary<Enum_BlockColor, Sprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            // Each color must appear once, since Add throws on a repeated key, and colors needs at
            // least as many entries as sprites.
            colorSprites.Add(colors[i], sprites[i]);
        }
    }
}
