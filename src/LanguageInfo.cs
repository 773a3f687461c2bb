/*
 * Keeps a key-to-text list and rebuilds a dictionary from it both before serialization and after
 * deserialization, so lookups follow the list; a repeated key keeps its last value.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class LanguageInfo : ScriptableObject, ISerializationCallbackReceiver
{
    public List<LanguageSet> infos;
    public Dictionary<string, string> dic;

    public void OnBeforeSerialize()
    {
        dic = new Dictionary<string, string>();
        foreach (var item in infos)
        {
            dic[item.key] = item.value;
        }
    }

    public void OnAfterDeserialize()
    {
        dic = new Dictionary<string, string>();
        foreach (var item in infos)
        {
            dic[item.key] = item.value;
        }
    }
}
