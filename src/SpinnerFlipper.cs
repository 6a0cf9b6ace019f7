/*
 * Shows one flipper of the reel, rotated to the Angle the spinner pushes each frame. A Right
 * flipper mirrors the rotation by negating the angle. Setting SpinType switches which coloured
 * image is active at once, and Awake applies the type it already holds. A type this switch does
 * not cover leaves the images as they were. The spinner also calls the particle toggle and the
 * fade methods during a spin.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerFlipper : MonoBehaviour {

    RectTransform m_RectTransform;
    [SerializeField] FlipperDirection m_FlipperDirection;
    [SerializeField] Image m_FlipperYellow;
    [SerializeField] Image m_FlipperRed;
    [SerializeField] Image m_FlipperPurple;
    CanvasGroup m_Alpha;
    [SerializeField] ParticleSystem m_Particles;
    float m_Angle;
    SpinnerType m_SpinType;

    public float Angle {
        set {
            m_Angle = value;
            UpdateFlipperAngle();
        }
        get {
            return m_Angle;
        }
    }

    public SpinnerType SpinType {
        set {
            m_SpinType = value;
            UpdateSpinType();
        }
        get {
            return m_SpinType;
        }
    }

    void Awake() {
        m_RectTransform = gameObject.GetComponent<RectTransform>();
        m_Alpha = gameObject.GetComponent<CanvasGroup>();
        UpdateSpinType();
    }

    /// <summary>
    /// Restores full alpha, since the spinner fades flippers out during the reveal.
    /// </summary>
    void OnEnable() {
        m_Alpha.alpha = 1f;
    }

    /// <summary>
    /// Kills the pending fade so it cannot run on a disabled object.
    /// </summary>
    void OnDisable() {
        m_Alpha.DOKill();
    }

    void UpdateSpinType() {
        switch(m_SpinType) {
            case SpinnerType.SmallSpinner:
                m_FlipperRed.gameObject.SetActive(true);
                m_FlipperYellow.gameObject.SetActive(false);
                m_FlipperPurple.gameObject.SetActive(false);
                break;
            case SpinnerType.PaidSpinner1:
            case SpinnerType.PaidSpinner10:
                m_FlipperRed.gameObject.SetActive(false);
                m_FlipperYellow.gameObject.SetActive(true);
                m_FlipperPurple.gameObject.SetActive(false);
                break;
            case SpinnerType.PaidSpinner30:
                m_FlipperRed.gameObject.SetActive(false);
                m_FlipperYellow.gameObject.SetActive(false);
                m_FlipperPurple.gameObject.SetActive(true);
                break;
            case SpinnerType.JackpotSpinner:
                m_FlipperRed.gameObject.SetActive(true);
                m_FlipperYellow.gameObject.SetActive(false);
                m_FlipperPurple.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The spinner calls this when the prize is revealed. Nothing shown restores alpha except
    /// FadeIn and OnEnable.
    /// </summary>
    public void FadeOut(float time) {
        m_Alpha.DOFade(0f, time);
    }

    public void FadeIn(float time) {
        m_Alpha.DOFade(1f, time);
    }

    public void SetFlipperParticleState(bool state) {
        if(state) {
            m_Particles.Play();
        } else {
            m_Particles.Stop();
        }
    }

    /// <summary>
    /// Left uses the angle as given and Right uses its negative, so the two sides tilt as mirror
    /// images.
    /// </summary>
    void UpdateFlipperAngle() {
        switch(m_FlipperDirection) {
            case FlipperDirection.Left:
                m_RectTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_Angle));
                break;
            case FlipperDirection.Right:
                m_RectTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -m_Angle));
                break;
        }
    }
}
