/*
 * Drives the game clock with a self-restarting coroutine that plays a kick every half second and
 * raises the static OnBeat event. Levels and instruments join the event through AddOnBeat and
 * leave through RemoveOnBeat or ClearSubscribersFrom.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fires OnBeat events.
/// </summary>
public class Beat : MonoBehaviour
{
    public static Beat Instance { get; private set; }
    public static event Action OnBeat;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    private void TriggerEvent()
    {
        OnBeat?.Invoke();
    }

    private void Start()
    {
        MakeBeat();

        // Relies on Player, Menu and Border having set their Instance in Awake, which runs before
        // any Start.
        Player.Instance.Appear();
        Menu.Instance.SetMenuTrue();

        AddOnBeat(Menu.Instance.PlayTitleAnimation);
        AddOnBeat(Border.Instance.PlayBorderAnimation);
    }

    private void MakeBeat()
    {
        AudioManager.Instance.Play("Kick1");

        StartCoroutine(MakeBeat_());
    }

    /// <summary>
    /// Removes every handler whose method is declared in the class with that full name; for
    /// example, "Level1_Bass" drops Bass.Play1. GetInvocationList returns a copied array, so
    /// removing during the loop is allowed.
    /// </summary>
    public void ClearSubscribersFrom(string nameOfClass)
    {
        if (OnBeat != null)
        {
            foreach (var subscriber in OnBeat.GetInvocationList())
            {
                if (nameOfClass == subscriber.Method.DeclaringType.FullName)
                {
                    RemoveOnBeat((Action) subscriber);
                }
            }
        }
    }

    /// <summary>
    /// The kick plays at once and OnBeat fires 0.5 s later, just before the next kick.
    /// </summary>
    private IEnumerator MakeBeat_()
    {
        yield return new WaitForSeconds(OneBeat());
        TriggerEvent();
        MakeBeat();
    }

    public void AddOnBeat(Action subscriber)
    {
        OnBeat += subscriber;
    }

    public void RemoveOnBeat(Action subscriber)
    {
        OnBeat -= subscriber;
    }

    public float QuarterBeat() => 0.125f;
    public float HalfBeat() => 0.25f;
    public float OneBeat() => 0.5f;
    public float OneHalfBeat() => 0.75f;
    public float TwoBeats() => 1.0f;
    public float FourBeats() => 2.0f;
}
