/*
 * Plays a guitar attack as beat-timed coroutines. Each public PlayN entry removes itself from
 * Beat's callbacks, then refuses to start while another pattern holds the shared coroutine field,
 * and otherwise starts its matching routine. A routine runs four groups. Each group starts an
 * audio clip, stores the string AudioManager returns, and spawns four projectiles in one quadrant
 * aimed diagonally toward the opposite one, spaced by waits taken from Beat. All spawns go through
 * CreateProjectile, which clones the prefab under this object and launches it with the shared
 * speed and lifetime. On finishing, a routine clears the coroutine field; Play1_ and Play2_ then
 * invoke Level1 stage delegates 4 and 5.
 */
using System.Collections;
using UnityEngine;

public class Level1_Guitar : Instrument
{
    /// <summary>
    /// Prefab cloned for every projectile. It must carry a Projectile component, because
    /// CreateProjectile calls Go on the result of GetComponent&lt;Projectile&gt;() without checking
    /// for null.
    /// </summary>
    [Header("Projectile Prefab")]
    [SerializeField]
    private GameObject ProjectilePrefab;

    [Header("Projectile Parameters")]
    [ReadOnly, SerializeField]
    private Vector2 projectileDirection;
    /// <summary>
    /// Passed unchanged to every Go call; no pattern varies it per projectile.
    /// </summary>
    [SerializeField]
    private float projectileSpeed;
    [ReadOnly, SerializeField]
    private Vector3 projectileRotation;
    /// <summary>
    /// Lifetime handed to every projectile's Go call, identical for all spawns.
    /// </summary>
    [SerializeField]
    private float projectileTTL;

    /// <summary>
    /// Updated at the start of each group with whatever AudioManager.Play returned, so it names the
    /// latest clip started. It stays null until the first group of any pattern runs.
    /// </summary>
    private string activeAudioClip;
    /// <summary>
    /// Handle of the running pattern, or null when idle. It is the single guard shared by all four
    /// PlayN entries, so only one pattern runs at a time on this instance. Routines reset it as
    /// they finish, and ClearCoroutine resets it when stopping one.
    /// </summary>
    private Coroutine coroutine;


    /// <summary>
    /// Reports the last clip string stored. ClearCoroutine does not reset it, so after a stop it
    /// still names the clip of the interrupted group.
    /// </summary>
    public override string GetActiveAudioClip()
    {
        return activeAudioClip;
    }

    /// <summary>
    /// Stops the pattern mid-way. Projectiles already spawned are left alive, and the remaining
    /// spawns, clips and any stage delegate at the routine's end never run. When idle, the null
    /// check makes this a no-op.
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
    /// Each group uses one of these four diagonals, pointing from its spawn quadrant toward the
    /// opposite one. For example, group 1 spawns at positive x and y, and Direction1 is (-1,-1).
    /// The vectors have length √2 (about 1.41), not 1.
    /// </summary>
    private Vector2 Direction1()
    {
        return new Vector2(-1f, -1f);
    }

    private Vector2 Direction2()
    {
        return new Vector2(1f, -1f);
    }

    private Vector2 Direction3()
    {
        return new Vector2(1f, 1f);
    }

    private Vector2 Direction4()
    {
        return new Vector2(-1f, 1f);
    }

    /// <summary>
    /// Quaternion.Euler turns these into prefab orientations. Each one maps the base heading
    /// (-1,-1) onto its matching direction. Rotation2 turns 180° about Y, sending (x,y) to (-x,y),
    /// so (-1,-1) becomes (1,-1). Rotation3 turns 180° about Z, sending (x,y) to (-x,-y), so it
    /// becomes (1,1). Rotation4 combines both, which amounts to 180° about X, so it becomes (-1,1).
    /// </summary>
    private Vector3 Rotation1()
    {
        return new Vector3(0f, 0f, 0f);
    }

    private Vector3 Rotation2()
    {
        return new Vector3(0f, 180f, 0f);
    }

