/*
 * Holds the movement tuning values and reports speed and input direction for the movement states,
 * which read walkingForceSpeed and write currentForceSpeed.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    #region VARIBLES

    // Walking
    [Header("Walking")]
    public float walkingForceSpeed = 25f;

    // Horizontal
    [Header("Horizontal")]
    [ReadOnly] public float currentSpeed = 0f;
    [Space]
    [ReadOnly] public Vector2 currentForceSpeed = Vector2.zero;
    [Space]
    public float maxSpeed = 0f;

    #endregion

    #region UNITY METHODS

    private void Start()
    {
        // The body's linear damping is set from maxSpeed once, at start.
        Player.Instance.PlayerRigidbody.linearDamping = maxSpeed;
    }

    private void Update()
    {
        currentSpeed = GetCurrentSpeed();
    }

    #endregion

    #region METHODS

    public float GetCurrentSpeed()
    {
        // The magnitude is clamped to maxSpeed: velocity (3, 4) gives 5, which is reported as 4
        // when maxSpeed is 4.
        float speed = Player.Instance.PlayerRigidbody.linearVelocity.magnitude;

        if (speed > maxSpeed)
        {
            speed = maxSpeed;
        }

        return speed;
    }

    public Vector2 GetDirection()
    {
        // Not normalized: with both axes at 1 the vector has length about 1.41, so the walking
        // force is that much larger diagonally.
        return new Vector2(Player.Instance.PlayerControls.xMovement, Player.Instance.PlayerControls.yMovement);
    }

    #endregion
}
