using UnityEngine;

/// <summary>
/// Keeps the player's choices between scenes: the gun and skin picked in the shop, the opponent's in a match, the
/// zoom and the game mode. There is one, made on first use, and it outlives scene loads.
/// </summary>
public class MyGameManager : MonoBehaviour
{
    static MyGameManager instance;

    public static MyGameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("MyGameManager").AddComponent<MyGameManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public int selectedGun = 1, selectedskin = 1;
    public int opponentSelectedGun, opponentSelectedskin;
    public bool IsZoom, IsMultiPlayerMode;

    /// <summary>
    /// The selected gun's bullets, as saved.
    /// </summary>
    public int CurrentGunBullets
    {
        get { return DataHandler.Instance.Data.Guns[selectedGun - 1].Ammo; }
    }
}
