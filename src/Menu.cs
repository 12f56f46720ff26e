/*
 * Runs the title menu and the switches between menu and game. Input is polled every frame: Enter
 * starts the game while the menu is interactable, and Escape during an unfrozen, active level
 * bursts the player and returns to the menu. Start and both resets defer their real work to a Beat
 * callback that unsubscribes itself. The interactable flag blocks menu input from the moment play
 * starts until the return to the menu has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public static Menu Instance { get; private set; }

    [Header("Menu")] [SerializeField] private Animator Title;
    [Space] [SerializeField] private Animator ButtonStart;
    [SerializeField] private Animator ButtonExit;
    [Space] [SerializeField] private Animator Esc;
    [SerializeField] private Animator EscText1;
    [SerializeField] private Animator EscText2;
    [Space] [SerializeField] private Animator WASD;
    [SerializeField] private Animator WASDText;
    [Space] [SerializeField] private Animator Space;
    [SerializeField] private Animator SpaceText;
    [Space] [SerializeField] private Animator Enter;
    [Space] [SerializeField] private Animator Checkpoints;

    [Header("Levels")] [ReadOnly] public Level ActiveLevel;
    
    [Header("Checkpoints")] [ReadOnly]
    public bool checkpoints;
    private bool interactable = true;

    private void Awake()
    {
        // Keeps the first instance. A later duplicate destroys only its Menu component, not its
        // GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }

    private void Update()
    {
        // Escape counts only while the player is unfrozen and a level is running. ActiveLevel is
        // nulled and the stage rewound to 0 at once, so later frames fail this check while the
        // return is pending.
        if (Player.Instance.PlayerControls.escape && Player.Instance.isFreezed == false && ActiveLevel != null)
        {
            Player.Instance.Burst(null);
            ActiveLevel = null;
            Level1.Instance.currentStage = 0;
            ResetToMenu();
        }

        if (interactable && Player.Instance.PlayerControls.enter)
        {
            StartGame();
        }
    }

    public void PlayTitleAnimation()
    {
        const string name = "B_Start";
        // Restarts B_Start on layer 1 from normalized time 0, even if it is already playing.
        Title.Play(name, 1, 0);
    }

    public void SetMenuFalse()
    {
        // Here true maps to Disappear: the menu items are hidden while the Esc hint and its two
        // texts, passed false, appear.
        string GetAnimation(bool b)
        {
            return b ? "Disappear" : "Appear";
        }

        Title.Play(GetAnimation(true));
        ButtonStart.Play(GetAnimation(true));
        ButtonExit.Play(GetAnimation(true));
        Esc.Play(GetAnimation(false));
        EscText1.Play(GetAnimation(false));
        EscText2.Play(GetAnimation(false));
        WASD.Play(GetAnimation(true));
        WASDText.Play(GetAnimation(true));
        Space.Play(GetAnimation(true));
        SpaceText.Play(GetAnimation(true));
        Enter.Play(GetAnimation(true));
        Checkpoints.Play(GetAnimation(true));
    }

    public void SetMenuTrue()
    {
        string GetAnimation(bool b)
        {
            // The mapping is reversed from SetMenuFalse, so true means Appear. The Esc hint is not
            // touched here because ResetToMenu hides it.
            return b ? "Appear" : "Disappear";
        }

        ButtonStart.GetComponent<Button>().OnDeselect(null);
        ButtonExit.GetComponent<Button>().OnDeselect(null);

        Title.Play(GetAnimation(true));
        ButtonStart.Play(GetAnimation(true));
        ButtonExit.Play(GetAnimation(true));
        WASD.Play(GetAnimation(true));
        WASDText.Play(GetAnimation(true));
        Space.Play(GetAnimation(true));
        SpaceText.Play(GetAnimation(true));
        Enter.Play(GetAnimation(true));
        Checkpoints.Play(GetAnimation(true));
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void StartGame()
    {
        if (interactable == false)
        {
            return;
        } 
        // The start is deferred to a Beat callback rather than running on the frame of the press.
        Beat.Instance.AddOnBeat(StartGame_);
    }
    
    private void StartGame_()
    {
        Beat.Instance.RemoveOnBeat(StartGame_);
        // Turning interactable off first makes Enter and the checkpoints toggle ignored during
        // play. ActiveLevel is set last, after Level1.Play, which arms the Escape check in Update.
        interactable = false;
        SetMenuFalse();
        Border.Instance.SetBorderObjectsTrue();
        Can.Instance.Enable();
        Player.Instance.isFreezed = false;
        Level1.Instance.Play();
        ActiveLevel = Level1.Instance;
    }

    public void ToggleCheckpoints()
    {
        // Selection is cleared before the interactable check, so even an ignored click leaves no
        // button selected.
        Checkpoints.transform.parent.GetComponent<Button>().OnDeselect(null);
        EventSystem.current.SetSelectedGameObject(null);
        if (interactable == false) return;
        // The animation shows the new state: turning checkpoints off plays C_Red and turning them
        // on plays C_Green, both on layer 1.
        if (checkpoints)
        {
            Checkpoints.Play("C_Red", 1);
        }
        else
        {
            Checkpoints.Play("C_Green", 1);
        }

        checkpoints = !checkpoints;
    }

    public void ResetToGame()
    {
        // Restarts Level1 on a Beat callback without touching the menu visuals or the interactable
        // flag.
        Beat.Instance.AddOnBeat(ResetToGame_);
    }

    private void ResetToGame_()
    {
        Beat.Instance.RemoveOnBeat(ResetToGame_);
        Player.Instance.isFreezed = false;
        Player.Instance.Appear();
        Level1.Instance.Play();
        ActiveLevel = Level1.Instance;
    }

    public void ResetToMenu()
    {
        // Borders, Can and the Esc hint are hidden at once, while the menu itself returns only
        // after a later beat.
        Border.Instance.SetBorderObjectsFalse();
        Can.Instance.Disable();

        Esc.Play("Disappear");
        EscText1.Play("Disappear");
        EscText2.Play("Disappear");
        Beat.Instance.AddOnBeat(ResetToMenu_);
    }

    private void ResetToMenu_()
    {
        Beat.Instance.RemoveOnBeat(ResetToMenu_);
        StartCoroutine(ResetToMenu__());
    }

    private IEnumerator ResetToMenu__()
    {
        // The wait adds one more OneBeat after the beat callback. Interactable turns true only
        // after it, so Enter stays ignored until the menu is back.
        yield return new WaitForSeconds(Beat.Instance.OneBeat());
        SetMenuTrue();
        interactable = true;
        Player.Instance.Appear();
    }
}
