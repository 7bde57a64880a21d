/*
 * Keeps one SaveData in a static field, which the saveData getter loads the first time it is read,
 * from SaveData.xml under persistentDataPath, using XmlSerializer. When the file does not exist,
 * Load makes a new SaveData with a random name and ID and saves it at once, so later runs reuse
 * that ID.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class SaveData
{
    public bool Shadow = true;
    public bool Grass = true;
    public string MyName;
    public string Guid;
}

/// <summary>
/// The saved switches and player ID, an XML file read when first used.
/// </summary>
public static class DataManager
{
    private static SaveData data;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveData.xml"); }
    }

    public static SaveData saveData
    {
        get
        {
            if (data == null)
            {
                Load();
            }
            return data;
        }
    }

    private static void Load()
    {
        if (File.Exists(FilePath))
        {
            using (var stream = File.OpenRead(FilePath))
            {
                data = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(stream);
            }
            return;
        }
        //初回起動 名前とIDを作る
        data = new SaveData();
        // The name and the ID come from two separate GUIDs; the name drops the dashes, leaving 32
        // hex digits.
        data.MyName = MakeGUID.Make().guid.Replace("-", string.Empty);
        data.Guid = MakeGUID.Make().guid;
        Save();
    }

    public static void Save()
    {
        using (var stream = File.Create(FilePath))
        {
            new XmlSerializer(typeof(SaveData)).Serialize(stream, saveData);
        }
    }
}
