/*
 * Spawns projectile patterns for the first level's piano part, each timed against its own audio
 * clips. Each public PlayN is meant to be registered as a Beat callback. It unsubscribes itself,
 * so it fires once, then starts its matching coroutine unless one is already running. All
 * coroutines share one handle and the activeAudioClip field. They switch the clip at each phrase
 * start and spawn projectiles along the row y = 7.5, waiting between notes for durations read from
 * Beat. Only Play1_ hands control on, by invoking Level1 stage 1 when it ends, and ClearCoroutine
 * lets the level abort whichever pattern is running.
 */
using System.Collections;
using UnityEngine;

public class Level1_Piano : Instrument
{
    /// <summary>
    /// Prefab cloned for every note. It must carry a Projectile component, because CreateProjectile
    /// calls Go on whatever GetComponent returns.
    /// </summary>
    [Header("Projectile Prefab")] [SerializeField]
    private GameObject ProjectilePrefab;

    /// <summary>
    /// Motion settings shared by every projectile this instrument spawns. Only the spawn position
    /// changes from note to note.
    /// </summary>
    [Header("Projectile Parameters")] [SerializeField]
    private Vector2 projectileDirection;
    [SerializeField] private float projectileSpeed;
    [SerializeField] private Vector3 projectileRotation;
    [SerializeField] private float projectileTTL;

    /// <summary>
    /// Holds the value returned by the latest AudioManager.Play call, reported through
    /// GetActiveAudioClip. It is null until a pattern starts and keeps the last phrase's value
    /// after the pattern ends.
    /// </summary>
    private string activeAudioClip;
    /// <summary>
    /// Handle of the running pattern. Non-null means busy, so every PlayN drops new requests until
    /// the coroutine clears it on its last step or ClearCoroutine stops it.
    /// </summary>
    private Coroutine coroutine;

    public override string GetActiveAudioClip()
    {
        return activeAudioClip;
    }

    /// <summary>
    /// Stops the running pattern, if any, and nulls the handle so the next PlayN can start.
    /// Projectiles already spawned are children of this transform and are not touched here.
    /// </summary>
    public override void ClearCoroutine()
    {
        if (coroutine == null) return;
        StopCoroutine(coroutine);
        coroutine = null;
    }

