/*
 * Spawns bubble shields on player input, with a cooldown between them. Update spawns one when the
 * mechanic is enabled, the player's can input is set and the cooldown is over. A spawn hides the
 * can on animator layer 1 until GetReady ends the cooldown and shows the can again. Enable and
 * Disable switch the whole mechanic on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Can : MonoBehaviour
{
    [Header("Objects")]
    [SerializeField] private GameObject CanObject;
    [ReadOnly] public Animator CanAnimator;
    [SerializeField] private GameObject BubbleShieldPrefab;

    [Header("Bubble Shield Parameters")]
    public float bubbleShieldSpeed;
    [SerializeField] private float bubbleShieldCooldown;
    public float bubbleShieldTTL;

    private bool isEnabled;
    private bool isReady = true;

    public static Can Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;

        CanAnimator = CanObject.GetComponent<Animator>();
    }

    public void Enable()
    {
        isReady = true;
        CanAnimator.Play("O_Appear", 1);
        isEnabled = true;
    }

    public void Disable()
    {
        // During cooldown the can is already hidden by CreateBubbleShield, so the disappear
        // animation is skipped.
        if (isReady)
        {
            CanAnimator.Play("O_Disappear", 1);
        }
        isEnabled = false;
    }

    private void Update()
    {
        if (isEnabled && Player.Instance.PlayerControls.can && isReady)
        {
            isReady = false;
            StartCoroutine(GetReady());

            CreateBubbleShield();
        }
    }

    public void CreateBubbleShield()
    {
        AudioManager.Instance.Play("Can");
        CanAnimator.Play("O_Disappear", 1);

        // The shield appears 1.75 units above the can and is parented to this object. Registering
        // it overwrites any earlier active shield on the player.
        GameObject bubbleShield = Instantiate(BubbleShieldPrefab, CanObject.transform.position + new Vector3(0, 1.75f, 0), Quaternion.Euler(Vector3.zero), transform);
        Player.Instance.ActiveBubbleShield = bubbleShield;
        bubbleShield.GetComponent<BubbleShield>().Go();
    }

    private IEnumerator GetReady()
    {
        yield return new WaitForSeconds(bubbleShieldCooldown);
        isReady = true;
        if (isEnabled)
        {
            CanAnimator.Play("O_Appear", 1);
        }
    }
}
