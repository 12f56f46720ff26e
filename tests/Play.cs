using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the example joins it: a cleared world, its scenes, key presses and frames;
/// the printed lines are kept.
/// </summary>
public abstract class Play
{
    private readonly StringWriter output = new StringWriter();

    protected Play(bool boot = true)
    {
        System.Console.SetOut(output);
        Program.Start();
        if (boot)
        {
            Assert.True(Until(() => Player.Instance != null, 2));
        }
    }

    protected void Run(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end - 0.001f)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Runs frames until done, for at most the given seconds.
    /// </summary>
    protected bool Until(Func<bool> done, float seconds)
    {
        float end = Time.time + seconds;
        while (!done() && Time.time < end)
        {
            Engine.Frame();
        }
        return done();
    }

    /// <summary>
    /// A press of one frame, and the frame in which the scripts that read it answer.
    /// </summary>
    protected void Tap(string key)
    {
        Engine.Press(key);
        Engine.Frame();
        Engine.Release(key);
        Engine.Frame();
    }

    protected void Click(string name)
    {
        GameObject.Find(name).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    protected void StartLevel()
    {
        Tap("enter");
        Assert.True(Until(() => Menu.Instance.ActiveLevel != null, 1));
    }

    /// <summary>
    /// The printed lines that contain the text, without their time.
    /// </summary>
    protected string[] Lines(string text)
    {
        return output.ToString().Split('\n').Where(l => l.Contains(text)).Select(l => l.Substring(9).TrimEnd()).ToArray();
    }

    protected int Count(string text)
    {
        return Lines(text).Length;
    }

    protected static string State(string name, int layer)
    {
        var animator = GameObject.Find(name).GetComponent<Animator>();
        foreach (string state in new[] { "Appear", "Disappear", "O_Appear", "O_Disappear", "B_Start", "C_Green", "C_Red" })
        {
            if (animator.GetCurrentAnimatorStateInfo(layer).IsName(state))
            {
                return state;
            }
        }
        return null;
    }
}
