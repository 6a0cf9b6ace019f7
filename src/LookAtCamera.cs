/*
 * Turns this object every frame either to face the main camera or to match its viewing direction.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    public bool rotateToCameraWorldPosition;
    public bool debug;
    Camera _mainCamera;

    void Awake()
    {
        _mainCamera = Camera.main;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (rotateToCameraWorldPosition)
        {
            transform.LookAt(_mainCamera.transform.position, _mainCamera.transform.up);
        }
        else
        {
            if (debug) Debug.Log("c" + transform.rotation.eulerAngles);
            // Copies the camera's forward vector so the object stays parallel to the view plane
            // rather than pointing at the camera.
            gameObject.transform.forward = _mainCamera.transform.forward;
        }
    }
}
