/*
 * Fits the camera viewport to a 16:9 target by letterboxing or pillarboxing. The camera is cached
 * in Awake, and SetResolutionAspect does nothing when the object has no camera.
 */
using UnityEngine;
using Steamworks;

public class CameraAspectRatio : MonoBehaviour
{
    /// <summary>
    /// 16 / 9 ≈ 1.7777778.
    /// </summary>
    private float _targetaspect = 1.7777778f;
    private Camera _camera;

	private void Update () {
	}

    private void Awake() {
        _camera = GetComponent<Camera>();
    }

    private void Start() {
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
        if (pCallback.m_bActive == 0) {
        }
    }

    private void SetResolutionAspect() {
        if(_camera == null) {
            return;
        }

        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / _targetaspect;
        
        // Here the window is narrower than the target, so the view keeps full width and a reduced
        // height, centred vertically. A 1600×1200 window gives 1.333 / 1.778 = 0.75 height and y =
        // 0.125.
        if(scaleheight < 1.0f) {
            Rect rect = _camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            _camera.rect = rect;
        } else {
            // Here the window is wider, so the view is pillarboxed. A 2560×1080 window gives 2.370
            // / 1.778 = 1.333, so the width is 0.75 and x = 0.125.
            float scalewidth = 1f / scaleheight;

            Rect rect = _camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            _camera.rect = rect;
        }
    }
}
