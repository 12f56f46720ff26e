/*
 * Abstract base for the movement states, supporting root states with an optional chain of
 * sub-states. Subclasses fill in enter, update, fixed update, exit, switch checks and collision
 * handling. The public UpdateStates and FixedUpdateStates run a state and then recurse into its
 * sub-state. SwitchState either swaps the root through the context or asks the super state to
 * replace its sub-state, and GetStates rebuilds the label.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PlayerMovementSMS
{
    // State
    protected string name = "";
    /// <summary>
    /// SwitchState reads this to decide whether a switch replaces the context's current state or
    /// this state's slot under its super state.
    /// </summary>
    protected bool isRootState = false;

    // Contexts
    protected PlayerMovementSM context = null;
    protected PlayerMovementSMF factory = null;
    protected PlayerMovementSMS currentSuperState = null;
    protected PlayerMovementSMS currentSubState = null;

    // Constructor
    public PlayerMovementSMS(PlayerMovementSM context_, PlayerMovementSMF factory_)
    {
        context = context_;
        factory = factory_;
    }

    // Methods
    public abstract void EnterState();

    public abstract void UpdateState();

    public abstract void FixedUpdateState();

    public abstract void ExitState();

    public abstract void CheckSwitchStates();

    public abstract void InitializeSubState();

    public abstract void OnCollisionEnterState(Collision2D collision);

    //////////////////<

    public void UpdateStates()
    {
        UpdateState();

        if (currentSubState != null) currentSubState.UpdateStates();
    }

    public void FixedUpdateStates()
    {
        FixedUpdateState();

        if (currentSubState != null) currentSubState.FixedUpdateStates();
    }

    //////////////////<

    protected void SwitchState(PlayerMovementSMS newState)
    {
        // Compared with the context's root state; switching to the state already running only logs
        // a warning.
        if (context.CurrentState == newState)
        {
            Console.Warn("Switching to the same state: " + context.CurrentState.name);

            return;
        }

        // The old state exits before the new one enters.
        ExitState();

        if (isRootState)
        {
            context.CurrentState = newState;

            context.CurrentState.EnterState();
        }
        else
        {
            // A non-root state without a super state exits, but nothing replaces it.
            if (currentSuperState != null) currentSuperState.SetSubState(newState);
        }

        GetStates();
    }

    protected void SetSuperState(PlayerMovementSMS newSuperState)
    {
        if (currentSuperState == newSuperState)
        {
            Console.Warn("Setting the same super state: " + currentSuperState.name);

            return;
        }

        currentSuperState = newSuperState;
    }

    protected void SetSubState(PlayerMovementSMS newSubState)
    {
        if (currentSubState == newSubState)
        {
            Console.Warn("Setting the same sub state: " + currentSubState.name);

            return;
        }

        currentSubState = newSubState;

        // The new sub-state is linked to this state before it enters, so its own SwitchState can
        // reach this state.
        currentSubState.SetSuperState(this);

        currentSubState.EnterState();

        GetStates();
    }

    //////////////////<

    public void GetStates()
    {
        List<string> names = new List<string>();

        var currentState = context.CurrentState;

        // Walks from the root down the sub-state links. A lone root Idle gives "Idle", and a
        // sub-state named X under Walking would give "Walking - X".
        while (currentState != null)
        {
            names.Add(currentState.name);

            currentState = currentState.currentSubState;
        }

        context.State = string.Join(" - ", names);
    }
}
