/*
 * Moving hazard that bursts the player on contact. Go gives it a velocity and schedules its
 * destruction. Stop halts it, hides it and plays its burst particles. A trigger hit with a
 * Player-tagged collider bursts the player unless a bubble shield is active.
 */
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    #region VARIABLES

    // Fail Sound
    [Header("Fail Sound")]
    [SerializeField] private string failSoundName = null;

    // Components
    [Header("Components")]
    [SerializeField] private SpriteRenderer SpriteRenderer;
    [SerializeField] private Rigidbody2D Rigidbody;
    [SerializeField] private Collider2D Collider;

    // Particles
    [Space]
    [SerializeField] private ParticleSystem BurstParticles;

    #endregion

    #region METHODS

    public void Go(Vector2 direction, float speed, float ttl)
    {
        // Movement

        if (direction != Vector2.zero && speed != 0)
        {
            Rigidbody.linearVelocity = direction * speed;
        }

        // Die

        StartCoroutine(Die(ttl));
    }

    private IEnumerator Die(float ttl)
    {
        // Uses scaled game time, so a zero time scale delays the destroy.
        yield return new WaitForSeconds(ttl);

        Destroy(gameObject);
    }

    public void Stop()
    {
        Rigidbody.linearVelocity = Vector2.zero;

        if (SpriteRenderer != null) SpriteRenderer.enabled = false;

        // With the collider off, no later trigger can burst the player; the pending Die coroutine
        // still destroys the object.
        Collider.enabled = false;

        BurstParticles.Play();
    }
    #endregion

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            // A shield absorbs the hit, and BurstToGame also ignores hits on a frozen player.
            if (Player.Instance.ActiveBubbleShield != null) return;

            Player.Instance.BurstToGame(failSoundName);
        }
    }
}
