/*
 * Spins a globe camera rig from touch drags with decaying momentum, tweens it to face a chosen
 * point, and runs close-up zooms and their reversal. Update turns the first touch's movement into
 * velocityX and velocityY, adds them to rotationYAxis and rotationXAxis, and writes that rotation
 * to cameraContainer while the momentum fades. ScrollTo sets IsScrolling, which stops drag input
 * until DoneScrolling reads the container's final angles back into rotationXAxis and
 * rotationYAxis, so dragging resumes from where the tween ended. CloseUp stores lastCloseUp and
 * tilts the container. RevertToDefault undoes that tilt, restores the camera's start pose and
 * field of view, and unlocks input.
 */
using DG.Tweening;
using UnityEngine;

public class CameraControl : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake to run; a later copy destroys its own component.
    /// </summary>
    public static CameraControl Instance;

    /// <summary>
    /// Threshold on one frame's drag speed, in degrees: above it velocity is added to in large
    /// steps, and at or below it velocity eases toward the drag speed.
    /// </summary>
    public float xRange;
    public float yRange;
    public bool  alternate;

    [Header("Rotation/Velocity")]
    public float rotationYAxis;
    public float rotationXAxis;
    public float velocityX;
    public float velocityY;
    public float xSpeed    = 7.5f;
    public float ySpeed    = 7.5f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 60f;
    /// <summary>
    /// smoothTime is the per-second decay rate of momentum; speedFactor scales both the easing of
    /// velocity and how far velocity moves the angles each frame.
    /// </summary>
    public float smoothTime = 2f;
    public float speedFactor = 1f;

    public const float DEFAULT_FIELD_OF_VIEW = 27.5f;

    /// <summary>
    /// Momentum that Lerp decays never reaches exactly zero, so below this (in degrees per frame,
    /// too slow to see) the globe counts as stopped.
    /// </summary>
    private const float MIN_MOMENTUM = 0.001f;

    public  Transform world;
    public  Transform cameraContainer;
    /// <summary>
    /// While this is non-null, Update aims the main camera at it every frame.
    /// </summary>
    private Transform lastCloseUp;

    internal bool ActiveCloseUp;

    private static bool _isScrolling = false;

    private Vector3 rotation = new Vector3();


    private Vector3 oldMousePosition = Vector3.zero;

    /// <summary>
    /// MapScrollingStarted is raised only on a change from false to true, so calling ScrollTo again
    /// during a scroll does not raise it a second time.
    /// </summary>
    public static bool IsScrolling {
        get => _isScrolling;
        private set {
            if (_isScrolling != value)  {
                if (value) {
                    MapEvents.MapScrollingStarted();
                }
            }

            _isScrolling = value;
        }
    }

    /// <summary>
    /// True while the pointer is over UI or input is locked; Update then clears momentum.
    /// </summary>
    private bool IsLocked {
        get {
            if (GameManager.Instance.IsPointerOverUIObject()) {
                return true;
            }

            if (GameManager.Instance.UserInputLocked) {
                return true;
            }
          
            return false;
        }
    }

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        } else {
            Destroy(this);
        }

        MapEvents.OnClickedTrophy += OnClickedTrophy;

        // This pose is what RevertToDefault restores, so it must be captured before any close-up
        // moves the camera.
        startPosition = Camera.main.transform.localPosition;
        startRotation = Camera.main.transform.localRotation;
    }

    private void OnDestroy() {
        // DOKill(false) stops the container's tweens without completing them, so callbacks such as
        // DoneScrolling do not run on a destroyed object.
        cameraContainer.DOKill(false);

        MapEvents.OnClickedTrophy -= OnClickedTrophy;

        cameraContainer = null;
    }

    private void Update() {
        // Input is read only when no scroll tween runs and nothing locks it; otherwise the else
        // branch zeroes momentum so the globe stops at once.
        if (cameraContainer && !IsScrolling && !IsLocked) {
            if (Input.touches.Length > 0) {
                Touch touch = Input.touches[0];

                if (touch.phase == TouchPhase.Moved) {
                    float touchX   = FixTouchDelta(touch).x;
                    float touchY   = FixTouchDelta(touch).y;
                    // Example: xSpeed 7.5 and a corrected horizontal delta of 20 pixels give 7.5 *
                    // 20 * 0.002 = 0.3.
                    float velocity = xSpeed * touchX * 0.002f;
                    float velocity2 = ySpeed * touchY * 0.002f;

                    // If 0.3 exceeds xRange, velocityX grows by 0.06 each frame of dragging;
                    // otherwise it eases toward 0.3.
                    if (Mathf.Abs(velocity) > xRange) {
                        velocityX += velocity * 0.2f;
                    } else {
                        velocityX =  Mathf.Lerp(velocityX, velocity, Time.deltaTime * speedFactor);
                    }

                    if (Mathf.Abs(velocity2) > yRange) {
                        velocityY += velocity2 * 0.2f;
                    } else {
                        velocityY = Mathf.Lerp(velocityY, velocity2, Time.deltaTime * speedFactor);
                    }
                }
            }

            // Example of the decay below: velocityX 1, a 0.02 s frame and smoothTime 2 give a Lerp
            // factor of 0.04, so the next frame starts at 0.96.
            if (Mathf.Abs(velocityX) > MIN_MOMENTUM || Mathf.Abs(velocityY) > MIN_MOMENTUM) {
                // Any visible spin closes the open popup and cancels a LookAtFor tween, so that
                // tween and the drag do not both turn the container.
                if (MapCanvas._openedPopup != null) {
                    MapCanvas._openedPopup.Hide();
                }

                if (DOTween.IsTweening("LookAtFor")) {
                    DOTween.Kill("LookAtFor");
                }
                
                rotationYAxis += velocityX * speedFactor;
                rotationXAxis -= velocityY * speedFactor;
                // Pitch stays between yMinLimit and yMaxLimit, -20 to 60 degrees by default.
                rotationXAxis =  ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);
                
                fromRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
            
                cameraContainer.rotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
            
                // Momentum decays by smoothTime each frame until it falls below MIN_MOMENTUM; it
                // only reaches exactly zero through the reset below or in DoneScrolling.
                velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
                velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
            }
        } else {
            velocityX = 0;
            velocityY = 0;
        }

        // Runs even while input is locked, so a close-up keeps tracking its target.
        if (lastCloseUp != null) {
            CameraLookAtTarget(lastCloseUp);
        }
    }

    /// <summary>
    /// Applies the same rule as Update's drag handling, but adds 40 percent of the input above the
    /// range threshold instead of 20 percent.
    /// </summary>
    private void LerpToPos(float x, float y) {
        if (Mathf.Abs(x) > xRange) {
            velocityX += x * 0.4f;
        } else {
            velocityX =  Mathf.Lerp(velocityX, x, Time.deltaTime * speedFactor);
        }

        if (Mathf.Abs(y) > yRange) {
            velocityY += y * 0.4f;
        } else {
            velocityY = Mathf.Lerp(velocityY, y, Time.deltaTime * speedFactor);
        }
    }

    /// <summary>
    /// Sets the layer's bit in the culling mask, and only in the world scene; for example, layer 8
    /// ORs in 256.
    /// </summary>
    public void RenderLayer(string layerName) {
        if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE) {
            Camera.main.cullingMask |= (1 << LayerMask.NameToLayer(layerName));
        }
    }

    /// <summary>
    /// Clears the same bit that RenderLayer sets.
    /// </summary>
    public void HideLayer(string layerName) {
        if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE) {
            Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
        }
    }

    private Quaternion fromRotation = Quaternion.identity;
    private Quaternion toRotation   = Quaternion.identity;

    /// <summary>
    /// Scales the touch's movement, which spans aT.deltaTime, to this frame's length. Example: a
    /// 0.02 s frame and a 0.01 s touch interval double the delta. A zero touch interval gives
    /// Infinity or NaN, so the multiplier falls back to 1.
    /// </summary>
    public static Vector2 FixTouchDelta(Touch aT) {
        float multiplier = Time.deltaTime / aT.deltaTime;
        if (float.IsNaN(multiplier) || float.IsInfinity(multiplier)) {
            multiplier = 1;
        }
     
        return aT.deltaPosition * multiplier;
    }

    private Vector3    startPosition;
    private Quaternion startRotation;

    /// <summary>
    /// Euler angles that RevertToDefault rotates the container to; CloseUp fills them in.
    /// </summary>
    private Vector3 targetRotation;

    public void RevertToDefault(float duration) {
        if (lastCloseUp != null) {
            targetRotation.x += 10;
        }

        // The zero-duration branch sets the camera's pose and field of view directly and clears
        // the close-up in the same call.
        if (duration == 0) {
            Camera.main.transform.localPosition = startPosition;
            Camera.main.transform.localRotation = startRotation;

            Camera.main.fieldOfView = DEFAULT_FIELD_OF_VIEW;
            cameraContainer.DORotate(targetRotation, duration);

            if (lastCloseUp != null) {
                // The close-up ends at once, as the tweened move back ends it below.
                lastCloseUp = null;
                UnlockUserInput();
            }

            LineManager.Instance.FadeAllLines(1, 0);
        } else {
            // Lines fade in over the first half of the revert.
            LineManager.Instance.FadeAllLines(1, duration / 2);

            // The camera glides back while re-aiming at the target on each tween step; lastCloseUp
            // is cleared and input unlocked only when the glide completes.
            if (lastCloseUp != null) {
                Camera.main.transform
                       .DOLocalMove(startPosition, duration)
                       .SetEase(Ease.Linear)
                       .OnUpdate(() => { CameraLookAtTarget(lastCloseUp); })
                       .OnComplete(() => {
                                       lastCloseUp = null;
                                       UnlockUserInput();
                                   });
            } else if (lastSpot != null) {
                Camera.main.transform
                       .DOLocalMove(Vector3.zero, duration)
                       .SetEase(Ease.Linear)
                       .OnUpdate(() => { CameraLookAtTarget(lastSpot); })
                       .OnComplete(UnlockUserInput);
            }

            // The world and container rotations run in parallel with the camera move and zoom.
            world.DOLocalRotate(new Vector3(0f, 0f, 0f), duration);
            cameraContainer.DORotate(targetRotation, duration);

            Zoom(DEFAULT_FIELD_OF_VIEW, duration);
        }
    }

    /// <summary>
    /// The "LookAtFor" id lets Update and ScrollTo kill this tween. Its OnUpdate re-aims the
    /// container each frame, and DoneScrolling syncs the angles when it ends.
    /// </summary>
    public void LookAtFor(float duration, Transform target) {
        cameraContainer.DOLocalMove(cameraContainer.position, duration).SetId("LookAtFor")
                       .OnUpdate(() => {CameraContainerLookAtTarget(target);})
                       .OnComplete(() => { DoneScrolling(); });
    }

    
    
    /// <summary>
    /// Points the container's forward axis at the target's position mirrored through the world
    /// origin.
    /// </summary>
    private void CameraContainerLookAtTarget(Transform target) {
        if (target != null) {
            cameraContainer.LookAt(-target.position);
        }
    }
    
    private void CameraLookAtTarget(Transform target) {
        if (target != null) {
            // Using target.up as the up vector makes the camera's roll follow the target.
            Camera.main.transform.LookAt(target.position, target.up);
        }
    }

    private void UnlockUserInput() {
        WorldManager.UserInputLocked = false;
    }

    /// <summary>
    /// Last spot given to ScrollTo; RevertToDefault's branch without a close-up aims at it.
    /// </summary>
    private Transform lastSpot;

    public void SetCameraToSpot(Transform spotTransform) {
        Camera.main.fieldOfView = DEFAULT_FIELD_OF_VIEW;
        
        ScrollTo(spotTransform, 0.0f, Ease.Linear);
    }

    public void ScrollTo(Transform spotTransform, float duration, Ease easeType = Ease.Linear) {
        lastSpot = spotTransform;
        ScrollTo(spotTransform.position, duration, easeType);
    }

    private float prevRotationXAxis;

    /// <summary>
    /// SetLookRotation gives a rotation facing the point, which is then turned into container
    /// angles. Example: a point on +z gives eulerAngles (0, 0, 0), so targetAngle is (360, -180, 0)
    /// and the container faces -z. Pitch is negated, so a look rotation with x 330 becomes 30.
    /// </summary>
    public void ScrollTo(Vector3 position, float duration, Ease easeType) {
        IsScrolling = true;

        Quaternion quaternion; 
        quaternion = new Quaternion();
        var globePosition = position;

        quaternion.SetLookRotation(globePosition);
       
        Vector3 targetAngle = Vector3.zero;
        targetAngle.y = - (180 -quaternion.eulerAngles.y);
        targetAngle.x = 360 - quaternion.eulerAngles.x;

        // Earlier ScrollTo and LookAtFor tweens are killed so only one tween drives the container.
        if (duration > 0) {
            DOTween.Kill("ScrollTo");
            DOTween.Kill("LookAtFor");

            prevRotationXAxis = rotationXAxis;

            cameraContainer
                .DORotate(targetAngle, duration)
                .SetEase(easeType)
                .OnComplete(() => { DoneScrolling(); })
                .SetId("ScrollTo");
        } else {
            // The instant path calls DoneScrolling at once, so IsScrolling is true only inside
            // this call, though the start event still fires.
            cameraContainer.rotation = Quaternion.Euler(targetAngle);
            DoneScrolling();
        }
    }

    public void Zoom(float targetFOV, float duration) {
        Camera.main.DOFieldOfView(targetFOV, duration).SetEase(Ease.InOutQuad);
    }

    private void DoneScrolling() {
        // eulerAngles.x is in 0 to 360; this maps it to a signed pitch. Example: 350 wraps to -10,
        // so rotationXAxis becomes 350 - 360 = -10, while 30 stays 30.
        float wrappedAngle = cameraContainer.rotation.eulerAngles.x;
        if(wrappedAngle > 180)
            wrappedAngle -= 360;
        
        if(wrappedAngle > 0)
            rotationXAxis = cameraContainer.rotation.eulerAngles.x;
        else 
            rotationXAxis = cameraContainer.rotation.eulerAngles.x - 360;

        rotationYAxis = cameraContainer.rotation.eulerAngles.y;

        // Momentum from before the scroll is dropped, so the globe does not resume spinning.
        velocityX = 0;
        velocityY = 0;

        IsScrolling = false;
    }

    /// <summary>
    /// Wraps by at most one turn and then clamps. Example: 370 becomes 10, which stays inside -20
    /// to 60; -380 becomes -20.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360) {
            angle += 360;
        }
  
        if (angle > 360) {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }

    public void CloseUp(Transform target, Spot spot) {
        // Input stays locked until RevertToDefault ends the close-up.
        WorldManager.UserInputLocked = true;

        lastCloseUp = target;

        float castingSpot = 0;
        float duration    = 1.5f;
        
        // The target field of view comes from the spot's size, for example 10 for Medium. A
        // notorious spot overrides that with 14, and the "LASVEGAS" id, checked last, wins with
        // 15. An unlisted size keeps 0.
        switch (spot.size) {
            case SpotSize.Small:
                castingSpot = 13;
                break;
            case SpotSize.Medium:
                castingSpot = 10;
                break;
            case SpotSize.Large:
                castingSpot = 12;
                break;
            default:
                break;
        }

        if (spot.spotType == SpotType.NotoriousSpot) {
            castingSpot = 14;
        }
        
        if (spot.spotId == "LASVEGAS") {
            castingSpot = 15;
        }

        // Both the zoom and the tilt start after 0.1 s and last 1.5 s; the zoom re-aims the camera
        // on each step.
        Camera.main.DOFieldOfView(castingSpot, duration)
              .SetDelay(0.1f)
              .OnUpdate(() => {CameraLookAtTarget(lastCloseUp);});

        targetRotation = cameraContainer.localRotation.eulerAngles;
        // Tilts the container 10 degrees. RevertToDefault adds the same 10 back while this
        // close-up is the last one.
        targetRotation.x -= 10;
        cameraContainer.DOLocalRotate(targetRotation, duration).SetDelay(0.1f);
    }

    /// <summary>
    /// A trophy click ends any close-up with a one-second revert.
    /// </summary>
    private void OnClickedTrophy(Spot spot) {
        RevertToDefault(1f);
    }
}
