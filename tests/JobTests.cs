/*
 * Each class plays one part of the game through the Play helpers and checks it by printed lines,
 * animator states and object fields. A test taps keys, clicks buttons or sets fields, runs frames
 * for a time or until a condition holds, then compares what was printed. Many counts are taken
 * before a run and compared after it, because earlier frames may already have printed the same
 * line. Play's constructor starts the program and, except in BootTest, waits up to two seconds for
 * the player, so each test begins with the player present.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game (see PROJECT.md).
/// </summary>
public class BootTest : Play
{
    /// <summary>
    /// Passing false skips the constructor's wait for the player, so this test can watch the scene
    /// loads from the very first frame.
    /// </summary>
    public BootTest() : base(false)
    {
    }

    [Fact]
    public void LoadsTheGameThroughLoadingOnce()
    {
        // Waits at most one second for the Scenes instance and a single Loading line, then asks
        // for Boot again. The exact list below must still hold one line each for Boot, Loading and
        // Game, so this later request adds no scene line within two seconds.
        Assert.True(Until(() => Scenes.Instance != null && Count("scene Loading") == 1, 1));
        Scenes.Instance.LoadScene("Boot");
        Run(2);

        Assert.Equal(new[] { "scene Boot", "scene Loading", "scene Game" }, Lines("scene "));
        Assert.NotNull(GameObject.Find("Scenes"));
        Assert.Null(GameObject.Find("StartManager"));
        Assert.Same(GameObject.Find("Main Camera").GetComponent<Camera>(), CameraManager.Instance.Camera);
    }
}

public class BeatTest : Play
{
    /// <summary>
    /// Raised by Count each time the beat calls it.
    /// </summary>
    private int beats;

    private void Count()
    {
        beats++;
    }

    [Fact]
    public void KicksAndFiresEveryHalfSecond()
    {
        // Two seconds at one beat per half second gives four kicks and four calls: 2 / 0.5 = 4.
        Beat.Instance.AddOnBeat(Count);
        int kicks = Count("play Kick1");
        Run(2);
        Assert.Equal(kicks + 4, Count("play Kick1"));
        Assert.Equal(4, beats);

        // Once the subscribers from Menu are cleared, one more second adds two beats (4 + 2 = 6).
        // The title's B_Start count must stay the same, while the left border's must still rise by
        // two.
        Beat.Instance.ClearSubscribersFrom("Menu");
        int title = Count("anim Title B_Start"), border = Count("anim LeftSprite B_Start");
        Run(1);
        Assert.Equal(6, beats);
        Assert.Equal(title, Count("anim Title B_Start"));
        Assert.Equal(border + 2, Count("anim LeftSprite B_Start"));
    }
}

public class MenuOnStartTest : Play
{
    [Fact]
    public void ShowsTheMenuAnimatesTheTitleAndShowsThePlayer()
    {
        // Counts the title's B_Start lines on layer 1. One second at two beats a second should add
        // two more.
        int title = Count("anim Title B_Start 1");
        Run(1);

        Assert.Equal("Appear", State("Title", 0));
        Assert.Equal(title + 2, Count("anim Title B_Start 1"));
        Assert.Equal("O_Appear", State("Visual", 0));
    }
}

public class StartTest : Play
{
    [Fact]
    public void EnterStartsLevel1OnTheNextBeat()
    {
        // Tap already ran two frames, yet the level is still unset because the start waits for the
        // next beat. The 0.6 s wait covers one 0.5 s beat with room to spare.
        Tap("enter");
        Assert.Null(Menu.Instance.ActiveLevel);
        Assert.True(Until(() => Menu.Instance.ActiveLevel != null, 0.6f));

        Assert.Same(Level1.Instance, Menu.Instance.ActiveLevel);
        Assert.False(Player.Instance.isFreezed);
        Assert.Equal("Disappear", State("Title", 0));
        Assert.Equal("Appear", State("Esc", 0));
        Assert.Equal("O_Appear", State("RightSprite", 1));
        Assert.Equal("O_Appear", State("CanSprite", 1));

        // Spawn lines print positions with two decimals, and Lines strips the time prefix, so the
        // exact text can be matched.
        Assert.True(Until(() => Count("play Piano1-1") == 1, 3));
        Assert.Contains("spawn Projectile(Clone) (-3.00, 7.50)", Lines("spawn"));
        Assert.Equal(new Vector2(0, -4), GameObject.Find("Projectile(Clone)").GetComponent<Rigidbody2D>().linearVelocity);

        // A second enter and a start click while the level runs must not replay the title's
        // disappearance.
        Tap("enter");
        Click("ButtonStart");
        Run(1);
        Assert.Equal(1, Count("anim Title Disappear"));
    }
}

public class CheckpointsTest : Play
{
    [Fact]
    public void TheButtonTogglesAndIsRefusedDuringALevel()
    {
        // Each click flips the flag, and the button's layer 1 state shows green for on and red for
        // off.
        Click("CheckpointsButton");
        Assert.True(Menu.Instance.checkpoints);
        Assert.Equal("C_Green", State("Checkpoints", 1));
        Click("CheckpointsButton");
        Assert.False(Menu.Instance.checkpoints);
        Assert.Equal("C_Red", State("Checkpoints", 1));

        // During a level the click changes neither the flag nor the state, so only the first
        // click's green line exists.
        StartLevel();
        Click("CheckpointsButton");
        Assert.False(Menu.Instance.checkpoints);
        Assert.Equal(1, Count("C_Green"));
    }

    /// <summary>
    /// With checkpoints on, the restart resumes at stage 1, whose clip is Bass1-1. Without them, it
    /// goes back to stage 0 and Piano1-1.
    /// </summary>
    [Theory]
    [InlineData(true, 1, "play Bass1-1")]
    [InlineData(false, 0, "play Piano1-1")]
    public void ARestartReplaysTheStageReachedOnlyWithCheckpoints(bool checkpoints, int stage, string clip)
    {
        if (checkpoints)
        {
            Click("CheckpointsButton");
        }
        // The stub physics skips disabled colliders, so projectiles cannot burst the bubble and
        // the level reaches stage 1 on its own.
        Player.Instance.PhysicalObject.GetComponent<CircleCollider2D>().enabled = false;
        StartLevel();
        Assert.True(Until(() => Level1.Instance.currentStage == 1, 12));

        // The burst is forced by hand. The clip count taken right after it is the base, so the
        // replay shows up as a later play line.
        Player.Instance.BurstToGame("Fail");
        int played = Count(clip);
        Assert.True(Until(() => Count(clip) > played, 8));
        Assert.Equal(stage, Level1.Instance.currentStage);
    }
}

public class ExitTest : Play
{
    [Fact]
    public void TheExitButtonQuits()
    {
        // Quitting is checked twice: by the engine flag and by a single printed quit line.
        Click("ButtonExit");

        Assert.True(Engine.HasQuit);
        Assert.Single(Lines("quit"));
    }
}

public class Level1Test : Play
{
    [Fact]
    public void EightStagesRunInOrderThenThePlayerReturnsToTheMenu()
    {
        // The clips the stages should play, in order. Guitar1-1 and Piano1-13 each appear twice,
        // so the search below moves forward from the previous match instead of looking anywhere.
        string[] clips = { "Piano1-1", "Bass1-1", "Piano1-5", "Guitar1-1", "Piano1-13", "Violin1-1", "Guitar1-1", "Piano1-13" };
        Player.Instance.PhysicalObject.GetComponent<CircleCollider2D>().enabled = false;
        StartLevel();

        // Records each change of stage, starting from 0, until the level is no longer active.
        // Allows up to 80 seconds.
        var stages = new System.Collections.Generic.List<int> { 0 };
        Assert.True(Until(() =>
        {
            if (Level1.Instance.currentStage != stages[^1])
            {
                stages.Add(Level1.Instance.currentStage);
            }
            return Menu.Instance.ActiveLevel == null;
        }, 80));

        var played = Lines("play ").ToList();
        int at = 0;
        foreach (string clip in clips)
        {
            // IndexOf returns -1 when the clip does not occur after the previous match, which
            // makes at 0 and fails the check. For example, a match at index 5 sets at to 6 for the
            // next search.
            at = played.IndexOf("play " + clip, at) + 1;
            Assert.True(at > 0, clip);
        }
        // The final 0 shows the stage being reset once the level ends.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 0 }, stages);
        Assert.Null(Menu.Instance.ActiveLevel);
        Assert.True(Until(() => State("Title", 0) == "Appear", 2));
        // Starting again checks that a new level can begin after the first one has ended.
        StartLevel();
    }
}

public class MovementTest : Play
{
    [Fact]
    public void KeysDriveTheStatesAndAFrozenBubbleDriftsBack()
    {
        StartLevel();
        var machine = Player.Instance.GetComponent<PlayerMovementSM>();
        Transform body = Player.Instance.PhysicalObject.transform;

        // Holding d for half a second should reach Walking with a force speed of (25, 0) and carry
        // the body past x = 0.5. The visual object must sit exactly on the body.
        Engine.Press("d");
        Run(0.5f);
        Assert.Equal("Walking", machine.State);
        Assert.Equal(new Vector2(25, 0), Player.Instance.PlayerMovement.currentForceSpeed);
        Assert.True(body.position.x > 0.5f);
        Assert.Equal(body.position, Player.Instance.VisualObject.transform.position);

        Engine.Release("d");
        Run(0.1f);
        Assert.Equal("Idle", machine.State);

        // After one frozen second the body must be back within 0.05 of the origin.
        Player.Instance.isFreezed = true;
        Run(1);
        Assert.Equal("Freezed", machine.State);
        Assert.True(body.position.magnitude < 0.05f);
    }
}

public class BorderTest : Play
{
    [Theory]
    [InlineData("d")]
    [InlineData("w")]
    public void AWallPulsesAndSendsTheBubbleBack(string key)
    {
        // Holding d moves toward the right wall and w toward the top wall. One frame after the
        // pulse, the velocity must point away from that wall.
        StartLevel();
        Engine.Press(key);
        Assert.True(Until(() => Count("play BorderPulse") == 1, 4));
        Engine.Frame();

        Vector2 velocity = Player.Instance.PlayerRigidbody.linearVelocity;
        Assert.True(key == "d" ? velocity.x < 0 : velocity.y < 0);
    }
}

public class ShieldTest : Play
{
    /// <summary>
    /// Read on each use, so it turns null once the shield is gone.
    /// </summary>
    private GameObject Shield => Player.Instance.ActiveBubbleShield;

    [Fact]
    public void SpaceRaisesAShieldThatStopsProjectilesAndExpires()
    {
        // Before a level starts, space plays no Can clip.
        Tap("space");
        Run(0.1f);
        Assert.Equal(0, Count("play Can"));

        StartLevel();
        Assert.True(Until(() => GameObject.Find("Projectile(Clone)") != null, 3));
        Tap("space");
        Run(0.5f);
        Assert.Single(Lines("play Can"));
        Assert.True((Shield.transform.position - Player.Instance.PhysicalObject.transform.position).magnitude < 0.01f);

        var projectile = GameObject.Find("Projectile(Clone)");
        // The shield was raised half a second earlier. One frame after the projectile is moved
        // onto it, the physics step reports the overlap: the projectile's collider must be off and
        // the player not frozen.
        projectile.transform.position = Shield.transform.position;
        Engine.Frame();
        Assert.False(projectile.GetComponent<Collider2D>().enabled);
        Assert.False(Player.Instance.isFreezed);

        // A second press while the shield lasts spawns no second shield. Within three seconds the
        // shield is gone, destroyed once.
        Tap("space");
        Run(3);
        Assert.Single(Lines("spawn BubbleShield"));
        Assert.Null(Shield);
        Assert.Single(Lines("destroy BubbleShield"));
    }

    [Fact]
    public void AStrongProjectileBreaksItAndItDisappearsOnce()
    {
        StartLevel();
        Assert.True(Until(() => GameObject.Find("Projectile(Clone)") != null, 3));
        Tap("space");
        Run(2.75f);

        // A copy tagged StrongProjectile is placed 1.3 to the right of a shield raised 2.75 s
        // earlier. One frame must play Glass and remove the shield.
        var strong = Object.Instantiate(GameObject.Find("Projectile(Clone)"), Shield.transform.position + new Vector3(1.3f, 0), Quaternion.Euler(Vector3.zero), null);
        strong.tag = "StrongProjectile";
        Engine.Frame();
        Assert.Single(Lines("play Glass"));
        Assert.Null(Shield);

        // The disappear animation is then expected only once.
        Run(1);
        Assert.Single(Lines("anim BubbleShield(Clone) O_Disappear"));
    }
}

public class HitTest : Play
{
    [Fact]
    public void AProjectileBurstsTheBubbleAndTheLevelStartsAgain()
    {
        // With the collider left on, a projectile bursts the bubble within eight seconds. Fail
        // plays once, the player freezes and the piano clip stops once. No projectile spawns for
        // the next two seconds, then the first piano clip plays again and the player is free.
        StartLevel();
        Assert.True(Until(() => Count("play BubblePop") == 1, 8));

        Assert.Single(Lines("play Fail"));
        Assert.True(Player.Instance.isFreezed);
        Assert.Single(Lines("stop Piano1-"));
        int spawns = Count("spawn Projectile");
        Run(2);
        Assert.Equal(spawns, Count("spawn Projectile"));

        Assert.True(Until(() => Count("play Piano1-1") == 2, 4));
        Assert.False(Player.Instance.isFreezed);
    }
}

public class EscapeTest : Play
{
    [Fact]
    public void EscapeBurstsTheBubbleAndReturnsToTheMenu()
    {
        StartLevel();
        // Escape pressed during a burst is ignored: the level stays active and no Esc disappear
        // line is printed.
        Player.Instance.BurstToGame("Fail");
        Tap("escape");
        Assert.Same(Level1.Instance, Menu.Instance.ActiveLevel);
        Assert.Equal(0, Count("Esc Disappear"));

        Assert.True(Until(() => !Player.Instance.isFreezed, 4));
        // After the restart at stage 0, escape pops the bubble a second time, clears the level and
        // keeps stage 0. The title must reappear within 1.5 s.
        Assert.True(Until(() => Level1.Instance.currentStage == 0 && Count("play Piano1-1") == 1, 3));
        Tap("escape");
        Assert.Equal(2, Count("play BubblePop"));
        Assert.Null(Menu.Instance.ActiveLevel);
        Assert.Equal(0, Level1.Instance.currentStage);
        Assert.True(Until(() => State("Title", 0) == "Appear", 1.5f));
    }
}

public class AudioManagerTest : Play
{
    [Fact]
    public void UnknownClipsWarnAndStopLeavesAQuietClipStopped()
    {
        // An unknown clip returns null and prints a single warning line.
        Assert.Null(AudioManager.Instance.Play("Nothing"));
        Assert.Equal(new[] { "[Custom Warning] Audio Clip not found" }, Lines("Custom"));

        // Stop returns the name even for a clip that never played, and prints no line containing
        // it.
        Assert.Equal("Glass", AudioManager.Instance.Stop("Glass"));
        Assert.Equal(0, Count("Glass"));

        Console.Log("a");
        Console.Error("b");
        // Skip(1) passes over the earlier warning line.
        Assert.Equal(new[] { "[Custom Log] a", "[Custom Error] b" }, Lines("Custom").Skip(1));
    }
}

public class ReadOnlyTest : Play
{
    [Fact]
    public void ReadOnlyFieldsAreDrawnReadOnly()
    {
        // Drawing the player's inspector prints one field line per field. Read-only fields end
        // with "(read-only)" and other fields, such as isFreezed, do not.
        UnityEditor.Editor.CreateEditor(Player.Instance).OnInspectorGUI();

        Assert.Contains("field PlayerRigidbody = Physical (read-only)", Lines("field"));
        Assert.Contains("field ActiveBubbleShield = None (read-only)", Lines("field"));
        Assert.Contains("field isFreezed = True", Lines("field"));
    }
}
