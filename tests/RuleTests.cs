/*
 * Pins single behaviours that the longer job tests depend on, each by holding one input or state,
 * stepping frames and reading a flag, collider or count.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void CanIsTrueForOneFramePerPress()
    {
        // Space is held for ten frames, yet can must be true in exactly one of them.
        int frames = 0;
        Engine.Press("space");
        for (int i = 0; i < 10; i++)
        {
            Engine.Frame();
            frames += Player.Instance.PlayerControls.can ? 1 : 0;
        }
        Engine.Release("space");
        Run(0.1f);

        Assert.Equal(1, frames);
    }

    [Fact]
    public void AShieldIgnoresProjectilesForItsFirstTenthOfASecondThenStopsThoseStillInIt()
    {
        StartLevel();
        Assert.True(Until(() => GameObject.Find("Projectile(Clone)") != null, 3));
        var projectile = GameObject.Find("Projectile(Clone)");
        // With the projectile stopped and placed on the body, it must keep its collider for 0.09 s
        // and lose it within 0.1 s more, without moving.
        projectile.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Tap("space");
        Engine.Frame();
        Assert.NotNull(Player.Instance.ActiveBubbleShield);
        projectile.transform.position = Player.Instance.PhysicalObject.transform.position;
        Run(0.09f);
        Assert.True(projectile.GetComponent<Collider2D>().enabled);

        Run(0.1f);
        Assert.False(projectile.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void Level1PlayIsIgnoredWhileAStartIsPending()
    {
        StartLevel();
        // Play then Stop on a level whose start is still pending must leave the first piano clip
        // unplayed for three seconds.
        Level1.Instance.Play();
        Level1.Instance.Stop();
        Run(3);

        Assert.Equal(0, Count("play Piano1-1"));
    }

    [Fact]
    public void AHitOnAFrozenBubbleInTheMenuStartsNothing()
    {
        StartLevel();
        Tap("escape");
        Run(1);
        // After escape and a one-second wait, a forced burst must freeze the bubble but play no
        // Fail and start no level.
        Player.Instance.BurstToGame("Fail");
        Run(4);

        Assert.Null(Menu.Instance.ActiveLevel);
        Assert.True(Player.Instance.isFreezed);
        Assert.Equal(0, Count("play Fail"));
    }
}
