/*
 * On-screen label for a spot. Init lifts the text by an offset that depends on spot size and makes
 * it transparent, and FadeIn tweens it to opaque over one second. Setting AnchoredPosition both
 * moves the label and sets its alpha from its distance to a fixed point. Click passes the stored
 * spot id to OnClick when a handler is set.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UISpot : MonoBehaviour
{
    private string _id;

    public Text text;

    public Action<string> OnClick;

    private RectTransform _rectTransform;

    public void Init(Spot spot)
    {
        _rectTransform = GetComponent<RectTransform>();
        _id = spot.spotId;
        Vector2 _shadowOffset = new Vector2();
        // Any size other than the three listed keeps a zero offset.
        switch (spot.size)
        {
            case SpotSize.Small:
                {
                    _shadowOffset = new Vector2(0, 4);
                    break;
                }
            case SpotSize.Medium:
                {
                    _shadowOffset = new Vector2(0, 20);
                    break;
                }
            case SpotSize.Large:
                {
                    _shadowOffset = new Vector2(0, 45);
                    break;
                }
        }

        text.GetComponent<RectTransform>().anchoredPosition = _shadowOffset;

        text.text = _id.ToUpper();
        // Starts fully transparent, so the label stays invisible until FadeIn or the
        // AnchoredPosition setter raises its alpha.
        text.color = new Color(1, 1, 1, 0);
    }


    public Vector2 AnchoredPosition
    {
        get { return _rectTransform.anchoredPosition; }

        set
        {
            // This is a squared elliptical distance from (0, -200), with y weighted three times.
            // At (0, 0) it is 120000, which gives full alpha. For example, (700, 0) gives 490000 +
            // 120000 = 610000.
            float angle = value.x* value.x + 3* (value.y+200)*(value.y+200);

          
            if (angle > 500000)
            {
                // Alpha falls linearly from 1 at 500000 to 0 at 700000, so 610000 gives 0.45.
                // Beyond 700000 the value goes negative.
                this.Alpha = (700000 - angle) / 200000;
            }
            else
            {
                this.Alpha = 1;
            }

            _rectTransform.anchoredPosition = value;
        }
    }


    public float Alpha
    {
        set { text.color = new Color(1, 1, 1, value); }
    }

    public void Click()
    {
        if (OnClick != null)
        {
            OnClick.Invoke(_id);
        }
    }

    public void FadeIn()
    {
        text.DOFade(1, 1);
    }
}
