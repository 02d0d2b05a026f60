/*
 * Plays the GamePlay scene forward in short timed steps and checks bullet damage, grenade kills
 * and rewards, smoke and the shoot cooldown. Fire and Throw each pair a trigger with the wait it
 * needs. Each test then reads results from shark HP, spawned clones, UI text and the saved coin
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Scene
{
    public LevelTests()
    {
        Load("GamePlay");
    }

    static void Fire(string target)
    {
        Scenes.Fire(target);
        // Waits 0.3 s so the bullet has reached its target and applied damage before the caller
        // asserts.
        Time.Run(0.3f);
    }

    static void Throw()
    {
        // Deactivating and then reactivating restarts the thrower the same way the grenade test
        // activates it. The 2.6 s wait equals that test's 2 s wind-up plus 0.1 s plus the 0.5 s
        // before the explosion.
        Scenes.named["Thrower"].SetActive(false);
        Scenes.named["Thrower"].SetActive(true);
        Time.Run(2.6f);
    }

    [Fact]
    public void Bullets_hurt_the_body_three_times_more_the_head_and_a_miss_stops_at_a_surface()
    {
        DamageManager shark = Named<DamageManager>("Shark1");
        Fire("Shark1");
        Assert.Equal(88, shark.HP);
        Fire("Shark1Head");
        Assert.Equal(58, shark.HP);
        Fire("Wall");
        Assert.Equal(58, shark.HP);
        Assert.Null(Object.FindObjectOfType<AS_Bullet>());
        shark.HP = 10;
        Fire("Shark1");
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // checks that the kill removed the shark.
        Assert.True(shark == null);
    }

    [Fact]
    public void A_thrown_grenade_kills_the_shark_in_its_radius_which_pays_200_coins_to_the_shop()
    {
        Scenes.named["Thrower"].SetActive(true);
        Time.Run(2);
        Assert.True(On("HandGrenade"));
        Time.Run(0.1f);
        Assert.False(On("HandGrenade"));
        Assert.NotNull(Find("Grenade(Clone)"));
        Time.Run(0.5f);
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.Null(Find("Grenade(Clone)"));
        Assert.Empty(Scenes.named["Shark1"].GetComponentsInChildren<Collider>());
        Assert.NotNull(Named<SharkAI>("Shark2"));
        Assert.True(Named<Rigidbody>("Shark1").velocity.magnitude > 0);
        Assert.Equal("1", Text("SharkCount"));
        Assert.False(On("LevelComplete"));
        Scenes.named["Thrower"].SetActive(false);
        Assert.True(On("HandGrenade"));
        Load("GunSelection");
        // The saved balance starts at 1000, so one kill's 200 coins show as 1200 in the shop.
        Assert.Equal("1200", Text("Coins"));
    }

    [Fact]
    public void A_grenade_that_catches_no_shark_pays_nothing_and_the_last_shark_completes_the_level()
    {
        Named<Bombthrow>("Thrower").speed = 20;
        Throw();
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.Equal("2", Text("SharkCount"));
        Assert.Equal(1000, DataHandler.Instance.Data.coins);
        Named<Bombthrow>("Thrower").speed = 40;
        // Lowering the objective count to 1 makes this single kill the last one the level needs.
        LevelManager.Instance.Objectives = 1;
        Throw();
        Assert.True(On("LevelComplete"));
    }

    [Fact]
    public void A_smoke_grenade_smokes_after_its_delay_and_is_gone()
    {
        Scenes.named["SmokeGrenade"].SetActive(true);
        Time.Run(2.9f);
        Assert.Null(Find("Smoke(Clone)"));
        Time.Run(0.2f);
        Assert.NotNull(Find("Smoke(Clone)"));
        Assert.True(Scenes.named["SmokeGrenade"] == null);
    }

    [Fact]
    public void The_cooldown_drains_at_the_selected_gun_s_speed_and_hides_when_empty()
    {
        MyGameManager.Instance.selectedGun = 2;
        // selectedGun counts from 1 here, so gun 2 reads its ammo from Guns[1]. Reloading the
        // scene makes the new selection take effect.
        DataHandler.Instance.Data.Guns[1].Ammo = 20;
        Load("GamePlay");
        Assert.Equal(0.99f, Named<Image>("CooldownBar").fillAmount, 4);
        Named<ShootWait>("ShootWait").PurchaseBullet();
        Assert.False(On("BuyBullets"));
        Time.Run(2);
        Assert.False(On("ShootWait"));
    }

    [Fact]
    public void Without_bullets_the_cooldown_waits_and_PurchaseBullet_opens_the_buy_dialog()
    {
        DataHandler.Instance.Data.Guns[0].Ammo = 0;
        Time.Run(1);
        Assert.Equal(0.98f, Named<Image>("CooldownBar").fillAmount, 4);
        Named<ShootWait>("ShootWait").PurchaseBullet();
        Assert.True(On("BuyBullets"));
    }
}
