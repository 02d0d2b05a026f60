/*
 * Runs a gun-selection screen where the player cycles through three guns and sees each gun's
 * sprite, specs and skin buttons. The player can spend coins, watch rewarded videos or make in-app
 * purchases to unlock guns, skins and ammo. The 1-based fields currentGunNo and skinno hold the
 * current choice, and each purchase changes DataHandler.Instance.Data and writes it back through
 * SaveLoadManager.SaveDate. BuySkin or BuyAmmo sets isSkinPurchase before the shared buy panel
 * opens, and that flag later decides what BuySkinWithCoins and the rewarded-video callback grant.
 * PlayLevel passes the choice to MyGameManager and runs a timed progress bar before loading the
 * next scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class GunSelection : MonoBehaviour {
    #region Public Variables

    public GameObject Load_Screen;
    public Slider FillBar;
    public Text coinText,price;
    public GameObject note;
    public GameObject buyPanel;
    public Text noteDailogText, BuyDailogText;
    public GameObject playButton,buyBtn;

    public Image Specs,Gun;
    public Image[] gunSkin;

    public  GunUi[] gunUiSprites;
    #endregion

    #region Private Variables

    /// <summary>
    /// currentGunNo runs from 1 to 3 and skinno starts at 1, so every array read subtracts one from
    /// them.
    /// </summary>
    int currentGunNo,skinno;
    /// <summary>
    /// When true, the buy panel and the rewarded video grant skin skinno; when false, they grant 20
    /// bullets. It starts false, so a video watched before either buy button is pressed grants
    /// ammo.
    /// </summary>
    bool isSkinPurchase = false;
    /// <summary>
    /// Only LevelStart sets this; Update then polls it to snap the bar to full once loading reports
    /// 0.9.
    /// </summary>
    AsyncOperation async;
    #endregion

    #region Methods

    void OnEnable()
    {
        // These handlers are removed again in OnDisable, so an inactive screen stops reacting to
        // purchase and ad callbacks.
        PurchaseController.purchaseComplete += InappPurchasedSuccesfully;
        ConsoliAds.onRewardedVideoAdCompletedEvent += RewardedVideoCompleteEvent;
    }

    void OnDisable()
    {
        PurchaseController.purchaseComplete -= InappPurchasedSuccesfully;
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCompleteEvent;
    }

    void Start()
    {
        // The saved data is loaded before GunStatus so that unlock and ammo state come from the
        // current save.
        DataHandler.Instance.Data = SaveLoadManager.LoadData();
        UpdateCoinsText();
        FillBar.value = 0f;
        currentGunNo = 1;
        skinno = 1;
        GunStatus();
        ConsoliAds.Instance.LoadRewarded(9);

        if (!DataHandler.Instance.Data.removeAds)
        {
            ConsoliAds.Instance.ShowInterstitial(9);
        }
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Gun Selection");

    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.LoadLevel(1);
            }
        }

        if (async != null)
        {
            // Unity reports 0.9 once the scene data has loaded and only activation remains, so the
            // bar is forced to 1 at that point.
            if (async.progress >= 0.9f)
            {
                FillBar.value = 1f;
            }
        }
    }

   public void UpdateCoinsText()
    {
        coinText.text = DataHandler.Instance.Data.coins.ToString();
    }

    public void NextGun()
    {
        // Wraps forward so that 3 goes to 1. The skin resets to the first because each gun has its
        // own skin set.
        if (currentGunNo == 3)
        {
            currentGunNo = 1;
        }     
        else
        {
            currentGunNo++;
        }
        skinno = 1;
        GunStatus();
    }

    public  void PreviousGun()
    {
        // Wraps backward so that 1 goes to 3.
        if (currentGunNo == 1)
        {
            currentGunNo = 3;
        }     
        else
        {
            currentGunNo--;
        }
        skinno = 1;
        GunStatus();
    }

    /// <summary>
    /// Reloads the save, then shows the first skin sprite and the skin buttons. An unlocked gun
    /// shows its bullet count, or the unlimited text, with the play button; a locked gun shows its
    /// price with the buy button.
    /// </summary>
    void GunStatus()
    {
        DataHandler.Instance.Data = SaveLoadManager.LoadData();
        Gun.sprite = gunUiSprites [currentGunNo - 1].gunSprite [0];
		Specs.sprite = gunUiSprites [currentGunNo - 1].gunSpecs;
        SetGunSkinData();
        if (DataHandler.Instance.Data.Guns[currentGunNo - 1].isUnlock)
        {
           
            if (DataHandler.Instance.Data.isUnlimitedAmmo)
            {
                price.text = "Unlimited bullets";
            }
         else
            {
                price.text = "<color=white>Bullets :</color>" + DataHandler.Instance.Data.Guns[currentGunNo - 1].Ammo.ToString();
            }
            playButton.SetActive(true);
            buyBtn.SetActive(false);
        }
        else
        {
            price.text = "<color=white>Price :</color>" + DataHandler.Instance.Data.Guns[currentGunNo - 1].gunPrice.ToString();
            playButton.SetActive(false);
            buyBtn.SetActive(true);
        }
    }

    /// <summary>
    /// An unowned skin shows its slot's first child as an overlay and has its button disabled.
    /// gunSkin must be no longer than the per-gun sprite and ownership arrays.
    /// </summary>
    void SetGunSkinData()
    {
        for (int i = 0; i < gunSkin.Length; i++)
        {
           
                gunSkin[i].sprite = gunUiSprites[currentGunNo - 1].gunSkin[i];
                if (DataHandler.Instance.Data.Guns[currentGunNo - 1].gunSkins[i])
                {
                    gunSkin[i].transform.GetChild(0).gameObject.SetActive(false);
                    gunSkin[i].GetComponent<Button>().interactable = true;
                }
                else
                {
                    gunSkin[i].transform.GetChild(0).gameObject.SetActive(true);
                    gunSkin[i].GetComponent<Button>().interactable = false;
                }
           

        }
    }

    /// <summary>
    /// On success this unlocks the gun, grants its first skin and sets ammo to 20, replacing the
    /// old count rather than adding to it. It then subtracts the price and saves; for example, 1500
    /// coins with a price of 1000 leaves 500.
    /// </summary>
    public void BuyGun()
    {
        DataHandler.Instance.Data = SaveLoadManager.LoadData();
        if(checkCash())
        {
            DataHandler.Instance.Data.Guns[currentGunNo - 1].isUnlock = true;
            DataHandler.Instance.Data.Guns[currentGunNo - 1].gunSkins[0] = true;
            DataHandler.Instance.Data.Guns[currentGunNo - 1].Ammo = 20;
            DataHandler.Instance.Data.coins -= DataHandler.Instance.Data.Guns[currentGunNo - 1].gunPrice;
            SaveLoadManager.SaveDate(DataHandler.Instance.Data);
            UpdateCoinsText();
            noteDailogText.text = "Purchase Successfully";
            note.SetActive(true);
            StartCoroutine(WaitForCloseDailog(2f));
            skinno = 1;
            GunStatus();
        }
        else
        {
            noteDailogText.text = "You don't have enough cash";
            note.SetActive(true);
            StartCoroutine(WaitForCloseDailog(2f));
        }
       
    }

    /// <summary>
    /// Equal amounts count as enough, so 1000 coins can buy a gun priced at 1000.
    /// </summary>
    bool checkCash()
    {
        if(DataHandler.Instance.Data.coins>= DataHandler.Instance.Data.Guns[currentGunNo-1].gunPrice)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only the preview sprite changes here; SetGunSkinData has already disabled the buttons for
    /// unowned skins.
    /// </summary>
    public void SelectSkin(int no)
    {
        skinno = no;
        Gun.sprite = gunUiSprites[currentGunNo - 1].gunSprite[no-1];
    }

    /// <summary>
    /// Records the chosen skin and opens the panel; payment happens later in BuySkinWithCoins or
    /// RewardedVideoCompleteEvent.
    /// </summary>
    public void BuySkin(int no)
    {
        skinno = no;
        isSkinPurchase = true;

        BuyDailogText.text = "Unlock New Skin";
        buyPanel.SetActive(true); 

      
    }

    public void BuyAmmo()
    {
        isSkinPurchase = false;
        BuyDailogText.text = "Buy Ammunation";
        buyPanel.SetActive(true);
    }

    /// <summary>
    /// Either reward costs a flat 1000 coins, so 2500 coins leaves 1500. Unlike BuyGun, this works
    /// on the data already in memory without reloading it first.
    /// </summary>
    public void BuySkinWithCoins()
    {
        if(DataHandler.Instance.Data.coins >= 1000)
        {
            DataHandler.Instance.Data.coins -= 1000;
            if (isSkinPurchase)
            {
                DataHandler.Instance.Data.Guns[currentGunNo - 1].gunSkins[skinno - 1] = true;
            }
            else
            {
                 DataHandler.Instance.Data.Guns[currentGunNo - 1].Ammo +=20;
                price.text = "<color=white>Bullets :</color>" + DataHandler.Instance.Data.Guns[currentGunNo - 1].Ammo.ToString();
            }
           SaveLoadManager.SaveDate(DataHandler.Instance.Data);
            UpdateCoinsText();
            buyPanel.SetActive(false);
            noteDailogText.text = "Purchase Successfully";
            note.SetActive(true);
            StartCoroutine(WaitForCloseDailog(2f));
            // Skins need the overlays refreshed and the new skin previewed; the ammo branch has
            // already updated the bullet text.
            if (isSkinPurchase)
            {
                SetGunSkinData();
                Gun.sprite = gunUiSprites[currentGunNo - 1].gunSprite[skinno - 1];
            }
        }
        else
        {
            noteDailogText.text = "You don't have enough cash";
            note.SetActive(true);
            StartCoroutine(WaitForCloseDailog(2f));
        }
    }

    /// <summary>
    /// The reward is not granted here; it arrives through RewardedVideoCompleteEvent once the ad
    /// completes.
    /// </summary>
    public void PlayRewardedVideo()
    {
        if (ConsoliAds.Instance.IsRewardedVideoAvailable(9))
        {
            ConsoliAds.Instance.ShowRewardedVideo(9);
        }
        else
        {
            if(note != null)
            {
                noteDailogText.text ="No video avalable at this time try later";
                note.SetActive(true);
                StartCoroutine(WaitForCloseDailog(2f));
            }
        }
    }

    /// <summary>
    /// Hides the shared note popup after the given number of seconds; every caller passes 2.
    /// </summary>
    IEnumerator WaitForCloseDailog(float time)
    {
        yield return new WaitForSeconds(time);
        if (note != null)
        {
            note.SetActive(false);
        }
    }

    /// <summary>
    /// The reward depends on the isSkinPurchase value from the last BuySkin or BuyAmmo call. The
    /// rewarded ad is reloaded in both branches so the next request can be served.
    /// </summary>
    public void RewardedVideoCompleteEvent()
    {
        if(!isSkinPurchase)
        {
            DataHandler.Instance.Data.Guns[currentGunNo - 1].Ammo += 20;
            SaveLoadManager.SaveDate(DataHandler.Instance.Data);
            ConsoliAds.Instance.LoadRewarded(9);
            price.text = "<color=white>Bullets :</color>" + DataHandler.Instance.Data.Guns[currentGunNo - 1].Ammo.ToString();
        }
      
      
        else
        {
            DataHandler.Instance.Data.Guns[currentGunNo - 1].gunSkins[skinno - 1] = true;
            SaveLoadManager.SaveDate(DataHandler.Instance.Data);
            ConsoliAds.Instance.LoadRewarded(9);
            SetGunSkinData();
            Gun.sprite = gunUiSprites[currentGunNo - 1].gunSprite[skinno - 1];
        }
    }


    public void BuyUnlimitedAmmo()
    {
        PurchaseController.Instance.BuyProduct(12);
    }

    public void UnlockAllGuns()
    {
        PurchaseController.Instance.BuyProduct(11);
    }

    /// <summary>
    /// A purchase can change unlock or unlimited-ammo state, and GunStatus reloads the save before
    /// redrawing.
    /// </summary>
    public void InappPurchasedSuccesfully()
    {
        GunStatus();
    }

    /// <summary>
    /// The gun and skin are stored on MyGameManager so the loaded scene can read which ones were
    /// chosen.
    /// </summary>
    public void PlayLevel()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "GunSelection", "PlayBtnClick");
        MyGameManager.Instance.selectedGun = currentGunNo;
        MyGameManager.Instance.selectedskin = skinno;
        Load_Screen.SetActive(true);
        StartCoroutine(LevelStart());
	}

    /// <summary>
    /// Each tick adds 0.01 and schedules the next tick. At 0.1 s per tick, the 8 s wait in
    /// LevelStart reaches roughly 0.8; at 0.05 s, the 4 s wait also reaches roughly 0.8.
    /// </summary>
    IEnumerator FillBarProccess(float time)
    {
        yield return new WaitForSeconds(time);
        FillBar.value = FillBar.value + 0.01f;
        if (FillBar.value <= 1)
        {
            StartCoroutine(FillBarProccess(time));
        }
    }

    /// <summary>
    /// Waits 8 s with the interstitial when ads are enabled, or 4 s without, then loads
    /// MultiPlayerLobby or GamePlay depending on MyGameManager's mode.
    /// </summary>
    IEnumerator LevelStart()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Gun Selection");
        if (!DataHandler.Instance.Data.removeAds)
        {
            ConsoliAds.Instance.ShowInterstitial(6);
            StartCoroutine(FillBarProccess(0.1f));
            yield return new WaitForSeconds(8f);
        }
        else
        {
            StartCoroutine(FillBarProccess(0.05f));
            yield return new WaitForSeconds(4f);
        }
        if (MyGameManager.Instance.IsMultiPlayerMode)
        {
          async= Application.LoadLevelAsync("MultiPlayerLobby");
        }
        else
        {
          async= Application.LoadLevelAsync("GamePlay");
        }
        yield return async;
    }

	/// <summary>
	/// Records the progression as complete before leaving, the same event LevelStart sends.
	/// </summary>
	public void BackBtn()
	{
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Gun Selection");
        SceneManager.LoadScene(3);
	}

    #endregion
}
