/*
 * Plays Level1's bass part by firing projectiles in time with its clips. Play1 and Play2 are
 * one-shot OnBeat handlers: each unsubscribes itself, then starts its pattern unless one is
 * already running. Each pattern plays four clips while spawning projectiles from x = -10 or x = 10
 * on rows y = -3, 0 and 3. When it finishes, it clears its coroutine and invokes the next Level1
 * stage. activeAudioClip and ClearCoroutine let Level1 stop the part midway.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level1_Bass : Instrument
{
    [Header("Projectile Prefab")]
    [SerializeField] private GameObject ProjectilePrefab;

    [Header("Projectile Parameters")]
    [SerializeField] private Vector2 projectileDirection;
    [SerializeField] private float projectileSpeed;
    [SerializeField] private Vector3 projectileRotation;
    [SerializeField] private float projectileTTL;

    /// <summary>
    /// The name returned by AudioManager.Play for the latest clip, or null if that clip was
    /// missing; Level1.ClearInstruments stops it.
    /// </summary>
    private string activeAudioClip;
    private Coroutine coroutine;

    public override string GetActiveAudioClip() => activeAudioClip;

    /// <summary>
    /// Clearing the field as well as stopping the coroutine lets a later Play1 or Play2 start
    /// again.
    /// </summary>
    public override void ClearCoroutine()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    /// <summary>
    /// Subscribed to OnBeat by Stage2.
    /// </summary>
    public void Play1()
    {
        // Removing the handler first makes it act on a single beat, even when it returns early
        // because a pattern is still running.
        Beat.Instance.RemoveOnBeat(Play1);
        if (coroutine != null )
        {
            return;
        }

        coroutine = StartCoroutine(Play1_());
    }

    private IEnumerator Play1_()
    {
        activeAudioClip = AudioManager.Instance.Play("Bass1-1");
        CreateProjectile(new Vector3(-10, -3, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        // Waits are sums of Beat lengths: 0.5 + 0.25 = 0.75 s here, then 0.25 and 1.0, so this
        // clip's lines span 2 s.
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        // Projectiles from the right use the negated direction and a 180 degree turn; those from
        // the left keep the serialized direction and rotation.
        CreateProjectile(new Vector3(10, 0, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());

        // Second clip: 0.75 + 0.25 + 0.5 + 0.5 = 2 s.
        activeAudioClip = AudioManager.Instance.Play("Bass1-2");
        CreateProjectile(new Vector3(10, -3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(-10, 0, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        CreateProjectile(new Vector3(-10, 0, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Bass1-3");
        CreateProjectile(new Vector3(-10, -3, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 0, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());

        activeAudioClip = AudioManager.Instance.Play("Bass1-4");
        // The fourth clip starts with the same 0.75 and 0.25 s gaps as the first.
        CreateProjectile(new Vector3(10, -3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(-10, 0, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        CreateProjectile(new Vector3(-10, -3, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        // This 0.125 s final wait makes the pattern 2 + 2 + 2 + 1.625 = 7.625 s; the handlers of
        // the next stage then start on the following beat.
        yield return new WaitForSeconds(Beat.Instance.QuarterBeat());

        // Next Stage
        coroutine = null;
        // Stages[2] is Stage3, which subscribes Play2. The coroutine field was cleared just before
        // this, so Play2 does not see a running pattern, return early and, having unsubscribed,
        // never play.
        Level1.Instance.Stages[2].Invoke();
    }

    public void Play2()
    {
        // Same one-shot rule as Play1: unsubscribe first, then start only if no pattern is
        // running.
        Beat.Instance.RemoveOnBeat(Play2);
        if (coroutine != null)
        {
            return;
        }

        coroutine = StartCoroutine(Play2_());
    }

    /// <summary>
    /// Same four-clip pattern as Play1_, except for the final wait and the stage it invokes.
    /// </summary>
    private IEnumerator Play2_()
    {
        activeAudioClip = AudioManager.Instance.Play("Bass1-1");
        CreateProjectile(new Vector3(-10, -3, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 0, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());

        activeAudioClip = AudioManager.Instance.Play("Bass1-2");
        CreateProjectile(new Vector3(10, -3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(-10, 0, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        CreateProjectile(new Vector3(-10, 0, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Bass1-3");
        CreateProjectile(new Vector3(-10, -3, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 0, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());

        activeAudioClip = AudioManager.Instance.Play("Bass1-4");
        CreateProjectile(new Vector3(10, -3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat() + Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(-10, 0, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        CreateProjectile(new Vector3(10, 3, 0), -1 * projectileDirection, projectileSpeed, new Vector3(0, 0, 180), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        CreateProjectile(new Vector3(-10, -3, 0), projectileDirection, projectileSpeed, projectileRotation, projectileTTL);
        // This 0.25 s final wait makes the pattern 7.75 s, 0.125 s longer than Play1_.
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        // Next Stage
        coroutine = null;
        // Stages[3] is Stage4, which brings in Guitar.Play1.
        Level1.Instance.Stages[3].Invoke();
    }

    /// <summary>
    /// Position and rotation are in world space. The projectile is parented to this object, and
    /// Projectile.Go receives its direction, speed and lifetime.
    /// </summary>
    private void CreateProjectile(Vector3 position, Vector2 direction, float speed, Vector3 rotation, float ttl)
    {
        GameObject projectile = Instantiate(ProjectilePrefab, position, Quaternion.Euler(rotation), transform);
        projectile.GetComponent<Projectile>().Go(direction, speed, ttl);
    }
}
