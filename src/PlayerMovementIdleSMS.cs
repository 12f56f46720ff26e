/*
 * Root movement state for a player with no input: it records a zero force and applies none. Each
 * frame it moves to Freezed if the player is frozen, or to Walking once either input axis is
 * nonzero.
 */
using UnityEngine;

public class PlayerMovementIdleSMS : PlayerMovementSMS
{
    // Constructor
    public PlayerMovementIdleSMS(PlayerMovementSM context_, PlayerMovementSMF factory_) : base(context_, factory_)
    {
        name = "Idle";
        isRootState = true;
    }

    #region CONTEXT DEFINITION METHODS

    public override void EnterState()
    {
        SetMovementValues();

        InitializeSubState();
    }

    public override void UpdateState()
    {
        // Check Switch States
        CheckSwitchStates();
    }

    public override void FixedUpdateState()
    {
    }

    public override void ExitState()
    {
    }

    /// <summary>
    /// Frozen is checked first and wins over input, so a frozen player never enters Walking from
    /// here.
    /// </summary>
    public override void CheckSwitchStates()
    {
        // PLAYER FREEZED

        if (context.Player.IsFreezed())
        {
            // Transition --- Player Freezed ---> Freezed
            SwitchState(factory.Freezed());

            // Stops the Walking check once the state has already changed.
            return;
        }

        // PLAYER WALKING

        // Transition --- Player Walking ---> Walking
        if (context.Player.IsWalking()) SwitchState(factory.Walking());
    }

    #endregion

    #region SUB STATES METHODS

    public override void InitializeSubState()
    {
    }

    public override void OnCollisionEnterState(Collision2D collision)
    {
    }

    #endregion

    #region TEST METHODS

    private Vector2 SetMovementValues()
    {
        Vector2 force = Vector2.zero;

        // Only the shown value is reset; the body keeps any velocity it had and slows by its
        // damping.
        context.PlayerMovement.currentForceSpeed = force;

        return force;
    }

    #endregion
}
