/*
 * Polls the PlayerInput actions named Can, Escape, Enter, xMovement and yMovement once per frame.
 * It exposes them as public fields that the Player and movement code read. Escape and Enter are
 * held states, while Can is turned into a one-frame press event.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(PlayerInput))]
public class PlayerControls : MonoBehaviour
{
    #region VARIBLES

    // Player Input
    [Header("Player Input")][ReadOnly][SerializeField] private PlayerInput PlayerInput;

    // Buttons
    [Header("Buttons")]
    [ReadOnly] public bool can = false;
    [ReadOnly] public bool previousCan = false;
    [ReadOnly] public bool currentCan = false;
    [ReadOnly] public bool escape = false;
    [ReadOnly] public bool enter = false;

    // Movement
    [Header("Movement")]
    [ReadOnly] public float xMovement = 0f;
    [ReadOnly] public float yMovement = 0f;

    #endregion

    #region UNITY METHODS

    private void Awake()
    {
        PlayerInput = GetComponent<PlayerInput>();
    }

    private void Update()
    {
        Can();
        Escape();
        Enter();

        MovementHorizontal();
        MovementVertical();
    }

    #endregion

    // Buttons
    private void Can()
    {
        // can is decided from the previous two readings before the new value is read. So it is
        // true for exactly one frame, one frame after a press is first seen: a press read in frame
        // 1 makes can true in frame 2 and false from frame 3 while held.
        var action = PlayerInput.actions.FindAction("Can");

        if (!previousCan && currentCan)
        {
            can = true;
        }
        else
        {
            can = false;
        }

        previousCan = currentCan;

        currentCan = (action.ReadValue<float>() == 1);
    }

    private void Escape()
    {
        var action = PlayerInput.actions.FindAction("Escape");

        // Only a reading of exactly 1 counts as pressed; partial values read as false.
        escape = (action.ReadValue<float>() == 1);
    }

    private void Enter()
    {
        var action = PlayerInput.actions.FindAction("Enter");

        enter = (action.ReadValue<float>() == 1);
    }

    // Movement
    private void MovementHorizontal()
    {
        var action = PlayerInput.actions.FindAction("xMovement");

        // Raw axis value; GetDirection and IsIdle use it unscaled.
        xMovement = action.ReadValue<float>();
    }

    private void MovementVertical()
    {
        var action = PlayerInput.actions.FindAction("yMovement");

        yMovement = action.ReadValue<float>();
    }
}