    public void Play1()
    {
        // Removing itself before anything else makes a Beat subscription one-shot: the pattern
        // starts on the first beat callback after registration and is not restarted on later
        // beats. If a pattern is already playing, the request is dropped rather than queued.
        Beat.Instance.RemoveOnBeat(Play1);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play1_());
    }

    /// <summary>
    /// Four phrases, each opened by a new clip (Piano1-1 to Piano1-4) and a note at x = -3,
    /// followed by notes at -1.5, 3, 0 and 1.5. The second phrase ends on 1.5 then 3 instead, and
    /// the fourth on 1.5, 3 and a returning -3.
    /// </summary>
    private IEnumerator Play1_()
    {
        activeAudioClip = AudioManager.Instance.Play("Piano1-1");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        // Every phrase uses the same gaps: OneBeat+HalfBeat, HalfBeat, HalfBeat+QuarterBeat,
        // HalfBeat+QuarterBeat, HalfBeat. If HalfBeat and QuarterBeat return half and a quarter of
        // OneBeat, that is 1.5 + 0.5 + 0.75 + 0.75 + 0.5 = 4 beats, so each clip starts four beats
        // after the previous one.
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        // The clip switches on the same frame as the phrase's first note, so GetActiveAudioClip
        // reports the new clip from that note on.
        activeAudioClip = AudioManager.Instance.Play("Piano1-2");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        activeAudioClip = AudioManager.Instance.Play("Piano1-3");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        // The last phrase swaps its closing half-beat wait for one more note at x = -3 and a
        // QuarterBeat wait. With the ratios above it spans 1.5 + 0.5 + 0.75 + 0.75 + 0.25 = 3.75
        // beats before the hand-off.
        activeAudioClip = AudioManager.Instance.Play("Piano1-4");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat() + Beat.Instance.QuarterBeat());
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.QuarterBeat());
        // Clearing the handle before invoking the stage means anything that stage starts on this
        // instrument passes the busy guard.
        coroutine = null;
        // Chains into Level1's stage at index 1, so Stages needs at least two entries when this
        // line runs.
        Level1.Instance.Stages[1].Invoke();
    }

    public void Play2()
    {
        // Same one-shot subscription and busy guard as Play1.
        Beat.Instance.RemoveOnBeat(Play2);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play2_());
    }

    /// <summary>
    /// Four bars, each restarting Piano1-5 and spawning four single notes that alternate between x
    /// = -3 and x = 3, one OneBeat apart (16 notes, 16 OneBeat waits). The pattern ends by clearing
    /// the handle and invokes no stage.
    /// </summary>
    private IEnumerator Play2_()
    {
        activeAudioClip = AudioManager.Instance.Play("Piano1-5");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        activeAudioClip = AudioManager.Instance.Play("Piano1-5");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        activeAudioClip = AudioManager.Instance.Play("Piano1-5");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        activeAudioClip = AudioManager.Instance.Play("Piano1-5");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        coroutine = null;
    }

    public void Play3()
    {
        // Same one-shot subscription and busy guard as Play1.
        Beat.Instance.RemoveOnBeat(Play3);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play3_());
    }

    /// <summary>
    /// Chords: the three notes after each clip switch spawn in the same frame, one chord per clip
    /// Piano1-13 to Piano1-16, each held for FourBeats. The chords sit at x = {-3, 0, 3}, {-1.5, 0,
    /// 3}, {-3, 0, 1.5} and {-1.5, 0, 1.5}.
    /// </summary>
    private IEnumerator Play3_()
    {
        activeAudioClip = AudioManager.Instance.Play("Piano1-13");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Piano1-14");
        CreateProjectile(new Vector3(-1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Piano1-15");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Piano1-16");
        CreateProjectile(new Vector3(-1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(1.5f, 7.5f), projectileDirection, projectileSpeed, projectileRotation,
            projectileTTL);
        // The final hold is TwoBeats+OneBeat+QuarterBeat rather than FourBeats, for example 3.25
        // beats if those return 2, 1 and 0.25 beats, before the handle clears.
        yield return new WaitForSeconds(Beat.Instance.TwoBeats() + Beat.Instance.OneBeat() + Beat.Instance.QuarterBeat());
        coroutine = null;
    }

    public void Play4()
    {
        // Same one-shot subscription and busy guard as Play1.
        Beat.Instance.RemoveOnBeat(Play4);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play4_());
    }

    /// <summary>
    /// Same clips and timing as Play3_ but with thinning chords: x = {-3, 0} twice, then a single
    /// note at -3 and a last one at 3.
    /// </summary>
    private IEnumerator Play4_()
    {
        activeAudioClip = AudioManager.Instance.Play("Piano1-13");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Piano1-14");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        CreateProjectile(new Vector3(0, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Piano1-15");
        CreateProjectile(new Vector3(-3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Piano1-16");
        CreateProjectile(new Vector3(3, 7.5f), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats() + Beat.Instance.OneBeat() + Beat.Instance.QuarterBeat());
        coroutine = null;
    }

    /// <summary>
    /// Instantiate with a parent still places the clone at the given world position, with the Euler
    /// rotation converted to a Quaternion. Parenting under this transform keeps spawns grouped
    /// under the instrument, and Go then receives the direction, speed and ttl passed in.
    /// </summary>
    private void CreateProjectile(Vector3 position, Vector2 direction, float speed, Vector3 rotation, float ttl)
    {
        var projectile = Instantiate(ProjectilePrefab, position, Quaternion.Euler(rotation), transform).GetComponent<Projectile>();
        projectile.Go(direction, speed, ttl);
    }
}