    private Vector3 Rotation3()
    {
        return new Vector3(0f, 0f, 180f);
    }

    private Vector3 Rotation4()
    {
        return new Vector3(0f, 180f, 180f);
    }

    /// <summary>
    /// Removal happens before the guard, so this handler is unregistered even when the call is then
    /// rejected.
    /// </summary>
    public void Play1()
    {
        Beat.Instance.RemoveOnBeat(Play1);

        // A call arriving while any pattern runs is dropped, not queued.
        if (coroutine != null)
        {
            return;
        }
        coroutine = StartCoroutine(Play1_());
    }

    private IEnumerator Play1_()
    {
        // Group 1 spawns at (10,4), (7,7), (5.5,8.5) and (4,10). Each pair sums to 14, so the
        // points lie on the line x+y=14 in the upper-right quadrant. They step 3, then 1.5, then
        // 1.5 units along it.
        activeAudioClip = AudioManager.Instance.Play("Guitar1-1");
        CreateProjectile(new Vector3(10f, 4f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        // Between spawns in this group the waits are TwoBeats, HalfBeat, HalfBeat, then OneBeat
        // before the next group's clip starts.
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(7f, 7f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(5.5f, 8.5f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(4f, 10f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        // Group 2 mirrors group 1 across the y axis and heads (1,-1). Its waits put OneBeat before
        // HalfBeat: TwoBeats, HalfBeat, OneBeat, HalfBeat.
        activeAudioClip = AudioManager.Instance.Play("Guitar1-2");
        CreateProjectile(new Vector3(-10f, 4f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-7f, 7f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-5.5f, 8.5f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-4f, 10f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        // Group 3 mirrors group 2 through the origin into the lower-left quadrant and heads (1,1).
        // It reuses group 1's wait order.
        activeAudioClip = AudioManager.Instance.Play("Guitar1-3");
        CreateProjectile(new Vector3(-10f, -4f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-7f, -7f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-5.5f, -8.5f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-4f, -10f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        // Group 4 sits in the lower-right quadrant heading (-1,1). It follows group 2's wait
        // order, except the final wait is QuarterBeat.
        activeAudioClip = AudioManager.Instance.Play("Guitar1-4");
        CreateProjectile(new Vector3(10f, -4f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(7f, -7f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(5.5f, -8.5f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(4f, -10f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.QuarterBeat());

        // The field is cleared before the stage delegate runs, so a PlayN call made from inside
        // that delegate passes the guard instead of being dropped.
        coroutine = null;
        // Stages must hold a callable entry at index 4. It runs on the frame the routine ends,
        // after the final QuarterBeat wait.
        Level1.Instance.Stages[4]();
    }

    /// <summary>
    /// Follows the same entry rules as Play1, but unregisters Play2 and starts Play2_.
    /// </summary>
    public void Play2()
    {
        Beat.Instance.RemoveOnBeat(Play2);

        if (coroutine != null)
        {
            return;
        }
        coroutine = StartCoroutine(Play2_());
    }

    /// <summary>
    /// Spawn positions, directions, rotations, clips and waits match Play1_ exactly. Only the stage
    /// index called at the end differs.
    /// </summary>
    private IEnumerator Play2_()
    {
        activeAudioClip = AudioManager.Instance.Play("Guitar1-1");
        CreateProjectile(new Vector3(10f, 4f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(7f, 7f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(5.5f, 8.5f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(4f, 10f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-2");
        CreateProjectile(new Vector3(-10f, 4f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-7f, 7f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-5.5f, 8.5f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-4f, 10f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-3");
        CreateProjectile(new Vector3(-10f, -4f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-7f, -7f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-5.5f, -8.5f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-4f, -10f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-4");
        CreateProjectile(new Vector3(10f, -4f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(7f, -7f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(5.5f, -8.5f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(4f, -10f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.QuarterBeat());

        coroutine = null;
        // Index 5 is invoked here, where Play1_ calls index 4.
        Level1.Instance.Stages[5]();
    }

    /// <summary>
    /// Follows the same entry rules as Play1, but unregisters Play3 and starts Play3_.
    /// </summary>
    public void Play3()
    {
        Beat.Instance.RemoveOnBeat(Play3);

        if (coroutine != null)
        {
            return;
        }
        coroutine = StartCoroutine(Play3_());
    }

    /// <summary>
    /// Uses the same clips, directions and waits as Play1_, but the last three spawns of each group
    /// sit one unit closer to the y axis. For example, group 1 uses (6,7), (4.5,8.5) and (3,10),
    /// which sum to 13, while its first spawn at (10,4) still sums to 14.
    /// </summary>
    private IEnumerator Play3_()
    {
        activeAudioClip = AudioManager.Instance.Play("Guitar1-1");
        CreateProjectile(new Vector3(10f, 4f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(6f, 7f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(4.5f, 8.5f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(3f, 10f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-2");
        CreateProjectile(new Vector3(-10f, 4f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-6f, 7f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-4.5f, 8.5f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-3f, 10f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-3");
        CreateProjectile(new Vector3(-10f, -4f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-6f, -7f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-4.5f, -8.5f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-3f, -10f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-4");
        CreateProjectile(new Vector3(10f, -4f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(6f, -7f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(4.5f, -8.5f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(3f, -10f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.QuarterBeat());

        // The routine ends by clearing the field and does not invoke any Level1 stage.
        coroutine = null;
    }

    /// <summary>
    /// Follows the same entry rules as Play1, but unregisters Play4 and starts Play4_.
    /// </summary>
    public void Play4()
    {
        Beat.Instance.RemoveOnBeat(Play4);

        if (coroutine != null)
        {
            return;
        }
        coroutine = StartCoroutine(Play4_());
    }

    /// <summary>
    /// Positions, directions, rotations, clips and waits match Play1_. The difference is that no
    /// stage delegate runs at the end.
    /// </summary>
    private IEnumerator Play4_()
    {
        activeAudioClip = AudioManager.Instance.Play("Guitar1-1");
        CreateProjectile(new Vector3(10f, 4f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(7f, 7f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(5.5f, 8.5f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(4f, 10f, 0), Direction1(), projectileSpeed, Rotation1(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-2");
        CreateProjectile(new Vector3(-10f, 4f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-7f, 7f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-5.5f, 8.5f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(-4f, 10f, 0), Direction2(), projectileSpeed, Rotation2(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-3");
        CreateProjectile(new Vector3(-10f, -4f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(-7f, -7f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-5.5f, -8.5f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(-4f, -10f, 0), Direction3(), projectileSpeed, Rotation3(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());

        activeAudioClip = AudioManager.Instance.Play("Guitar1-4");
        CreateProjectile(new Vector3(10f, -4f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.TwoBeats());
        CreateProjectile(new Vector3(7f, -7f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.HalfBeat());
        CreateProjectile(new Vector3(5.5f, -8.5f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        CreateProjectile(new Vector3(4f, -10f, 0), Direction4(), projectileSpeed, Rotation4(), projectileTTL);
        yield return new WaitForSeconds(Beat.Instance.QuarterBeat());

        // Play4_ ends here with no stage call, leaving the guitar idle and ready for the next
        // PlayN.
        coroutine = null;
    }

    /// <summary>
    /// This Instantiate overload takes position and rotation in world space, so the coordinates in
    /// the routines are world coordinates wherever this object sits. The clone still becomes a
    /// child of this transform and follows it afterwards.
    /// </summary>
    private void CreateProjectile(Vector3 position, Vector2 direction, float speed, Vector3 rotation, float ttl)
    {
        var projectile = Instantiate(ProjectilePrefab, position, Quaternion.Euler(rotation), transform).GetComponent<Projectile>();
        // The unscaled diagonal, the shared speed and the lifetime go straight to the projectile,
        // which handles its own motion and expiry from here.
        projectile.Go(direction, speed, ttl);
    }
}
