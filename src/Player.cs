/*
 * Central player singleton: it caches the sibling input, movement and visual components plus the
 * Rigidbody2D on PhysicalObject. It reports idle, walking and frozen status to the movement state
 * machine, and drives bursting and resetting. The isFreezed flag gates both ends: Burst and Reset
 * do nothing while it is set, and each sets it, so a run ends only once. After a burst, a one-shot
 * callback on the next beat waits a little over two beats and then asks the menu to restart the
 * game.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PlayerVisual))]
[RequireComponent(typeof(PlayerControls))]
[RequireComponent(typeof(PlayerMovement))]
[RequireComponent(typeof(PlayerMovementSM))]
public class Player : MonoBehaviour
{
    #region VARIBLES

    // Singleton
    public static Player Instance { get; private set; } = null;

    // Objects
    [Header("Objects")]
    public GameObject PhysicalObject;
    public GameObject VisualObject;
    [ReadOnly] public GameObject ActiveBubbleShield;

    // Components
    [Header("Components")]
    public Animator PlayerAnimator;
    public ParticleSystem Particles;
    public ParticleSystem BurstParticles;

    // Scripts
    [Header("Scripts")]
    [ReadOnly] public PlayerVisual PlayerVisual;
    [ReadOnly] public PlayerControls PlayerControls;
    [ReadOnly] public PlayerMovement PlayerMovement;

    // Physics
    [Header("Physics")]
    [ReadOnly] public Rigidbody2D PlayerRigidbody;

    // Parameters
    [Header("Parameters")]
    public bool isFreezed = true;

    #endregion

    #region UNITY METHODS

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Only the duplicate component is removed; its GameObject and the other required
            // components stay.
            Destroy(this);

            return;
        }

        Instance = this;

        PlayerVisual = GetComponent<PlayerVisual>();
        PlayerControls = GetComponent<PlayerControls>();
        PlayerMovement = GetComponent<PlayerMovement>();

        // PhysicalObject must carry a Rigidbody2D, since all movement and border code reaches the
        // body through PlayerRigidbody.
        PlayerRigidbody = PhysicalObject.GetComponent<Rigidbody2D>();
    }

    #endregion

    #region METHODS

    // Status

    public bool IsFreezed()
    {
        return isFreezed;
    }

    public bool IsIdle()
    {
        // Exact zero on both axes counts as idle. IsWalking is its negation, so exactly one of the
        // two holds for a given input.
        return PlayerControls.xMovement == 0 && PlayerControls.yMovement == 0;
    }

    public bool IsWalking()
    {
        return !(PlayerControls.xMovement == 0 && PlayerControls.yMovement == 0);
    }

    // Animations

    public void Appear()
    {
        PlayerAnimator.Play("O_Appear");

        Particles.Play();
    }

    public void Disappear()
    {
        PlayerAnimator.Play("O_Disappear");

        Particles.Stop();
    }

    // Bubble Shield

    private void ClearBubbleShield()
    {
        // Without an active shield there is nothing to remove.
        if (ActiveBubbleShield == null) return;

        ActiveBubbleShield.GetComponent<BubbleShield>().Die();
    }

    // Burst

    public void BurstToGame(string failSoundName)
    {
        // A hit on a frozen bubble, in the menu or already burst, must not start the level again.
        if (isFreezed) return;

        Burst(failSoundName);

        // AfterBurst is registered only when Burst actually ran, because the frozen check above
        // returns first.
        Beat.Instance.AddOnBeat(AfterBurst);
    }

    public void Burst(string failSoundName = null)
    {
        if (isFreezed) return;

        AudioManager.Instance.Play("BubblePop");

        if (failSoundName != null) AudioManager.Instance.Play(failSoundName);

        // Set before the effects, so a second hit in the same frame returns at the check above.
        isFreezed = true;

        BurstParticles.Play();

        Disappear();

        ClearBubbleShield();

        Menu.Instance.ActiveLevel.Stop();
    }

    private void AfterBurst()
    {
        // Remove --------------------------------------

        Beat.Instance.RemoveOnBeat(AfterBurst);

        // Run -----------------------------------------

        StartCoroutine(AfterBurst_());
    }

    private IEnumerator AfterBurst_()
    {
        // Run -----------------------------------------

        yield return new WaitForSeconds(Beat.Instance.TwoBeats() + Beat.Instance.QuarterBeat());

        Menu.Instance.ResetToGame();
    }

    // Reset

    public void Reset()
    {
        // Remove -------------------------------------

        Beat.Instance.RemoveOnBeat(Reset);

        // Stop ---------------------------------------

        if (isFreezed) return;

        // The stage index returns to 0 so the next run of Level1 starts from its first stage.
        Level1.Instance.currentStage = 0;

        isFreezed = true;

        ClearBubbleShield();

        Menu.Instance.ActiveLevel.Stop();
        // Cleared after Stop, so ActiveLevel is null once the menu is shown.
        Menu.Instance.ActiveLevel = null;

        Menu.Instance.ResetToMenu();
    }

    #endregion
}
