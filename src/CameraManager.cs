/*
 * Singleton that exposes the Camera component of an assigned object as
 * CameraManager.Instance.Camera.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [Header("Camera")]
    [SerializeField] private GameObject CameraObject;
    [ReadOnly] public Camera Camera;

    public static CameraManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        // Read once at Awake, so CameraObject must already be assigned.
        Camera = CameraObject.GetComponent<Camera>();
    }
}
