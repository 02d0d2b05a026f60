using System;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: product 11 unlocks every gun with its first skin, 12 gives unlimited ammo. Only a purchase
/// that the store answers paid grants anything; the grant is saved and purchaseComplete is raised.
/// </summary>
public class PurchaseController
{
    public static readonly PurchaseController Instance = new PurchaseController();
    public static event Action purchaseComplete;

    public void BuyProduct(int productNo)
    {
        if (!StoreController.InitiatePurchase(productNo == 11 ? "unlock_all_guns" : "unlimited_ammo"))
        {
            return;
        }
        GameData data = DataHandler.Instance.Data;
        if (productNo == 11)
        {
            foreach (GunData gun in data.Guns)
            {
                gun.isUnlock = true;
                gun.gunSkins[0] = true;
            }
        }
        else
        {
            data.isUnlimitedAmmo = true;
        }
        SaveLoadManager.SaveDate(data);
        if (purchaseComplete != null)
        {
            purchaseComplete();
        }
    }
}
