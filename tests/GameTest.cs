using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the program joins it: the scene that example/ builds, its frames and the player's
/// typed input, each test in a folder of its own for data.json.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        ForgetData();
        UnityEngine.Random.InitState(7);
        Engine.LoadScene(Scene.Build);
        Engine.Frame();
    }

    protected static void ForgetData() => typeof(Data).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    protected static GameManager Manager => GameManager.Instance;
    protected static DonutPush MainDonut => Find("main donut").GetComponent<DonutPush>();
    protected static List<DonutProperties> Donuts => Field<List<DonutProperties>>(Manager, "donuts");

    // Runs the player's commands and gives what the last one printed.
    protected static string Do(params string[] lines)
    {
        string shown = "";
        foreach (var line in lines) shown = Program.Run(line);
        return shown;
    }
    protected static void Wait(float seconds) => Program.Run(FormattableString.Invariant($"wait {seconds}"));
    protected static void Play() => Do("press start", "press continue", "press play");
    protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    protected static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
    protected static float Turned(Transform t) => Math.Abs(t.rotation.x) + Math.Abs(t.rotation.y) + Math.Abs(t.rotation.z);

    protected static T Field<T>(object target, string name)
    {
        for (var type = target.GetType(); ; type = type.BaseType)
            if (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo field)
                return (T)field.GetValue(target);
    }

    // Ends rounds while every donut is still: a running combo lets a round end.
    protected static void Rounds(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Manager.SetCombo(1);
            Engine.Frame();
        }
    }

    // A donut off the table always counts as moving, so no round ends while it is there.
    protected static void Park(Component donut) => donut.transform.position = new Vector3(30, 0, 30);

    // One contact: the hitter is put against the target for a fixed step, then taken 3 units away.
    protected static void Hit(Component target, Component hitter, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            hitter.transform.position = target.transform.position + new Vector3(0.45f, 0, 0);
            hitter.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Engine.Frame();
            Engine.Frame();
            hitter.transform.position = target.transform.position + new Vector3(3, 0, 0);
            Engine.Frame();
            Engine.Frame();
        }
    }

    // Brings the dispensers out (round 2), lets a donut through the named one, and puts it aside at (10, 0, -10).
    protected static DonutProperties Coat(string dispenser)
    {
        Play();
        Rounds(2);
        Wait(4);
        var donut = Donuts[0];
        donut.transform.position = Find(dispenser).transform.position;
        Wait(0.1f);
        donut.transform.position = new Vector3(10, 0, -10);
        Wait(0.1f);
        return donut;
    }
}
