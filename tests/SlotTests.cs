/*
 * Tests the slot machine: opening it with E, spinning with H or a lever drag, keeping a roll with
 * R, and passing the rolled weapon to the player. OpenSlots presses E and waits about a frame
 * before finding SlotMachine by name, and the first test checks that closing removes that object.
 * The state of a spin is read through reflection from private fields such as _slotbegin, _end,
 * _gotnothing and _itemtoget.
 */
using UnityEngine;
using Xunit;

public class SlotTests : GameTest
{
    /// <summary>
    /// Waits roughly one frame after E so the SlotMachine object is present for Find.
    /// </summary>
    static SlotManager OpenSlots()
    {
        Input.PressKey(KeyCode.E);
        Wait(0.04f);
        return Find<SlotManager>("SlotMachine");
    }

    [Fact]
    public void EOpensTheSlotMachineAndSlotMachineOffClosesIt()
    {
        StartDungeon();
        Button button = Find<Button>("SlotButton");
        OpenSlots();
        Assert.True(button._isopened);
        Assert.NotNull(GameObject.Find("SlotMachine"));
        button.SlotMachineOff(false);
        Assert.False(button._isopened);
        Assert.Null(GameObject.Find("SlotMachine"));
    }

    [Fact]
    public void SpinHandsOverTheRolledWeaponOpensDoorsAndAdvancesSkullAndFillBar()
    {
        PlayerController player = StartDungeon();
        SlotManager slots = OpenSlots();
        Transform fill = GameObject.Find("FillBar").transform;
        // After an H spin and 7 s, the prize index is nonzero and the weapon, the item and every
        // reel show that entry's sprite from the weapon pool.
        Input.PressKey(KeyCode.H);
        Wait(7);
        int prize = Get<int>(slots, "_itemtoget");
        Assert.NotEqual(0, prize);
        Assert.Equal(prize, player._whichweapon);
        Sprite sprite = player._weaponManager._weaponPool[prize]._weaponsprite;
        Assert.Equal(sprite, GameObject.Find("Weapon").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(sprite, GameObject.Find("Item").GetComponent<SpriteRenderer>().sprite);
        Assert.All(Get<Transform[]>(slots, "_gamblekeObj"), reel => Assert.Equal(sprite, reel.GetComponent<SpriteRenderer>().sprite));
        // A spin also removes every Door, leaves the skull at Skull0 and moves the fill bar to
        // local y -3.8.
        Assert.Empty(Object.FindObjectsOfType<Door>());
        Assert.Equal("Skull0", GameObject.Find("Skull").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(-3.8f, fill.localPosition.y, 3);
    }

    /// <summary>
    /// Drags the lever from screen y 408 down to y over three short waits. Dragging to 250 is not a
    /// full pull; dragging to 0 is.
    /// </summary>
    static void Pull(float y)
    {
        Input.mousePosition = new Vector3(640, 408, 0);
        Input.SetMouseButton(true);
        Wait(0.04f);
        Input.mousePosition = new Vector3(640, y, 0);
        Wait(0.04f);
        Input.SetMouseButton(false);
        Wait(0.04f);
    }

    [Fact]
    public void OnlyAFullLeverPullStartsASpin()
    {
        StartDungeon();
        SlotManager slots = OpenSlots();
        Pull(250);
        Assert.False(Get<bool>(slots, "_slotbegin"));
        Wait(1);
        Pull(0);
        Assert.True(Get<bool>(slots, "_slotbegin"));
    }

    [Fact]
    public void RKeepsTheRollAMissGivesTheStickAndTheSkullRagesBySpins()
    {
        PlayerController player = StartDungeon();
        SlotManager slots = OpenSlots();
        SpriteRenderer skull = GameObject.Find("Skull").GetComponent<SpriteRenderer>();
        // Every enemy is pinned far away so that none of them can reach the player during the 22
        // spins.
        foreach (string enemy in new[] { "Enemy1", "Enemy2", "Enemy3" })
        {
            Place(enemy, 100, 100, 0);
        }
        bool missed = false;
        for (int spin = 1; spin <= 22; spin++)
        {
            Input.PressKey(KeyCode.H);
            Engine.Frame();
            // The skull advances with the spin count: Skull0 for spins 1 to 5, Skull1 from 6,
            // Skull2 from 11, Skull3 from 17 and Skull4 at 22.
            Assert.Equal("Skull" + (spin >= 22 ? 4 : spin >= 17 ? 3 : spin >= 11 ? 2 : spin >= 6 ? 1 : 0), skull.sprite.name);
            if (!missed)
            {
                // Until the first miss, each spin is run to its end, with a cap of 300 frames. The
                // weapon is then reset to 3, so the R check must see the roll restored.
                for (int frame = 0; frame < 300 && Get<bool>(slots, "_end"); frame++)
                {
                    Engine.Frame();
                }
                missed = Get<bool>(slots, "_gotnothing");
                Give(player, 3);
            }
            int roll = Get<int>(slots, "_itemtoget");
            // R must stop the spin and leave the player holding the current roll, including for
            // the later spins that are not run to the end.
            Input.PressKey(KeyCode.R);
            Engine.Frame();
            Assert.False(Get<bool>(slots, "_slotbegin"));
            Assert.Equal(roll, player._whichweapon);
        }
        // At least one of the 22 spins must have come up empty.
        Assert.True(missed);
    }
}
