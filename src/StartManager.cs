using System.Collections.Generic;
using UnityEngine;

public class StartManager : MonoBehaviour
{
    #region VARIBLES

    // Don't Destroy On Load
    [Header("Don't Destroy On Load")]
    [SerializeField] private List<GameObject> DontDestroyOnLoadObjects;

    // Load Scene
    [Header("Load Scene")][SerializeField] private string scene = null;

    #endregion

    #region UNITY METHODS

    private void Start()
    {
        // Don't Destroy On Load

        foreach (GameObject obj in DontDestroyOnLoadObjects)
        {
            // These objects survive every later scene change, so singletons such as Scenes stay
            // alive.
            DontDestroyOnLoad(obj);
        }

        // Load Scene

        Scenes.Instance.LoadScene(scene);
    }

    #endregion
}
