/*
 * Gives the play-area edge a push-back: when something collides with it, the player is bounced
 * back inward and a pulse sound plays. In Awake it registers itself as the single Border and
 * collects its direct children, each of whose first child carries an Animator. The public methods
 * play appear, disappear or start animations on all of those children, and start or stop the
 * particle effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Border : MonoBehaviour
{
    #region VARIABLES

    // Border Objects
    [Header("Border Objects")]
    [ReadOnly][SerializeField] private List<Transform> BorderObjects;

    // Border Force
    [Header("Border Force")]
    [SerializeField] private float borderForce = 0f;

    // Particles
    [Header("Particles")]
    [SerializeField] private ParticleSystem Particles;

    public static Border Instance { get; private set; } = null;

    #endregion

    #region UNITY METHODS

    private void Awake()
    {
        // A second Border destroys only this component, not its GameObject, and leaves the first
        // instance in place.
        if (Instance != null && Instance != this)
        {
            Destroy(this);

            return;
        }

        Instance = this;

        BorderObjects.Clear();

        foreach (Transform child in transform)
        {
            BorderObjects.Add(child);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Vector2 force = Vector2.zero;

        // The otherCollider offset of each contact decides the edge. An x offset below 1 pushes
        // right and one above 1 pushes left; y offsets push up or down the same way. Later
        // contacts overwrite earlier components of force. Example: with borderForce 10 and
        // offset.x -5, the player's x velocity is zeroed and force becomes (10, 0).
        foreach (ContactPoint2D p in collision.contacts)
        {
            Collider2D collider = p.otherCollider;

            // An offset of exactly 0 or 1 on x matches neither x branch and falls through to the y
            // checks.
            if (collider.offset.x != 0 && collider.offset.x < 1)
            {
                Player.Instance.PlayerRigidbody.linearVelocityX = 0;

                force.x = borderForce;
            }

            else if (collider.offset.x != 0 && collider.offset.x > 1)
            {
                Player.Instance.PlayerRigidbody.linearVelocityX = 0;

                force.x = -1 * borderForce;
            }

            else if (collider.offset.y != 0 && collider.offset.y < 1)
            {
                Player.Instance.PlayerRigidbody.linearVelocityY = 0;

                force.y = borderForce;
            }

            else if (collider.offset.y != 0 && collider.offset.y > 1)
            {
                Player.Instance.PlayerRigidbody.linearVelocityY = 0;

                force.y = -1 * borderForce;
            }
        }

        // The sound and AddForce run for every collision, even when no branch matched and force
        // stays zero. The force always goes to Player.Instance, not to the colliding body.
        AudioManager.Instance.Play("BorderPulse");

        Player.Instance.PlayerRigidbody.AddForce(force);
    }

    #endregion

    public void SetBorderObjectsFalse()
    {
        string name = "O_Disappear";

        foreach (Transform child in BorderObjects)
        {
            // Plays on layer 1 of the Animator on each border object's first child, so that child
            // must exist and carry an Animator.
            child.GetChild(0).GetComponent<Animator>().Play(name, 1);
        }

        Particles.Stop();
    }

    public void SetBorderObjectsTrue()
    {
        string name = "O_Appear";

        foreach (Transform child in BorderObjects)
        {
            child.GetChild(0).GetComponent<Animator>().Play(name, 1);
        }

        Particles.Play();
    }

    #region SPECIAL

    public void PlayBorderAnimation()
    {
        string name = "B_Start";

        foreach (Transform child in BorderObjects)
        {
            // Normalized time 0 restarts B_Start on layer 0 from its beginning, even if it is
            // already playing.
            child.GetChild(0).GetComponent<Animator>().Play(name, 0, 0);
        }
    }

    #endregion
}
