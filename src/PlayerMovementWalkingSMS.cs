/*
 * Root movement state for a player with input: every physics step it pushes the Rigidbody2D by the
 * input direction times walkingForceSpeed. Each frame it moves to Freezed when the player is
 * frozen, or to Idle when both axes read zero.
 */
using UnityEngine;

public class PlayerMovementWalkingSMS : PlayerMovementSMS
{
    // Constructor
    public PlayerMovementWalkingSMS(PlayerMovementSM context_, PlayerMovementSMF factory_) : base(context_, factory_)
    {
        name = "Walking";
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
        // Force is recomputed each step from current input: direction (1, 0) with
        // walkingForceSpeed 25 adds (25, 0) every FixedUpdate.
        Vector2 force = SetMovementValues();

        context.PlayerRigidbody.AddForce(force);
    }

    public override void ExitState()
    {
    }

    public override void CheckSwitchStates()
    {
        // PLAYER FREEZED

        if (context.Player.IsFreezed())
        {
            // Transition --- Player Freezed ---> Freezed
            SwitchState(factory.Freezed());

            return;
        }

        // PLAYER IDLE

        // Transition --- Player Idle ---> Idle
        if (context.Player.IsIdle()) SwitchState(factory.Idle());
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
        // Also stored in currentForceSpeed so the last applied force is visible.
        Vector2 force = context.PlayerMovement.GetDirection() * context.PlayerMovement.walkingForceSpeed;

        context.PlayerMovement.currentForceSpeed = force;

        return force;
    }

    #endregion
}
