using UnityEngine;

/// <summary>
/// Base for parts a Level can halt and whose current clip it can stop.
/// </summary>
public abstract class Instrument : MonoBehaviour
{
    /// <summary>
    /// It is used so the instruments' pauses can stop.
    /// </summary>
    public abstract void ClearCoroutine();

    /// <summary>
    /// It returns the latest played audio clip for the level pause.
    /// </summary>
    public abstract string GetActiveAudioClip();
}
