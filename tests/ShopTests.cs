/*
 * Exercises the GunSelection shop: browsing guns and skins, buying with coins, rewarded videos,
 * store purchases, starting a level and going back. Each test starts from a save of 1000 coins
 * with the first gun unlocked and selected. Saved rereads the save file, so asserts see what was
 * persisted rather than what is held in memory.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Scene
{
    public ShopTests()
    {
        Load("GunSelection");
    }

    static GunSelection Shop => Named<GunSelection>("Shop");
    static GameData Saved => SaveLoadManager.LoadData();

    [Fact]
    public void Shows_the_saved_coins_and_the_current_gun_wrapping_around()
    {
        Assert.Equal("1000", Text("Coins"));
        Assert.Equal("<color=white>Bullets :</color>20", Text("Price"));
        Assert.True(On("PlayButton") && !On("BuyButton"));
        Assert.True(!On("Skin1Lock") && On("Skin2Lock") && !Named<Button>("Skin2").interactable);
        // Going back from the first gun wraps around to the third, which is locked and priced at
        // 2000.
        Shop.PreviousGun();
        Assert.Equal("Gun3Skin1", Named<Image>("Gun").sprite.name);
        Assert.Equal("<color=white>Price :</color>2000", Text("Price"));
        Assert.True(On("BuyButton") && !On("PlayButton"));
        Shop.NextGun();
        Assert.Equal("Gun1Specs", Named<Image>("Specs").sprite.name);
    }

    [Fact]
    public void BuyGun_unlocks_it_for_its_price_or_says_there_is_not_enough_cash()
    {
        Shop.NextGun();
        // Buying gun 2 with the 1000 coins leaves 0, as the reload below shows, so gun 2 costs
        // 1000.
        Shop.BuyGun();
        Assert.Equal("Purchase Successfully", Text("NoteText"));
        Time.Run(2.1f);
        // The note hides itself within 2.1 s.
        Assert.False(On("Note"));
        Shop.NextGun();
        Shop.BuyGun();
        Assert.Equal("You don't have enough cash", Text("NoteText"));
        // A failed purchase writes nothing to the save.
        Assert.False(Saved.Guns[2].isUnlock);
        Load("GunSelection");
        Assert.Equal("0", Text("Coins"));
        GunData bought = Saved.Guns[1];
        Assert.True(bought.isUnlock && bought.gunSkins[0]);
        Assert.Equal(20, bought.Ammo);
    }

    [Fact]
    public void Coins_buy_a_skin_or_ammo_until_they_run_out()
    {
        DataHandler.Instance.Data.coins = 2000;
        Shop.BuySkin(2);
        // BuySkinWithCoins confirms whichever dialog was opened last, skin or ammo. The skin plus
        // one ammo pack use up all 2000 coins, and each pack adds 20 bullets.
        Shop.BuySkinWithCoins();
        Assert.True(Saved.Guns[0].gunSkins[1] && !On("Skin2Lock"));
        Assert.Equal("Gun1Skin2", Named<Image>("Gun").sprite.name);
        Shop.BuyAmmo();
        Assert.True(On("BuyPanel"));
        Shop.BuySkinWithCoins();
        Assert.Equal("<color=white>Bullets :</color>40", Text("Price"));
        Shop.BuyAmmo();
        Shop.BuySkinWithCoins();
        Assert.Equal("You don't have enough cash", Text("NoteText"));
        Assert.Equal(0, Saved.coins);
        Assert.Equal(40, Saved.Guns[0].Ammo);
    }

    [Fact]
    public void A_finished_video_grants_what_the_last_dialog_asked_and_with_none_ready_says_so()
    {
        Shop.BuySkin(3);
        Shop.PlayRewardedVideo();
        Assert.True(Saved.Guns[0].gunSkins[2] && !On("Skin3Lock"));
        Shop.BuyAmmo();
        Shop.PlayRewardedVideo();
        Assert.Equal(40, Saved.Guns[0].Ammo);
        // A ConsoliAds created after the scene has loaded has no video ready, so the third request
        // grants nothing.
        ConsoliAds.Instance = new ConsoliAds();
        Shop.PlayRewardedVideo();
        Assert.Equal("No video avalable at this time try later", Text("NoteText"));
        Assert.Equal(40, Saved.Guns[0].Ammo);
    }

    [Fact]
    public void The_store_grants_only_a_paid_purchase()
    {
        Shop.NextGun();
        Shop.UnlockAllGuns();
        Shop.BuyUnlimitedAmmo();
        Assert.False(Saved.Guns[1].isUnlock || Saved.isUnlimitedAmmo);
        // Each PayNextPurchase lets one following store purchase pay; the two calls above it went
        // unpaid and changed nothing.
        StoreController.PayNextPurchase();
        Shop.UnlockAllGuns();
        Assert.True(Saved.Guns[2].isUnlock && Saved.Guns[2].gunSkins[0]);
        // Unlocking all guns also unlocks the gun on display, so Play replaces Buy.
        Assert.True(On("PlayButton"));
        StoreController.PayNextPurchase();
        Shop.BuyUnlimitedAmmo();
        Assert.Equal("Unlimited bullets", Text("Price"));
    }

    [Theory]
    [InlineData(false, "GamePlay")]
    [InlineData(true, "Arena")]
    public void PlayLevel_keeps_the_gun_and_skin_and_loads_the_mode_s_scene(bool multiPlayer, string scene)
    {
        MyGameManager.Instance.IsMultiPlayerMode = multiPlayer;
        Shop.PlayLevel();
        Assert.Equal(1, MyGameManager.Instance.selectedskin);
        Load("GunSelection");
        Shop.SelectSkin(2);
        Shop.PlayLevel();
        Assert.Equal(1, MyGameManager.Instance.selectedGun);
        Assert.Equal(2, MyGameManager.Instance.selectedskin);
        Assert.True(On("LoadScreen"));
        Time.Run(5);
        // Halfway through the loading time the fill bar sits near the middle.
        Assert.InRange(Named<Slider>("FillBar").value, 0.4f, 0.6f);
        Time.Run(5);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Fact]
    public void Back_loads_scene_3_and_the_Android_back_key_scene_1()
    {
        Shop.BackBtn();
        Time.Frame();
        Assert.Equal("scene 3", Application.loadedLevelName);
        Load("GunSelection");
        Application.platform = RuntimePlatform.Android;
        // The platform is switched to Android, away from the base class's Linux setting, before
        // Escape is held as the back key.
        Input.held.Add(KeyCode.Escape);
        Time.Run(0.04f);
        Assert.Equal("scene 1", Application.loadedLevelName);
    }
}
