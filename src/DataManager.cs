/*
 * Keeps the three kinds of save data in a dictionary keyed by Enum_SaveData, each stored as a
 * BinaryFormatter file named after its key in persistentDataPath. The first Instance access loads
 * all three and falls back to a fresh object when a file is missing or unreadable. Callers change
 * the objects returned by GetSaveData or swap them with SetSaveData, and nothing reaches disk
 * until Save is called for that key.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public abstract class BaseSaveData
{
    public void Save(BinaryFormatter formatter, string name)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            formatter.Serialize(stream, this);
            // The whole object graph is written, replacing any earlier file, for example
            // "ScoreData.dat".
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name) + ".dat", stream.ToArray());
        }
    }
}

[System.Serializable]
public class BoardGridData
{
    public bool isFilled;
    public bool isStar;
    public Enum_BlockColor color;
}

[System.Serializable]
public class ShapeSlotData
{
    public int shapeId;
    public int shapeSlotIndex;
    public Enum_BlockColor color;
}

[System.Serializable]
public class BoardData : BaseSaveData
{
    /// <summary>
    /// Indexed [column, row], the same order GameBoard.InitWithSave reads.
    /// </summary>
    public BoardGridData[,] boardGrids;
    public ShapeSlotData[] shapeIds;
}

[System.Serializable]
public class StarData : BaseSaveData
{
    public int refreshTimes;
    public int starNum;

    /// <summary>
    /// Runs only for a fresh object; a deserialized one keeps its stored refreshTimes because
    /// BinaryFormatter does not call constructors.
    /// </summary>
    public StarData()
    {
        refreshTimes = 1;
    }
}

[System.Serializable]
public class ScoreData : BaseSaveData
{
    public int currentScore;
    public int highScore;

    /// <summary>
    /// Only ever raises highScore; a lower currentScore leaves it unchanged.
    /// </summary>
    public void SetHighScore()
    {
        if (currentScore > highScore)
        {
            highScore = currentScore;
        }
    }
}

public class DataManager
{
    public enum Enum_SaveData
    {
        BoardData,
        StarData,
        ScoreData,
    }
    
    private static DataManager instance;
    public Dictionary<Enum_SaveData, BaseSaveData> saveDatas = new Dictionary<Enum_SaveData, BaseSaveData>();
    BinaryFormatter binaryFormatter = new BinaryFormatter();

    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DataManager();

                //加载数据
                instance.saveDatas.Add(Enum_SaveData.BoardData, instance.Load<BoardData>(Enum_SaveData.BoardData.ToString()));
                instance.saveDatas.Add(Enum_SaveData.ScoreData, instance.Load<ScoreData>(Enum_SaveData.ScoreData.ToString()));
                instance.saveDatas.Add(Enum_SaveData.StarData, instance.Load<StarData>(Enum_SaveData.StarData.ToString()));
            }

            return instance;
        }

        private set
        {
            //为了验证单例规范，因为实际只需写get
            instance = value;
        }
    }

    public T Load<T>(string name) where T : BaseSaveData, new()
    {
        try
        {
            string path = Path.Combine(Application.persistentDataPath, name) + ".dat";
            if (!File.Exists(path))
            {
                return new T();
            }

            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                // The as cast gives null when the file holds a different type, and that null is
                // what gets stored.
                return binaryFormatter.Deserialize(stream) as T;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return new T();
        }
    }

    public void Save(Enum_SaveData saveType)
    {
        saveDatas[saveType].Save(binaryFormatter, saveType.ToString());
    }

    public T GetSaveData<T>(Enum_SaveData saveType) where T : BaseSaveData
    {
        // Throws for a key that is not in the dictionary, and returns null when the stored object
        // is not a T.
        return saveDatas[saveType] as T;
    }

    public void SetSaveData<T>(Enum_SaveData saveType, T data) where T : BaseSaveData
    {
        saveDatas[saveType] = data;
    }
}
