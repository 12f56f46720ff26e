/*
 * A shield that trails the player, stops normal projectiles and shatters on strong ones. Go starts
 * two timers: a 0.1 s delay before collisions count, and a lifetime after which the shield fades.
 * Die and Break cut that lifetime short. Before it is destroyed, the shield clears
 * Player.ActiveBubbleShield, but only if that field still points to itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleShield : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private Animator BubbleShieldAnimator;
    [SerializeField] private ParticleSystem BreakParticles;

    private Coroutine coroutine;
    private bool isCloseToPlayer;

    private void Update()
    {
        // Moves the fraction bubbleShieldSpeed of the remaining gap each frame; for example, 0.1
        // closes 10% per frame, so the actual speed depends on frame rate.
        transform.position = Vector3.Lerp(transform.position, Player.Instance.PhysicalObject.transform.position, Can.Instance.bubbleShieldSpeed);
    }

    public void Go()
    {
        StartCoroutine(Delay());
        coroutine = StartCoroutine(Die_());
    }

    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.1f);
        isCloseToPlayer = true;
    }

    /// <summary>
    /// Stops the expiry timer from Go, so the disappearing runs once.
    /// </summary>
    public void Die()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        StartCoroutine(Die__());
    }

    private IEnumerator Die_()
    {
        yield return new WaitForSeconds(Can.Instance.bubbleShieldTTL);
        StartCoroutine(Die__());
    }

    private IEnumerator Die__()
    {
        BubbleShieldAnimator.Play("O_Disappear");
        // The collider stays active during this 0.5 s fade and is disabled only after it.
        yield return new WaitForSeconds(0.5f);

        GetComponent<CircleCollider2D>().enabled = false;

        // A newer bubble may be active by now; only this bubble's own reference is cleared.
        if (Player.Instance.ActiveBubbleShield == gameObject) Player.Instance.ActiveBubbleShield = null;
        Destroy(gameObject);
    }

    private void Break()
    {
        if (Player.Instance.ActiveBubbleShield == gameObject) Player.Instance.ActiveBubbleShield = null;
        // Disabling the collider here stops further trigger calls while the shield fades out.
        GetComponent<CircleCollider2D>().enabled = false;
        BreakParticles.Play();

        AudioManager.Instance.Play("Glass");
        Die();
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        // Handling Stay as well as Enter catches projectiles that already overlap the shield when
        // the 0.1 s delay ends.
        Collision(collider);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Collision(collider);
    }

    private void Collision(Collider2D collider)
    {
        if (!isCloseToPlayer) return;

        if (collider.gameObject.tag.Equals("Projectile"))
        {
            collider.GetComponent<Projectile>().Stop();
            return;
        }
        if (collider.gameObject.tag.Equals("StrongProjectile"))
        {
            Break();
        }
    }
}
