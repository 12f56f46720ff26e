// The start: it does the engine's part. It builds the Boot, Loading and Game scenes with their
// inspector values, carries out the lines of standard input on their frames and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEditor;

public static class Program
{
    #region START

    public static void Main()
    {
        Run(System.Console.In);
    }

    /// <summary>
    /// Clears the world, names the three scenes and loads Boot.
    /// </summary>
    public static void Start()
    {
        Engine.Clear();
        Engine.AddScene("Boot", BuildBoot);
        Engine.AddScene("Loading", () => { });
        Engine.AddScene("Game", BuildGame);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
    }

    /// <summary>
    /// Reads lines "seconds command argument" and carries out each on the first frame at or past
    /// its time, until the last line's time has passed or the game quits.
    /// </summary>
    public static void Run(TextReader input)
    {
        var lines = new List<(float time, string command, string argument)>();
        string[] commands = { "press", "release", "click", "inspect" };
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float time) && commands.Contains(words[1]))
            {
                lines.Add((time, words[1], words[2]));
            }
            else if (line.Trim().Length > 0)
            {
                Debug.Log("cannot read: " + line);
            }
        }
        lines = lines.OrderBy(l => l.time).ToList();
        Start();
        int next = 0;
        while (!Engine.HasQuit && lines.Count > 0 && Time.time <= lines[lines.Count - 1].time)
        {
            for (; next < lines.Count && lines[next].time <= Time.time; next++)
            {
                CarryOut(lines[next].command, lines[next].argument);
            }
            Engine.Frame();
        }
    }

    private static void CarryOut(string command, string argument)
    {
        if (command == "press")
        {
            Engine.Press(argument);
            return;
        }
        if (command == "release")
        {
            Engine.Release(argument);
            return;
        }
        GameObject target = GameObject.Find(argument);
        if (target == null)
        {
            Debug.Log("no active object " + argument);
        }
        else if (command == "click")
        {
            target.GetComponent<Button>()?.onClick.Invoke();
        }
        else
        {
            Debug.Log($"inspect {argument} {target.transform.position}");
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(Player).Assembly))
            {
                Debug.Log("script " + script.GetType().Name);
                Editor.CreateEditor(script).OnInspectorGUI();
            }
        }
    }

    #endregion

    #region SCENES

    private static void BuildBoot()
    {
        var scenes = new GameObject("Scenes");
        Set(scenes.AddComponent<Scenes>(), "waitForSeconds", 0.5f);
        var startManager = new GameObject("StartManager").AddComponent<StartManager>();
        Set(startManager, "scene", "Game");
        Set(startManager, "DontDestroyOnLoadObjects", new List<GameObject> { scenes });
    }

    private static void BuildGame()
    {
        // Camera

        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        Set(new GameObject("CameraManager").AddComponent<CameraManager>(), "CameraObject", camera);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // Audio: a blank clip for each name the scripts play

        var clips = new List<string> { "Kick1", "BorderPulse", "Can", "Glass", "BubblePop", "Fail" };
        clips.AddRange(new[] { 1, 2, 3, 4, 5, 13, 14, 15, 16 }.Select(n => "Piano1-" + n));
        foreach (string part in new[] { "Bass1-", "Guitar1-", "Violin1-" })
        {
            clips.AddRange(Enumerable.Range(1, 4).Select(n => part + n));
        }
        var sounds = clips.Select(name => new Sound { name = name, clip = AudioClip.Create(name, name == "Kick1" ? 11025 : 88200, 1, 44100, false) }).ToList();
        Set(new GameObject("AudioManager").AddComponent<AudioManager>(), "Sounds", sounds);

        new GameObject("Beat").AddComponent<Beat>();

        // Menu

        var menu = new GameObject("Menu").AddComponent<Menu>();
        var checkpointsButton = Child("CheckpointsButton", menu.gameObject);
        checkpointsButton.AddComponent<Button>().onClick.AddListener(menu.ToggleCheckpoints);
        foreach (string name in new[] { "Title", "ButtonStart", "ButtonExit", "Esc", "EscText1", "EscText2", "WASD", "WASDText", "Space", "SpaceText", "Enter", "Checkpoints" })
        {
            Set(menu, name, Child(name, name == "Checkpoints" ? checkpointsButton : menu.gameObject).AddComponent<Animator>());
        }
        GameObject.Find("ButtonStart").AddComponent<Button>().onClick.AddListener(menu.StartGame);
        GameObject.Find("ButtonExit").AddComponent<Button>().onClick.AddListener(menu.ExitGame);

        // Border: its direct children are the four walls' objects

        var border = new GameObject("Border");
        var borderScript = border.AddComponent<Border>();
        Set(borderScript, "borderForce", 300f);
        Set(borderScript, "Particles", new GameObject("BorderParticles").AddComponent<ParticleSystem>());
        foreach (var (side, offset, size) in new[] { ("Left", new Vector2(-8.5f, 0), new Vector2(1, 10)), ("Right", new Vector2(8.5f, 0), new Vector2(1, 10)), ("Bottom", new Vector2(0, -4.5f), new Vector2(18, 1)), ("Top", new Vector2(0, 4.5f), new Vector2(18, 1)) })
        {
            var wall = border.AddComponent<BoxCollider2D>();
            wall.offset = offset;
            wall.size = size;
            Child(side + "Sprite", Child(side, border)).AddComponent<Animator>();
        }

        // Can and its bubble shield

        var can = new GameObject("Can").AddComponent<Can>();
        var canSprite = Child("CanSprite", can.gameObject);
        canSprite.transform.position = new Vector3(0, -6);
        canSprite.AddComponent<Animator>();
        Set(can, "CanObject", canSprite);
        can.bubbleShieldSpeed = 0.2f;
        Set(can, "bubbleShieldCooldown", 4f);
        can.bubbleShieldTTL = 3;
        var shield = Template("BubbleShield");
        var shieldScript = shield.AddComponent<BubbleShield>();
        Set(shieldScript, "BubbleShieldAnimator", shield.AddComponent<Animator>());
        Collider(shield, 1.2f);
        Set(shieldScript, "BreakParticles", Child("BreakParticles", shield).AddComponent<ParticleSystem>());
        Set(can, "BubbleShieldPrefab", shield);

        // Player

        var player = new GameObject("Player").AddComponent<Player>();
        player.PhysicalObject = Child("Physical", player.gameObject);
        player.PhysicalObject.tag = "Player";
        player.PhysicalObject.AddComponent<Rigidbody2D>();
        player.PhysicalObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        player.VisualObject = Child("Visual", player.gameObject);
        player.PlayerAnimator = player.VisualObject.AddComponent<Animator>();
        player.Particles = player.VisualObject.AddComponent<ParticleSystem>();
        player.BurstParticles = Child("BurstParticles", player.VisualObject).AddComponent<ParticleSystem>();
        string actions = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions"));
        player.GetComponent<PlayerInput>().actions = InputActionAsset.FromJson(actions);
        player.GetComponent<PlayerMovement>().maxSpeed = 5;

        // Level 1 and its instruments

        var level = new GameObject("Level1").AddComponent<Level1>();
        level.Piano = Part<Level1_Piano>(level, "Piano", "Projectile", 0.3f, new Vector2(0, -1), 4, 5);
        level.Bass = Part<Level1_Bass>(level, "Bass", "Projectile", 0.3f, new Vector2(1, 0), 5, 5);
        level.Guitar = Part<Level1_Guitar>(level, "Guitar", "Projectile", 0.3f, Vector2.zero, 3, 8);
        level.Violin = Part<Level1_Violin>(level, "Violin", "StrongProjectile", 0.75f, Vector2.zero, 0, 2);
        level.ActiveInstruments.AddRange(new Instrument[] { level.Piano, level.Bass, level.Guitar, level.Violin });
    }

    /// <summary>
    /// An instrument under the level, with its own projectile template.
    /// </summary>
    private static T Part<T>(Level1 level, string name, string tag, float radius, Vector2 direction, float speed, float ttl) where T : Instrument
    {
        var instrument = Child(name, level.gameObject).AddComponent<T>();
        var projectile = Template("Projectile");
        projectile.tag = tag;
        var script = projectile.AddComponent<Projectile>();
        Set(script, "failSoundName", "Fail");
        Set(script, "SpriteRenderer", projectile.AddComponent<SpriteRenderer>());
        Set(script, "Rigidbody", projectile.AddComponent<Rigidbody2D>());
        Set(script, "Collider", Collider(projectile, radius));
        Set(script, "BurstParticles", Child("BurstParticles", projectile).AddComponent<ParticleSystem>());
        Set(instrument, "ProjectilePrefab", projectile);
        Set(instrument, "projectileDirection", direction);
        Set(instrument, "projectileSpeed", speed);
        Set(instrument, "projectileTTL", ttl);
        return instrument;
    }

    #endregion

    #region HELPERS

    private static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Templates are inactive and get no messages; Instantiate makes active copies.
    /// </summary>
    private static GameObject Template(string name)
    {
        var template = new GameObject(name);
        template.SetActive(false);
        return template;
    }

    private static CircleCollider2D Collider(GameObject gameObject, float radius)
    {
        var collider = gameObject.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = radius;
        return collider;
    }

    /// <summary>
    /// Sets an inspector value, private fields included.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    #endregion
}
