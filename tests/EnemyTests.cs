/*
 * Exercises enemy behaviour in the generated dungeon through the GameTest helpers. Each test
 * starts the dungeon, positions enemies with Place, advances frames with Wait or Click, and reads
 * results back from components, reflected private fields and counts of printed lines. A speed of 0
 * pins an enemy where it is put, and spot (50, 50) parks an unwanted enemy out of reach. Timings
 * are checked at whole frames, because Wait rounds seconds to a frame count.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    [Fact]
    public void EnemiesChaseFlashRedOnDamageAndAreGoneOneSecondAfterDying()
    {
        PlayerController player = StartDungeon();
        Enemy ghost = Place("Enemy2", 10, 0);
        Enemy enemy = Place("Enemy1", -10, 0);
        // Enemies placed 10 units either side of the player, at the default speed 2, close 2 units
        // in one second and end at x 8 and -8 to one decimal.
        Wait(1);
        Assert.Equal(8, ghost.transform.position.x, 1);
        Assert.Equal(-8, enemy.transform.position.x, 1);
        // Switches on the private flag before the direction checks below.
        Scenes.Set(enemy, "_differentanims", true);
        // Placing the same enemy below and then above the player turns the Animator's IsReversed
        // from false to true.
        Place("Enemy1", 0, -10);
        Wait(0.1f);
        Assert.False(enemy.GetComponent<Animator>().GetBool("IsReversed"));
        Place("Enemy1", 0, 10);
        Wait(0.1f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("IsReversed"));

        // The player faces up, so an enemy pinned 1.5 units above is in reach of the click.
        Place("Enemy1", 0, 1.5f, 0);
        Click();
        Assert.Equal(Color.red, enemy.GetComponent<SpriteRenderer>().color);
        Assert.Equal(1, Printed("post Play_OldManDamaged on Enemy1"));
        Wait(0.5f);
        Assert.Equal(Color.white, enemy.GetComponent<SpriteRenderer>().color);
        // With health forced to 1, the next hit is fatal.
        Scenes.Set(enemy, "_health", 1f);
        Click();
        Assert.True(enemy.GetComponent<Animator>().GetBool("IsDie"));
        Assert.Equal(1, Printed("post Play_OldManDeath on Enemy1"));
        // Still present at 0.9 s and gone by 1.1 s, which brackets the one-second removal. Assert
        // on a UnityEngine.Object uses its bool conversion, which is false once the object is
        // destroyed.
        Wait(0.9f);
        Assert.True(enemy);
        Wait(0.2f);
        Assert.False(enemy);
    }

    [Fact]
    public void PortalHitFreezesForFiveSecondsThenHitsOnce()
    {
        PlayerController player = StartDungeon();
        Place("Enemy1", 50, 50, 0);
        Enemy enemy = Place("Enemy2", 0, 3);
        Give(player, 6);
        Click();
        Wait(0.3f);
        // The position is sampled 0.3 s after the shot and must not change for 4.5 s. Health stays
        // at 3 until the single delayed hit near the fifth second takes it to 1.
        Vector3 frozen = enemy.transform.position;
        Wait(4.5f);
        Assert.Equal(frozen, enemy.transform.position);
        Assert.Equal(3, Get<float>(enemy, "_health"));
        Wait(0.5f);
        Assert.Equal(1, Get<float>(enemy, "_health"));
    }

    [Fact]
    public void TouchCostsThePlayerOneHealthThroughACollisionAsThroughATrigger()
    {
        PlayerController player = StartDungeon();
        // Enemy1 at 0.8 units touches the player within about two frames, leaving health at 4 and
        // the first child sprite red.
        Place("Enemy1", 0, 0.8f, 0);
        Wait(0.04f);
        Assert.Equal(4, player._health);
        Assert.Equal(Color.red, player.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        // Making Enemy2's collider a trigger sends the second touch down the trigger path, which
        // must cost the same one point and leave health at 3.
        GameObject.Find("Enemy2").GetComponent<BoxCollider2D>().isTrigger = true;
        Place("Enemy2", 0, -0.8f, 0);
        Wait(0.04f);
        Assert.Equal(3, player._health);
    }

    [Fact]
    public void TypeThreeAttacksCloseByAndTypeTwoDashesAfterEightToElevenSeconds()
    {
        PlayerController player = StartDungeon();
        Place("Enemy1", 50, 50, 0);
        // Enemy3 at 1.2 units is close enough to start attacking, and a second later the player
        // has lost only one point.
        Place("Enemy3", 0, 1.2f, 0);
        Wait(0.1f);
        Assert.True(GameObject.Find("Enemy3").GetComponent<Animator>().GetBool("IsAttacking"));
        Wait(1);
        Assert.Equal(4, player._health);

        Enemy ghost = Place("Enemy2", 10, 0, 0);
        float wait = Get<float>(ghost, "_ghostmaxTime");
        Assert.InRange(wait, 8, 11);
        // Waits out what is left of the rolled delay plus 0.7 s; for example, a maximum of 9 with
        // the timer at 0.2 waits 9.5 s. By then the ghost, 10 units to the right, is dashing left
        // at about 12 units per second.
        Wait(wait - Get<float>(ghost, "_ghostwaittimer") + 0.7f);
        Assert.True(Get<bool>(ghost, "_dash"));
        Assert.Equal(-12, ghost.GetComponent<Rigidbody2D>().velocity.x, 0);
    }
}
