using DG.Tweening;
using UnityEngine;

/// <summary>
/// The pulsing ring around a playable spot. Spot switches its object on for an unlocked spot and off
/// otherwise; the pulse runs while it is enabled.
/// </summary>
public class RingAnimation : MonoBehaviour
{
    [SerializeField]
    private float _pulseScale = 1.2f;

    [SerializeField]
    private float _pulseDuration = 0.8f;

    private Vector3 _startScale;

    private void Awake()
    {
        _startScale = transform.localScale;
    }

    private void OnEnable()
    {
        transform.localScale = _startScale;
        transform.DOScale(_startScale * _pulseScale, _pulseDuration)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDisable()
    {
        transform.DOKill();
        transform.localScale = _startScale;
    }
}
