/*
 * MonoBehaviour host of the player's movement state machine. In Start it takes its references from
 * Player.Instance, builds the factory that owns one instance of each state, and enters Idle. After
 * that, every Update, FixedUpdate and collision is forwarded to the current root state, which
 * replaces itself through CurrentState when it switches.
 */
using UnityEngine;

public class PlayerMovementSM : MonoBehaviour
{
    #region VARIBLES

    // Info
    [Header("Info")][SerializeField][ReadOnly] private string state = "";
    /// <summary>
    /// Readable label of the active state chain, written by GetStates and shown read-only in the
    /// Inspector.
    /// </summary>
    public string State { get => state; set => state = value; }

    // States
    private PlayerMovementSMS currentState = null;
    public PlayerMovementSMS CurrentState { get => currentState; set => currentState = value; }
    private PlayerMovementSMF factory = null;

    // Scripts
    private Player player = null;
    private PlayerControls playerControls = null;
    private PlayerMovement playerMovement = null;
    private Rigidbody2D playerRigidbody = null;
    public Player Player { get => player; }
    public PlayerControls PlayerControls { get => playerControls; }
    public PlayerMovement PlayerMovement { get => playerMovement; }
    public Rigidbody2D PlayerRigidbody { get => playerRigidbody; }

    #endregion

    #region UNITY METHODS

    private void GetPlayer()
    {
        // Run in Start, so Player.Awake has already set Instance and cached these components.
        player = global::Player.Instance;
        playerControls = player.PlayerControls;
        playerMovement = player.PlayerMovement;
        playerRigidbody = player.PlayerRigidbody;
    }

    private void Start()
    {
        GetPlayer();

        factory = new PlayerMovementSMF(this);

        // Starts in Idle even though the player begins frozen; the first Update then switches to
        // Freezed.
        currentState = factory.Idle();
        currentState.EnterState();
        currentState.GetStates();
    }

    private void Update()
    {
        // The root state updates itself, then its sub-state chain.
        currentState.UpdateStates();
    }

    private void FixedUpdate()
    {
        currentState.FixedUpdateStates();
    }

    /// <summary>
    /// Hands the player's 2D collisions to the current state.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        currentState.OnCollisionEnterState(collision);
    }

    #endregion
}
