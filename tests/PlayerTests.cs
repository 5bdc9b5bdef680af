/*
 * Covers the player's movement, aiming, weapons, health bar and bullets in the generated dungeon.
 * Give switches the weapon by setting its index and calling ChangeWeapon, while Click or a held
 * mouse button fires it. Results are read from transforms, UI fill amounts, reflected fields,
 * bullet counts and posted sounds. The expected numbers follow from rates such as 5 units per
 * second of walking and 10 units per second for a bullet, along with reload and cooldown windows
 * checked at whole frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void AxesMoveThePlayerTheCameraFollowsAndTheMouseTurnsIt()
    {
        PlayerController player = StartDungeon();
        // Holding the axis for 2 s moves the player 10 units, or 5 per second. The mouse on the
        // right turns transform.up toward +x, and the camera shares the player's x.
        Input.SetAxis("Horizontal", 1);
        Input.mousePosition = new Vector3(800, 300, 0);
        Wait(2);
        Assert.Equal(10, player.transform.position.x, 1);
        Assert.Equal(player.transform.position.x, GameObject.Find("Main Camera").transform.position.x);
        Assert.True(player.transform.up.x > 0.9f);
        // Footsteps are checked as a range, 4 or 5 in two seconds, so frame rounding does not flip
        // the result.
        Assert.InRange(Printed("post Play_footstep on Player"), 4, 5);
    }

    [Fact]
    public void StickHitsAnEnemyAheadGunsSpawnBulletsAndTheReloadBarFillsAndDrains()
    {
        PlayerController player = StartDungeon();
        // A stick hit on an enemy pinned at 1.5 units leaves its health at 2 and fills the reload
        // bar, which is empty again within half a second.
        Enemy enemy = Place("Enemy1", 0, 1.5f, 0);
        Click();
        Assert.Equal(2, Get<float>(enemy, "_health"));
        Assert.Equal(1, player._reloadUI.fillAmount, 1);
        Wait(0.5f);
        Assert.Equal(0, player._reloadUI.fillAmount);
        Place("Enemy1", 50, 50, 0);

        // Weapon 1 adds one bullet per click, and weapon 2 adds five in a single click.
        Give(player, 1);
        Click();
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Wait(0.5f);
        Give(player, 2);
        int before = Object.FindObjectsOfType<Bullet>().Length;
        Click();
        Assert.Equal(before + 5, Object.FindObjectsOfType<Bullet>().Length);
    }

    [Fact]
    public void SemiAutoFiresOncePerPressAndPeriodFullAutoOnlyWithSlotMachineOpen()
    {
        PlayerController player = StartDungeon();
        Give(player, 1);
        // Two quick clicks followed by a held button give only one shot in 0.4 s. After the button
        // is released and the period has passed, the next click fires the second shot.
        Click();
        Click();
        Input.SetMouseButton(true);
        Wait(0.4f);
        Assert.Equal(1, Printed("post Play_shoot"));
        Wait(1);
        Input.SetMouseButton(false);
        Wait(0.5f);
        Click();
        Assert.Equal(2, Printed("post Play_shoot"));

        // Holding weapon 3 fires nothing while the slot machine is closed. Once it is open, 0.5 s
        // adds five shots, taking the count from 2 to 7, or about one every 0.1 s.
        Give(player, 3);
        Input.SetMouseButton(true);
        Wait(0.5f);
        Assert.Equal(2, Printed("post Play_shoot"));
        Find<Button>("SlotButton").SlotMachineOff(true);
        Wait(0.5f);
        Assert.Equal(7, Printed("post Play_shoot"));
    }

    [Fact]
    public void LaserDamagesOnTimerCoolsDownAndFiresAgain()
    {
        PlayerController player = StartDungeon();
        // With the enemy 3 units ahead and its health raised to 10, holding for 1.2 s turns the
        // laser on, puts its end at y 2.5, and takes 2 off the enemy's health.
        Enemy enemy = Place("Enemy1", 0, 3, 0);
        Scenes.Set(enemy, "_health", 10f);
        LineRenderer laser = GameObject.Find("Weapon").GetComponent<LineRenderer>();
        Give(player, 4);
        Input.SetMouseButton(true);
        Wait(1.2f);
        Assert.True(laser.enabled);
        Assert.Equal(2.5f, laser.GetPosition(1).y, 2);
        Assert.Equal(8, Get<float>(enemy, "_health"));
        // The laser is off by 2.1 s, still off at 2.7 s and on again by 3.1 s, which brackets the
        // cooldown.
        Wait(0.9f);
        Assert.False(laser.enabled);
        Wait(0.6f);
        Assert.False(laser.enabled);
        Wait(0.4f);
        Assert.True(laser.enabled);

        // Weapon 5 keeps changing the laser's start colour, so two samples 0.2 s apart must
        // differ.
        Give(player, 5);
        Wait(0.02f);
        Color first = laser.startColor;
        Wait(0.2f);
        Assert.NotEqual(first, laser.startColor);
    }

    [Fact]
    public void HealthBarFollowsHealthAndNoHealthLoadsGameOver()
    {
        PlayerController player = StartDungeon();
        // Health 2 gives a fill of 0.4, so the bar shows health out of 5.
        player._health = 2;
        Wait(0.02f);
        Assert.Equal(0.4f, player._healthbar.fillAmount, 3);
        // At zero health, the Player object is gone within a frame and the GameOver load appears
        // in the log.
        player._health = 0;
        Wait(0.02f);
        Assert.Null(GameObject.Find("Player"));
        Assert.Contains("Loaded scene GameOver", Output.ToString());
    }

    [Fact]
    public void BulletsFlyAtWeaponSpeedUntilAWallOrTenSeconds()
    {
        PlayerController player = StartDungeon();
        Give(player, 1);
        Click();
        Bullet bullet = Object.FindObjectOfType<Bullet>();
        float start = bullet.transform.position.y;
        // The bullet moves 1 unit in 0.1 s and is gone by 0.5 s.
        Wait(0.1f);
        Assert.Equal(start + 1, bullet.transform.position.y, 1);
        Wait(0.4f);
        Assert.False(bullet);

        // Moved 1000 units away, the bullet meets nothing, so only its lifetime removes it. It is
        // alive at 9.8 s and gone by 10 s.
        player.transform.position = new Vector3(1000, 0, 0);
        Wait(0.5f);
        Click();
        bullet = Object.FindObjectOfType<Bullet>();
        Wait(9.8f);
        Assert.True(bullet);
        Wait(0.2f);
        Assert.False(bullet);
    }
}
