/*
 * xUnit tests that drive a live game scene through helpers inherited from GameTest and check rules
 * by their visible effects. Each test starts with Play, moves donuts by setting their transforms
 * directly, lets game time pass with Wait, Rounds or Engine.Frame, and then asserts on Manager
 * state, UI text, sprites or object positions. Private fields are read or set by reflection where
 * no public member exposes them. The last test seeds data.json on disk before Play so that the
 * game loads it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void A_round_ends_only_once_launched_or_in_combo_and_all_still()
    {
        Play();
        Wait(1);
        Assert.Equal(0, Manager.Manche);
        var donut = Donuts[0];
        Park(donut);
        // With the donut parked and a combo of 3, half a second passes and the round count stays
        // 0. Moving the donut away then ends the round within 0.1 s, and the score shows the combo
        // value.
        Manager.SetCombo(3);
        Wait(0.5f);
        Assert.Equal(0, Manager.Manche);
        donut.transform.position = new Vector3(10, 0, -10);
        Wait(0.1f);
        Assert.Equal(1, Manager.Manche);
        Assert.Equal("3", Text("score"));
    }

    [Fact]
    public void The_combo_tier_steps_up_at_each_threshold()
    {
        Play();
        Park(Donuts[0]);
        var alert = Find("combo alert").GetComponent<Image>();
        // The private sprite list is read by reflection so the alert sprite can be checked against
        // each entry.
        var sprites = Field<System.Collections.Generic.List<Sprite>>(Manager, "comboTextureList");
        // A combo of 5 keeps the alert hidden. Combos of 9, 10 and 20 show sprites 0, 1 and 2, so
        // tier boundaries fall above 5, at 10 and at 20.
        Manager.SetCombo(5);
        Engine.Frame();
        Assert.False(alert.gameObject.activeSelf);
        Manager.SetCombo(9);
        Engine.Frame();
        Assert.True(alert.gameObject.activeSelf);
        Assert.Equal(sprites[0], alert.sprite);
        Manager.SetCombo(10);
        Engine.Frame();
        Assert.Equal(sprites[1], alert.sprite);
        Engine.Frame();
        // Right after a tier change the alert is scaled above 1, and it settles back to 1 within
        // 0.2 s.
        Assert.True(alert.transform.localScale.x > 1);
        Wait(0.2f);
        Assert.Equal(1, alert.transform.localScale.x);
        Manager.SetCombo(20);
        Engine.Frame();
        Assert.Equal(sprites[2], alert.sprite);
    }

    [Fact]
    public void A_dispenser_has_no_charges_before_round_two_and_is_refilled_only_when_empty()
    {
        Play();
        Rounds(1);
        var dispenser = Find("chocolate dispenser");
        var donut = Donuts[0];
        donut.transform.position = dispenser.transform.position;
        Wait(0.1f);
        // In round one the dispenser has no charges, so the donut keeps the material named
        // "plain".
        Assert.Equal("plain", donut.GetComponent<Renderer>().material.name);
        donut.transform.position = new Vector3(10, 0, 10);
        Rounds(1);
        Wait(4);
        Rounds(1);
        // The third argument is a precision of 0 decimal places, so the z position is compared
        // after rounding.
        Assert.Equal(-3, dispenser.transform.position.z, 0);

        var generator = dispenser.GetComponent<CumGenerator>();
        // Setting the private health to 1 lets a single touch empty the dispenser.
        typeof(CumGenerator).GetField("cumGeneratorCurrentHealth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(generator, 1);
        donut.transform.position = dispenser.transform.position;
        Wait(0.1f);
        Assert.Equal("0", Text("chocolate dispenser counter"));
        donut.transform.position = new Vector3(10, 0, 10);
        Donuts[1].transform.position = dispenser.transform.position;
        Wait(0.1f);
        Donuts[1].transform.position = new Vector3(-10, 0, 10);
        Wait(4);
        // Once it is empty, the dispenser moves to z = -8. The next round sets its counter to 150
        // and brings it back to -3.
        Assert.Equal(-8, dispenser.transform.position.z, 0);
        Rounds(1);
        Assert.Equal("150", Text("chocolate dispenser counter"));
        Wait(4);
        Assert.Equal(-3, dispenser.transform.position.z, 0);
    }

    [Fact]
    public void The_eater_queues_donuts_until_the_one_it_pulls_leaves_is_eaten_or_removed()
    {
        Play();
        var eater = Find("donut eater").transform;
        DonutProperties first = Donuts[0], second = Donuts[1], third = Donuts[2];
        first.transform.position = eater.position + new Vector3(2.2f, 0, 0);
        second.transform.position = eater.position + new Vector3(0, 0, -2.2f);
        third.transform.position = eater.position + new Vector3(0, 0, 2.2f);
        Wait(0.1f);
        first.transform.position = new Vector3(-10, 0, -10);
        Wait(1.5f);
        Assert.Equal(eater.position, second.transform.position);
        // Unity's bool conversion is false for a destroyed object, so this checks the first donut
        // still exists.
        Assert.True(first);

        // Once the second is eaten and the eater has rested, the third is pulled.
        Wait(12);
        Assert.False(second);
        Assert.Equal(eater.position, third.transform.position);

        // A new game removes the third while it is pinned; the eater takes the next donut.
        Manager.ResetGame();
        var next = Donuts[0];
        next.transform.position = eater.position + new Vector3(2.2f, 0, 0);
        Wait(1);
        Assert.Equal(eater.position, next.transform.position);
    }

    [Fact]
    public void The_clock_waits_for_the_combo_and_keeps_a_higher_saved_score()
    {
        File.WriteAllText("data.json", "{\"highscore\":50}");
        Play();
        var donut = Donuts[0];
        Park(donut);
        Manager.SetCombo(3);
        // Subtracting 99 runs the clock out, but the death menu stays hidden until the combo donut
        // is moved.
        Manager.AddTime(-99);
        Wait(1.5f);
        Assert.False(Find("death menu").activeSelf);
        donut.transform.position = new Vector3(10, 0, -10);
        Wait(0.1f);
        Assert.True(Find("death menu").activeSelf);
        Assert.Equal("3", Text("final score"));
        // A final score of 3 is below the saved 50, so the file is left unchanged.
        Assert.Equal("{\"highscore\":50}", File.ReadAllText("data.json"));
    }
}
