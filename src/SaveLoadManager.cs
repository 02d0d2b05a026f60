using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes the saved data, as XML in a file under Application.persistentDataPath.
/// </summary>
public static class SaveLoadManager
{
    static readonly XmlSerializer serializer = new XmlSerializer(typeof(GameData));

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveData.xml"); }
    }

    /// <summary>
    /// The saved data, or on the first start the starting data: gun 1 owned with its first skin and 20 bullets,
    /// guns 2 and 3 for sale.
    /// </summary>
    public static GameData LoadData()
    {
        if (!File.Exists(FilePath))
        {
            return new GameData { coins = 1000, Guns = new[] { NewGun(true, 0), NewGun(false, 1000), NewGun(false, 2000) } };
        }
        using (FileStream stream = File.OpenRead(FilePath))
        {
            return (GameData)serializer.Deserialize(stream);
        }
    }

    public static void SaveDate(GameData data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream stream = File.Create(FilePath))
        {
            serializer.Serialize(stream, data);
        }
    }

    static GunData NewGun(bool owned, int price)
    {
        return new GunData { isUnlock = owned, Ammo = owned ? 20 : 0, gunPrice = price, gunSkins = new[] { owned, false, false } };
    }
}
