/*
 * Each test starts from the state GameTest's constructor leaves: a fresh temporary folder with no
 * data.json, Random seeded with 7, the built scene and one frame already run. Tests drive the game
 * only through typed commands, whole frames and direct moves of objects, then read results by
 * object name through Find and Text, or private fields through Field. Helpers build on each other:
 * Coat calls Play and Rounds, and Hit reads the hitter's Rigidbody, so a test's call order follows
 * the game from menu to round to dispenser or barrel.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One short test for each job of the game.
public class JobTests : GameTest
{
    [Fact]
    public void Screens_follow_the_buttons_and_play_their_intros()
    {
        Assert.StartsWith("screen: Init ", Program.Show());
        var logo = Find("logo").transform;
        // Checking the scale before and after the 1.1-second wait shows the logo grows over its
        // intro rather than being set at once.
        Assert.True(logo.localScale.x < 0.5f);
        Wait(1.1f);
        Assert.Equal(1, logo.localScale.x, 2);

        Assert.StartsWith("screen: Title ", Do("press start"));
        Wait(0.3f);
        // Turned sums the quaternion's x, y and z parts, so over 1e-4 at 0.3 seconds means the
        // title logo is still turning, and under 1e-5 at 1.3 seconds means it has settled flat.
        Assert.True(Turned(Find("title logo").transform) > 1e-4f);
        Wait(1);
        Assert.True(Turned(Find("title logo").transform) < 1e-5f);

        var header = Find("header").transform;
        Assert.StartsWith("screen: Menu ", Do("press continue"));
        Assert.True(header.position.y > 4);
        Wait(3.1f);
        Assert.Equal(0, header.position.y, 3);

        Assert.StartsWith("screen: Collection ", Do("press collection"));
        Assert.True(Find("case").transform.position.y < -1);
        Wait(1.1f);
        Assert.Equal(0, Find("case").transform.position.y, 3);
        Assert.StartsWith("screen: Menu ", Do("press back"));
        // Back from Collection the header is above y 4 again, so the menu replays its drop-in on
        // every return, not only the first.
        Assert.True(header.position.y > 4);
        Assert.StartsWith("screen: Settings ", Do("press settings"));
        Assert.StartsWith("screen: Menu ", Do("press back"));
        Assert.StartsWith("screen: Credits ", Do("press credits"));
        Assert.StartsWith("screen: Menu ", Do("press back"));
        Assert.StartsWith("screen: Play ", Do("press play"));
        Assert.StartsWith("screen: Menu ", Do("press menu"));
    }

    [Fact]
    public void Level_screen_shows_ten_cells_three_won()
    {
        Assert.StartsWith("screen: Level ", Do("press start", "press continue", "press collection", "press levels"));
        var cells = Find("content").transform;
        Assert.Equal(10, cells.childCount);
        // Child 0 and child 1 of each cell take turns: the first three cells show child 1, the
        // other seven show child 0.
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(i >= 3, cells.GetChild(i).GetChild(0).gameObject.activeSelf);
            Assert.Equal(i < 3, cells.GetChild(i).GetChild(1).gameObject.activeSelf);
        }
        Assert.True(Find("case 1").transform.localScale.x < 1);
        Wait(1.1f);
        Assert.Equal(1, Find("case 3").transform.localScale.x, 2);
        Assert.StartsWith("screen: Menu ", Do("press back"));
        // activeInHierarchy being false means leaving the screen deactivated the grid or one of
        // its parents.
        Assert.False(cells.gameObject.activeInHierarchy);
    }

    [Fact]
    public void High_score_is_blank_without_a_save_and_spins_in_with_one()
    {
        Do("press start", "press continue");
        // The constructor's fresh temporary folder holds no data.json, so the label is empty and
        // stays unturned.
        Assert.Equal("", Text("highscore"));
        Wait(2.1f);
        Assert.Equal(0, Turned(Find("highscore").transform));

        File.WriteAllText("data.json", "{\"highscore\":42}");
        // Clearing Data's cached static instance keeps the file written above from being shadowed
        // by what was loaded before it.
        ForgetData();
        Do("press settings", "press back");
        Assert.Equal("Your highscore\n42", Text("highscore"));
        Wait(1);
        Assert.True(Turned(Find("highscore").transform) > 0.01f);
        Wait(1.1f);
        Assert.Equal(15, Find("highscore").transform.eulerAngles.z, 1);
    }

    [Fact]
    public void Play_starts_a_fresh_game()
    {
        Play();
        Assert.Equal("100", Text("time"));
        Wait(1.05f);
        Assert.Equal("99", Text("time"));
        var container = Find("donuts").transform;
        Assert.Equal(12, container.childCount);
        // Rounding each donut's distance from the container's centre to two places collapses the
        // twelve values to three ring radii, 0.55, 1.1 and 1.65, all multiples of 0.55.
        var radii = Enumerable.Range(0, 12).Select(i => (float)System.Math.Round((container.GetChild(i).position - container.position).magnitude, 2));
        Assert.Equal(new[] { 0.55f, 1.1f, 1.65f }, radii.Distinct().OrderBy(r => r));
        Assert.Equal("0", Text("score"));
        Assert.Equal(0, Manager.GetCombo());
        Assert.Equal(0, Manager.Manche);
        Assert.Equal(-4, MainDonut.transform.position.x);
    }

    [Fact]
    public void Launch_follows_the_pointer_and_locks_past_the_line()
    {
        Play();
        var donut = MainDonut;
        // At the stub camera's defaults, orthographicSize 5 over 600 pixels, one pixel is 1/60
        // unit and (400, 300) is the centre: (160, 300) lands at x -4, the donut's spot, and (220,
        // 330) at x -3 and 0.5 up the screen, the -3 and 0.5 asserted on x and z.
        Input.mousePosition = new Vector3(160, 300, 0);
        Engine.Mouse(true);
        Input.mousePosition = new Vector3(220, 330, 0);
        Wait(0.5f);
        Assert.Equal(-3, donut.transform.position.x, 1);
        Assert.Equal(0.5f, donut.transform.position.z, 1);
        // Released short of the line, the donut stays launchable, so this drag only moved it.
        Engine.Mouse(false);
        Wait(0.2f);
        Assert.True(donut.CanLaunch);

        Input.mousePosition = new Vector3(220, 330, 0);
        Engine.Mouse(true);
        // By the same 1/60 scale (265, 300) is x -2.25, past the line: the donut locks and already
        // moves along x before the button is released.
        Input.mousePosition = new Vector3(265, 300, 0);
        Wait(0.3f);
        Assert.False(donut.CanLaunch);
        Assert.True(donut.GetComponent<Rigidbody>().velocity.x > 1);
        Engine.Mouse(false);
        Wait(8);
        Assert.True(donut.CanLaunch);
        Assert.Equal(-4, donut.transform.position.x);
    }

    [Fact]
    public void Hits_build_the_combo_and_its_image()
    {
        Play();
        Do("drag 160 300 280 300");
        // Frames run one at a time, at most 60, and stop once the combo passes 5, so the label is
        // compared with the combo of that same frame.
        for (int i = 0; i < 60 && Manager.GetCombo() <= 5; i++) Engine.Frame();
        int combo = Manager.GetCombo();
        Assert.True(combo > 5);
        Assert.Equal($"COMBO x{combo}", Text("combo"));
        Assert.True(Find("combo alert").activeSelf);
    }

    [Fact]
    public void Round_end_banks_the_combo_and_respawns()
    {
        Play();
        Do("drag 160 300 280 300");
        int combo = 0;
        // The combo is read before each frame, so when Manche turns 1 the kept value is the last
        // combo before the round ended, the one the score must now show.
        for (int i = 0; i < 600 && Manager.Manche == 0; i++)
        {
            combo = Manager.GetCombo();
            Engine.Frame();
        }
        Assert.Equal(1, Manager.Manche);
        Assert.True(combo > 0);
        Assert.Equal(combo.ToString(), Text("score"));
        Assert.Equal("", Text("combo"));
        Assert.False(Find("combo alert").activeSelf);
        Assert.Equal(-4, MainDonut.transform.position.x);
        Assert.True(MainDonut.CanLaunch);
    }

    [Fact]
    public void Dispensers_come_out_on_round_two_and_coat_donuts()
    {
        Play();
        Rounds(1);
        var dispenser = Find("bouncy dispenser");
        var legs = dispenser.transform.GetComponentInChildren<Animator>();
        // One round in, the dispenser still waits at z 8; the second round end starts its walk,
        // which is over 4 seconds later at z 3 with IsWalking false.
        Assert.Equal(8, dispenser.transform.position.z, 2);
        Rounds(1);
        Wait(0.5f);
        Assert.True(legs.GetBool("IsWalking"));
        Wait(3.5f);
        Assert.False(legs.GetBool("IsWalking"));
        Assert.Equal(3, dispenser.transform.position.z, 0);

        var donut = Donuts[0];
        donut.transform.position = dispenser.transform.position;
        Wait(0.1f);
        Assert.Equal("bouncy", donut.GetComponent<Renderer>().material.name);
        Assert.Equal("149", Text("bouncy dispenser counter"));
    }

    [Fact]
    public void Bouncy_lasts_fifty_hits_then_defaults_return()
    {
        var donut = Coat("bouncy dispenser");
        // Parking Donuts[2] means no round end interrupts the 51 hits on the coated donut.
        Park(Donuts[2]);
        Assert.Equal(0.95f, donut.GetComponent<Collider>().material.bounciness);
        Hit(donut, Donuts[1], 50);
        Assert.Equal("bouncy", donut.GetComponent<Renderer>().material.name);
        Hit(donut, Donuts[1]);
        Assert.Equal("plain", donut.GetComponent<Renderer>().material.name);
        Assert.Equal(0.3f, donut.GetComponent<Collider>().material.bounciness);
    }

    [Fact]
    public void Chocolate_explodes_once_after_six_hits()
    {
        var donut = Coat("chocolate dispenser");
        var other = Donuts[1];
        Hit(donut, other, 6);
        Assert.DoesNotContain(Engine.objects, o => o.name == "explosion particle(Clone)");
        Hit(donut, other);
        Assert.Contains(Engine.objects, o => o.name == "explosion particle(Clone)");
        Assert.True(other.GetComponent<Rigidbody>().velocity.magnitude > 5);
        float shake = 0;
        // The for loop's iterator runs a frame after each reading, so the largest camera offset
        // from its rest at (0, 10, 0) over ten frames is kept.
        for (int i = 0; i < 10; i++, Engine.Frame()) shake = System.Math.Max(shake, (Camera.main.transform.position - new Vector3(0, 10, 0)).magnitude);
        Assert.True(shake > 0.01f);
        Wait(0.5f);
        Assert.Equal(new Vector3(0, 10, 0), Camera.main.transform.position);

        // Counting clones before and after three more hits shows the chocolate explodes only once.
        int particles = Engine.objects.Count(o => o.name == "explosion particle(Clone)");
        Hit(donut, other, 3);
        Assert.Equal(particles, Engine.objects.Count(o => o.name == "explosion particle(Clone)"));
    }

    [Fact]
    public void Sprinkles_double_ten_hits_then_hide()
    {
        var donut = Coat("pepitas dispenser");
        Assert.True(donut.transform.GetChild(0).gameObject.activeSelf);
        Park(Donuts[2]);
        Hit(donut, Donuts[1], 10);
        // Both donuts score each hit: the coated one 2, the other 1.
        Assert.Equal(30, Manager.GetCombo());
        // The eleventh hit adds 2 instead of 3: both donuts score 1, so the doubling ended after
        // ten hits.
        Hit(donut, Donuts[1]);
        Assert.Equal(32, Manager.GetCombo());
        Assert.False(donut.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void Barrels_come_every_third_round_and_burst_on_the_eleventh_hit()
    {
        Play();
        var spawner = Find("barrel spawner").transform;
        Rounds(2);
        // Round ends 3 and 6 each add a barrel and rounds 1, 2, 4 and 5 add none, giving 0, 1, 1
        // and 2 children after rounds 2, 3, 5 and 6.
        Assert.Equal(0, spawner.childCount);
        Rounds(1);
        Assert.Equal(1, spawner.childCount);
        Rounds(2);
        Assert.Equal(1, spawner.childCount);
        Rounds(1);
        Assert.Equal(2, spawner.childCount);

        var prefabs = Field<System.Collections.Generic.List<Transform>>(spawner.GetComponent<BarrelSpawner>(), "barrels");
        // The first two prefabs are copied off to the side at x 10 and x -10, so the hits land on
        // fresh barrels away from the spawner's.
        var donutBarrel = Object.Instantiate(prefabs[0], new Vector3(10, 0, -10), Quaternion.identity);
        var hitter = Donuts[0];
        Park(Donuts[1]);
        Hit(donutBarrel, hitter, 10);
        // Ten hits leave the count at 12; the eleventh bursts the barrel into three quarter-scale
        // donuts, 15 in all, and destroys it.
        Assert.Equal(12, Donuts.Count);
        Hit(donutBarrel, hitter);
        Assert.Equal(15, Donuts.Count);
        Assert.Equal(0.25f, Donuts[14].transform.localScale.x);
        Assert.False(donutBarrel);

        var explosionBarrel = Object.Instantiate(prefabs[1], new Vector3(-10, 0, -10), Quaternion.identity);
        Hit(explosionBarrel, hitter, 11);
        Assert.Contains(Engine.objects, o => o.name == "explosion particle(Clone)");

        // Found by its plain name, this is the cream barrel already in the scene, not a clone,
        // which are named with (Clone).
        var creamBarrel = Find("cream barrel");
        Hit(creamBarrel.transform, hitter, 11);
        Assert.True(Find("splash").activeSelf);
    }

    [Fact]
    public void Eater_pulls_pins_and_eats_a_donut_then_rests()
    {
        Play();
        var eater = Find("donut eater").transform;
        var donut = Donuts[0];
        // 2.2 units from the eater is close enough for the donut to be pulled to the eater's exact
        // position within a second.
        donut.transform.position = eater.position + new Vector3(2.2f, 0, 0);
        Wait(1);
        Assert.Equal(eater.position, donut.transform.position);
        Assert.True(eater.GetComponent<Animator>().GetBool("isEating"));
        Wait(3);
        Assert.True(donut);
        // Frames run one by one, at most 120 after the 4 seconds, until the donut tests false,
        // that is, is destroyed, leaving 11.
        for (int i = 0; i < 120 && donut; i++) Engine.Frame();
        Assert.False(donut);
        Assert.Equal(11, Donuts.Count);

        // Seven seconds pass before the eater takes another donut.
        var next = Donuts[0];
        Wait(5.5f);
        next.transform.position = eater.position + new Vector3(2.2f, 0, 0);
        Wait(1);
        // 5.5 + 1 = 6.5 seconds after the loop saw the donut gone, inside the seven-second rest,
        // the new donut stays where it was put.
        Assert.Equal(eater.position.x + 2.2f, next.transform.position.x, 2);
        next.transform.position = new Vector3(10, 0, -10);
        Wait(1);
        next.transform.position = eater.position + new Vector3(2.2f, 0, 0);
        Wait(1);
        // Moved away and back, 8.5 seconds in, it is taken again.
        Assert.Equal(eater.position, next.transform.position);
    }

    [Fact]
    public void Game_over_shows_the_score_stops_time_and_saves_it()
    {
        Play();
        Rounds(1);
        // Rounds(1) banks a combo of 1, the score shown and saved, and AddTime(-99) brings the end
        // of the clock inside the 1.1-second wait.
        Manager.AddTime(-99);
        Wait(1.1f);
        var deathMenu = Find("death menu");
        Assert.True(deathMenu.activeSelf);
        Assert.Equal("1", Text("final score"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("{\"highscore\":1}", File.ReadAllText("data.json"));
    }

    [Fact]
    public void Menu_and_replay_start_a_fresh_game()
    {
        Play();
        Do("drag 160 300 280 300");
        // Twelve seconds after the drag the score is no longer 0, so the replay below has
        // something to clear.
        Wait(12);
        Assert.NotEqual("0", Text("score"));
        Assert.StartsWith("screen: Menu ", Do("press menu"));
        Do("press play");
        Assert.Equal("0", Text("score"));
        Assert.Equal("100", Text("time"));
        Assert.Equal(12, Find("donuts").transform.childCount);
        // Four idle seconds with the score still 0 show nothing from the old game scores in the
        // new one.
        Wait(4);
        Assert.Equal("0", Text("score"));

        Manager.AddTime(-100);
        Wait(1.1f);
        // Game over freezes time with timeScale 0; quitting to the menu must restore 1 and hide
        // the death menu.
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("screen: Menu ", Do("press quit"));
        Assert.False(Find("death menu").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Decorations_move_the_menu_art()
    {
        Do("press start", "press continue");
        Wait(0.4f);
        Assert.NotEqual(0, Find("sprinkle art").transform.localPosition.y);
        Assert.True(Turned(Find("donut art").transform) > 0.01f);
        Assert.NotEqual(1, Find("cup art").transform.localScale.x);
        Assert.NotEqual(0, Find("star art").transform.localRotation.z);
        Assert.True(Turned(Find("cream art").transform) > 0.01f);
    }
}
