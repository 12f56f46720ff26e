/*
 * Runs the first level as eight stages, each subscribing instrument patterns to Beat.OnBeat. Play
 * waits 2.625 s, then starts stage one, or the last stage reached when checkpoints are on.
 * Instrument coroutines advance to later stages themselves through Stages. Stop cancels the
 * pending start, silences the instruments and strips beat handlers declared by the level's
 * classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level1 : Level
{
    [Header("Instruments")]
    public Level1_Piano Piano;
    public Level1_Bass Bass;
    public Level1_Guitar Guitar;
    public Level1_Violin Violin;

    [Space] public List<Instrument> ActiveInstruments = new List<Instrument>();

    /// <summary>
    /// Index i holds Stage(i+1), and each stage writes its own index to currentStage so that a
    /// checkpoint restart resumes there.
    /// </summary>
    [HideInInspector] public List<Action> Stages = new List<Action>();
    [ReadOnly] public int currentStage;

    public static Level1 Instance { get; private set; }
    
    private Coroutine coroutine;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        Stages.Add(Stage1);
        Stages.Add(Stage2);
        Stages.Add(Stage3);
        Stages.Add(Stage4);
        Stages.Add(Stage5);
        Stages.Add(Stage6);
        Stages.Add(Stage7);
        Stages.Add(Stage8);
    }

    private void Stage1()
    {
        currentStage = 0;
        Beat.Instance.AddOnBeat(Piano.Play1);
    }

    private void Stage2()
    {
        currentStage = 1;
        // Bass.Play1 unsubscribes itself when called, so it reacts to only the next beat.
        Beat.Instance.AddOnBeat(Bass.Play1);
    }

    private void Stage3()
    {
        currentStage = 2;
        Beat.Instance.AddOnBeat(Piano.Play2);
        Beat.Instance.AddOnBeat(Bass.Play2);
    }

    private void Stage4()
    {
        currentStage = 3;
        Beat.Instance.AddOnBeat(Guitar.Play1);
    }

    private void Stage5()
    {
        currentStage = 4;
        Beat.Instance.AddOnBeat(Guitar.Play2);
        Beat.Instance.AddOnBeat(Piano.Play3);
    }

    private void Stage6()
    {
        currentStage = 5;
        Beat.Instance.AddOnBeat(Violin.Play1);
    }

    private void Stage7()
    {
        currentStage = 6;
        Beat.Instance.AddOnBeat(Violin.Play2);
        Beat.Instance.AddOnBeat(Guitar.Play3);
    }

    private void Stage8()
    {
        currentStage = 7;
        Beat.Instance.AddOnBeat(Violin.Play3);
        Beat.Instance.AddOnBeat(Guitar.Play4);
        Beat.Instance.AddOnBeat(Piano.Play4);
    }

    public void Play()
    {
        // This field is cleared only by Stop, so once Play has started, later calls do nothing
        // until Stop runs.
        if (coroutine != null)
        {
            return;
        }
        coroutine = StartCoroutine(Play_());
    }

    private IEnumerator Play_()
    {
        // 1.0 + 0.5 + 0.125 = 1.625 seconds before a stage is invoked.
        yield return new WaitForSeconds(Beat.Instance.TwoBeats() + Beat.Instance.OneBeat() + Beat.Instance.QuarterBeat());
        if (Menu.Instance.checkpoints)
        {
            Stages[currentStage].Invoke();
        }
        else
        {
            Stages[0].Invoke();
        }
    }

    public void ClearInstruments()
    {
        // Only instruments listed in ActiveInstruments are stopped. Each one ends its pattern
        // coroutine and, if it has played a clip, stops that clip by name.
        foreach (var instrument in ActiveInstruments)
        {
            instrument.ClearCoroutine();
            if (instrument.GetActiveAudioClip() != null)
            {
                AudioManager.Instance.Stop(instrument.GetActiveAudioClip());
            }
        }
    }

    public override void Stop()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        ClearInstruments();
        // Names are compared with Type.FullName, which equals these plain class names because the
        // classes are declared outside any namespace.
        Beat.Instance.ClearSubscribersFrom("Level1");
        Beat.Instance.ClearSubscribersFrom("Level1_Piano");
        Beat.Instance.ClearSubscribersFrom("Level1_Bass");
        Beat.Instance.ClearSubscribersFrom("Level1_Guitar");
        Beat.Instance.ClearSubscribersFrom("Level1_Violin");
    }
}
