/*
 * Switches scenes through an intermediate loading scene. LoadScene remembers the target and loads
 * the scene named Loading. When that scene finishes loading, OnSceneLoaded starts an async load of
 * the target with activation held back. The wait is padded by waitForSeconds both before polling
 * and once progress reaches 0.9, after which the scene may activate. Any other loaded scene clears
 * isLoading, so requests made during a switch are ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scenes : MonoBehaviour
{
    #region VARIABLES

    // Wait For Seconds
    [Header("Wait For Seconds")]
    [SerializeField] private float waitForSeconds = 0;

    // Variables
    public static Scenes Instance { get; private set; } = null;
    private string loadingScene = "Loading";
    private bool isLoading = false;
    private string nextScene = null;

    #endregion

    #region UNITY METHODS

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);

            return;
        }

        Instance = this;
    }

    private void Start()
    {
        // The handler is added in Start, so scene loads before this object's Start are not seen.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
    {
        if (scene.name == loadingScene)
        {
            // Load runs as a coroutine on this object, so it stops if this object is destroyed.
            StartCoroutine(Load(nextScene));
        }
        else
        {
            // Reached when the target scene arrives, which reopens LoadScene for new requests.
            isLoading = false;
        }
    }
    #endregion

    public void LoadScene(string name)
    {
        if (!isLoading)
        {
            isLoading = true;

            nextScene = name;

            SceneManager.LoadScene(loadingScene);
        }
    }

    private IEnumerator Load(string name)
    {
        // Lets the loading scene run one frame before the next load starts.
        yield return null;

        // Load Async

        AsyncOperation operation = SceneManager.LoadSceneAsync(name);    // Operation
        operation.allowSceneActivation = false;                         // Don't Allow Activation

        yield return new WaitForSeconds(waitForSeconds);                // Fake Loading Time

        // Check

        while (!operation.isDone)
        {
            // Loading Progress

            if (operation.progress == 0.9f)
            {
                yield return new WaitForSeconds(waitForSeconds);    // Fake Loading Time

                operation.allowSceneActivation = true;              // Allow Activation
            }

            yield return null;
        }
    }
}
