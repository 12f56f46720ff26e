using System.Collections.Generic;

/// <summary>
/// Creates each movement state once and hands out the same instance on every request. Because of
/// this, SwitchState can compare states by reference.
/// </summary>
public class PlayerMovementSMF
{
    // Attributes
    private readonly PlayerMovementSM context = null;
    private readonly Dictionary<string, PlayerMovementSMS> States = new Dictionary<string, PlayerMovementSMS>();

    // Constructor
    public PlayerMovementSMF(PlayerMovementSM currentContext)
    {
        context = currentContext;

        // Keys must match the lookups below; a missing key would throw on access.
        States.Add("Freezed", new PlayerMovementFreezedSMS(context, this));
        States.Add("Idle", new PlayerMovementIdleSMS(context, this));
        States.Add("Walking", new PlayerMovementWalkingSMS(context, this));
    }

    // Methods
    public PlayerMovementSMS Freezed()
    {
        return States["Freezed"];
    }

    public PlayerMovementSMS Idle()
    {
        return States["Idle"];
    }

    public PlayerMovementSMS Walking()
    {
        return States["Walking"];
    }
}
