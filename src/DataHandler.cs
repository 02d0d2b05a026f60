using System;

/// <summary>
/// Holds the game's saved data while the game runs; it is read from the save on first use.
/// </summary>
public class DataHandler
{
    public static readonly DataHandler Instance = new DataHandler();

    GameData data;

    public GameData Data
    {
        get
        {
            if (data == null)
            {
                data = SaveLoadManager.LoadData();
            }
            return data;
        }
        set { data = value; }
    }
}

/// <summary>
/// What the game saves: the coins, the purchases, and each gun's state.
/// </summary>
[Serializable]
public class GameData
{
    public int coins;
    public bool removeAds, isUnlimitedAmmo;
    public GunData[] Guns;
}

/// <summary>
/// One gun: owned or not, its bullets, its price, and which of its skins are owned (one per skin on the screen).
/// </summary>
[Serializable]
public class GunData
{
    public bool isUnlock;
    public int Ammo, gunPrice;
    public bool[] gunSkins;
}
