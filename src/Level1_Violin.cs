/*
 * Drives the first level's violin part. Each pattern shows one projectile per clip-matched bar,
 * placed in turn below, above, right of and left of the origin, with the side ones turned 90
 * degrees about z. Every spawn passes Vector2.zero as its direction. As with the other
 * instruments, each PlayN is a one-shot Beat callback guarded by a shared coroutine handle. Play1_
 * and Play2_ hand on to Level1 stages 6 and 7, while Play3_ instead queues the player's Reset on
 * the beat.
 */
using System.Collections;
using UnityEngine;

public class Level1_Violin : Instrument
{
    [Header("Projectile Prefab")] [SerializeField]
    private GameObject ProjectilePrefab;

    [Header("Projectile Parameters")] [ReadOnly] [SerializeField] private Vector2 projectileDirection;
    [ReadOnly] [SerializeField] private float projectileSpeed;
    [ReadOnly] [SerializeField] private Vector3 projectileRotation;
    [SerializeField] private float projectileTTL;

    /// <summary>
    /// Value returned by the latest AudioManager.Play call, exposed through GetActiveAudioClip. It
    /// is null before any pattern has played.
    /// </summary>
    private string activeAudioClip;
    private Coroutine coroutine;

    public override string GetActiveAudioClip()
    {
        return activeAudioClip;
    }

    /// <summary>
    /// Stops the running pattern and nulls the handle so a later PlayN is not rejected as busy.
    /// </summary>
    public override void ClearCoroutine()
    {
        if (coroutine == null) return;
        StopCoroutine(coroutine);
        coroutine = null;
    }

    /// <summary>
    /// Fixed spawn points in world space, three units from the origin: Position1 is below,
    /// Position3 above, Position4 left and Position6 right.
    /// </summary>
    private Vector3 Position1() => new Vector3(0, -3);
    private Vector3 Position2() => new Vector3(0, 0);
    private Vector3 Position3() => new Vector3(0, 3);
    private Vector3 Position4() => new Vector3(-3, 0);
    private Vector3 Position5() => new Vector3(0, 0);
    private Vector3 Position6() => new Vector3(3, 0);

    /// <summary>
    /// Euler angles for spawning. Rotation1 leaves the prefab unrotated, and Rotation2 turns it 90
    /// degrees about z for the left and right spawns.
    /// </summary>
    private Vector3 Rotation1() => new Vector3(0, 0, 0);
    private Vector3 Rotation2() => new Vector3(0, 0, 90);

    public void Play1()
    {
        // Unsubscribing first makes this a one-shot Beat callback. A request arriving while a
        // pattern runs is dropped, not queued.
        Beat.Instance.RemoveOnBeat(Play1);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play1_());
    }

    /// <summary>
    /// Four bars of FourBeats each, with clips Violin1-1 to Violin1-4, spawning at bottom, top,
    /// right and left in that order. Play2_ and Play3_ repeat the same bars and differ only in how
    /// they finish.
    /// </summary>
    private IEnumerator Play1_()
    {
        activeAudioClip = AudioManager.Instance.Play("Violin1-1");
        CreateProjectile(Position1(), Vector2.zero, projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-2");
        CreateProjectile(Position3(), Vector2.zero, projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-3");
        CreateProjectile(Position6(), Vector2.zero, projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-4");
        CreateProjectile(Position4(), Vector2.zero, projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        // The handle is cleared before invoking stage 6, so that stage can start a new pattern
        // here without being refused.
        coroutine = null;
        Level1.Instance.Stages[6].Invoke();
    }

    public void Play2()
    {
        Beat.Instance.RemoveOnBeat(Play2);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play2_());
    }

    private IEnumerator Play2_()
    {
        activeAudioClip = AudioManager.Instance.Play("Violin1-1");
        CreateProjectile(Position1(), Vector2.zero, projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-2");
        CreateProjectile(Position3(), Vector2.zero, projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-3");
        CreateProjectile(Position6(), Vector2.zero, projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-4");
        CreateProjectile(Position4(), Vector2.zero, projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        coroutine = null;
        // The repeat hands on to stage 7, the stage after the one Play1_ invoked.
        Level1.Instance.Stages[7].Invoke();
    }

    public void Play3()
    {
        Beat.Instance.RemoveOnBeat(Play3);
        if (coroutine != null) return;
        coroutine = StartCoroutine(Play3_());
    }

    private IEnumerator Play3_()
    {
        activeAudioClip = AudioManager.Instance.Play("Violin1-1");
        CreateProjectile(Position1(), Vector2.zero, projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-2");
        CreateProjectile(Position3(), Vector2.zero, projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-3");
        CreateProjectile(Position6(), Vector2.zero, projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.FourBeats());
        activeAudioClip = AudioManager.Instance.Play("Violin1-4");
        CreateProjectile(Position4(), Vector2.zero, projectileSpeed, Rotation2(), projectileTTL);
        // The last bar is cut to TwoBeats+OneBeat+QuarterBeat instead of FourBeats before the
        // reset is scheduled.
        yield return new WaitForSeconds(Beat.Instance.TwoBeats() + Beat.Instance.OneBeat() + Beat.Instance.QuarterBeat());
        coroutine = null;
        // Instead of a stage, Player.Instance.Reset is registered as a Beat callback, so it runs
        // when Beat next fires its callbacks rather than at once.
        Beat.Instance.AddOnBeat(Player.Instance.Reset);
    }

    private void CreateProjectile(Vector3 position, Vector2 direction, float speed, Vector3 rotation, float ttl)
    {
        // The clone is placed at the given world position and parented under this instrument, and
        // Go receives the speed and ttl along with the zero direction.
        var projectile = Instantiate(ProjectilePrefab, position, Quaternion.Euler(rotation), transform).GetComponent<Projectile>();
        projectile.Go(direction, speed, ttl);
    }
}
