/*
 * Root movement state used while the player is frozen. It zeroes the shown force on entry, adds no
 * force, and each frame pulls the physical object toward the world origin. Once the player is
 * unfrozen, it hands over to Idle or Walking depending on input.
 */
using UnityEngine;

public class PlayerMovementFreezedSMS : PlayerMovementSMS
{
    // Constructor
    public PlayerMovementFreezedSMS(PlayerMovementSM context_, PlayerMovementSMF factory_) : base(context_, factory_)
    {
        name = "Freezed";
        isRootState = true;
    }

    #region CONTEXT DEFINITION METHODS

    public override void EnterState()
    {
        // Only records a zero force for display; no force is applied in this state.
        SetMovementValues();

        InitializeSubState();
    }

    public override void UpdateState()
    {
        // Check Switch States
        CheckSwitchStates();

        // Lerp Object Transform Back to the Center
        context.Player.PhysicalObject.transform.position = Vector2.Lerp(context.Player.PhysicalObject.transform.position, Vector2.zero, 0.1f);
    }

    public override void FixedUpdateState()
    {
    }

    public override void ExitState()
    {
    }
         

    public override void CheckSwitchStates()
    {
        // PLAYER FREEZED

        if (context.Player.IsFreezed()) return;

        // PLAYER IDLE

        // Transition --- Player Idle ---> Idle
        if (context.Player.IsIdle()) SwitchState(factory.Idle());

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

        context.PlayerMovement.currentForceSpeed = force;

        return force;
    }

    #endregion
}
