/*
 * Drives an on-screen spin button that shows either a scrolling "spin" label or a cooldown
 * countdown, depending on the spinner manager's current state. OnEnable subscribes to map,
 * spinner, inventory and time events, resets both mask strips to their rest positions, picks which
 * strip to animate and starts the first tween. OnDisable kills the tweens and unsubscribes. Each
 * time update recomputes the seconds left from the cached cooldown end, rewrites six stacked
 * labels around that value and scrolls the strip with DOTween. m_Content is swapped between the
 * two masks, so every later tween moves whichever strip is visible.
 */
using DG.Tweening;
using IxdeTo.PokerWorld.Items;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpinButton : MonoBehaviour
{
    [SerializeField]
    private SpinButtonStateData[] m_SpinStateData;
    [SerializeField]
    private RectTransform m_Content;
    [SerializeField]
    private CanvasGroup m_CanvasGroup;
    [SerializeField]
    private RectTransform spinTextMask, spinTimerMask;
    [SerializeField]
    private Text firstText, secondText, thirdText, fourthText, fifthText, sixthText;
   
    [SerializeField]
    private GameObject leftFlipper, rightFlipper;

    [SerializeField]
    private ParticleSystem spinTextParticles;

    [SerializeField]
    private GameObject alertObject;

    /// <summary>
    /// Filled once in Awake from m_SpinStateData; Dictionary.Add throws if two entries share the
    /// same state.
    /// </summary>
    private Dictionary<SpinState, Sprite> m_SpinStates = new Dictionary<SpinState, Sprite>();

    private SpinnerProgressData data;
    private int timeLeft;

    /// <summary>
    /// Cleared when an animated trophy is shown and set again on a trophy click; while false,
    /// OnEnable skips CheckCurrentState, so m_Content keeps its previous target.
    /// </summary>
    private bool m_CanCheckForCurrentState = true;
    /// <summary>
    /// Holds six countdown values; it is built on the first cooldown update and then overwritten in
    /// place, never cleared.
    /// </summary>
    List<int> timeValues = new List<int>();

    private void Awake()
    {
        // Cached in Awake, which runs before OnEnable, so cooldownEndTime can be read on the first
        // enable.
        data = Singleton<SpinnerManager>.Instance.progressData;
        CreateStates();
    }

    private void OnEnable()
    {
        BringItBack();
        MapEvents.OnShownAnimatedTrophy += OnShownTrophy;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        SpinnerManager.OnSpinnerStateChanged += OnSpinnerStateChanged;
        GameEvents.OnItemAdded += OnItemAdded;
        GameEvents.OnItemRemoved += OnItemRemoved;

        // Rest positions are 32.5 for the text strip and 25 for the timer strip; tweens from an
        // earlier enable may have left them elsewhere.
        spinTextMask.localPosition = new Vector3(0f, 32.5f, 0f);
        spinTimerMask.localPosition = new Vector3(0f, 25f, 0f);

        if (m_CanCheckForCurrentState)
        {
            CheckCurrentState();
        }

        if (Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Cooldown)
        {
            // Seconds left are rounded, e.g. a cooldown end of 1000.0 and a real time of 940.4
            // give 59.6, which becomes 60.
            timeLeft = Mathf.RoundToInt((float)(data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime));
            UpdateTimerText();
        }

        CheckForSpinTokens();
        TweenContent();

        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    private void OnItemAdded(InventoryItem item)
    {
        CheckForSpinTokens();
    }

    private void OnItemRemoved(InventoryItem item)
    {
        CheckForSpinTokens();
    }

    private void OnTimeValueUpdated()
    {
        if(Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Cooldown)
        {
            timeLeft = Mathf.RoundToInt((float)(data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime));
            UpdateTimerText();

            // If the timer strip has drifted below -50, it snaps back to its 25 rest position
            // before the next tween.
            if (spinTimerMask.localPosition.y < -50)
            {
                spinTimerMask.localPosition = new Vector3(0f, 25f, 0f);
            }
            
        }

        // Strictly below -97.5 counts as past the end of the text strip; exactly -97.5 is wrapped
        // inside TweenContent instead.
        if (spinTextMask.localPosition.y < -97.5)
        {
            spinTextMask.localPosition = new Vector3(0f, 32.5f, 0f);
        }

        TweenContent();
    }

    private void OnClickedTrophy(Spot spot)
    {
        spinTextMask.localPosition = new Vector3(0f, 32.5f, 0f);
        spinTimerMask.localPosition = new Vector3(0f, 25f, 0f);

        // A trophy click re-enables state checks and applies the current state at once.
        m_CanCheckForCurrentState = true;
        CheckCurrentState();
    }

    private void OnShownTrophy(Spot spot)
    {
        m_CanCheckForCurrentState = false;
    }

    private void OnSpinnerStateChanged(SpinState obj)
    {
        spinTextMask.localPosition = new Vector3(0f, 32.5f, 0f);
        spinTimerMask.localPosition = new Vector3(0f, 25f, 0f);
        CheckCurrentState();
    }

    private void CheckForSpinTokens()
    {
        if(Singleton<Inventory>.Instance != null)
        {
            // The alert shows when at least one spin token is held; the check is skipped while the
            // Inventory singleton is null.
            List<InventoryItem> allItemsOfCategory = Singleton<Inventory>.Instance.GetAllItemsOfCategory(Category.SPINTOKEN);
            if (allItemsOfCategory.Count > 0)
            {
                alertObject.SetActive(true);
            }
            else
            {
                alertObject.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        spinTextMask.localPosition = new Vector3(0f, 32.5f, 0f);
        spinTimerMask.localPosition = new Vector3(0f, 25f, 0f);
        gameObject.transform.DOKill();
        m_Content.DOKill();
        leftFlipper.transform.DOKill();
        rightFlipper.transform.DOKill();
        // Passing true completes the fade, so alpha lands on its target value instead of stopping
        // partway.
        m_CanvasGroup.DOKill(true);
        SpinnerManager.OnSpinnerStateChanged -= OnSpinnerStateChanged;
        MapEvents.OnShownAnimatedTrophy -= OnShownTrophy;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        GameEvents.OnItemAdded -= OnItemAdded;
        GameEvents.OnItemRemoved -= OnItemRemoved;
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
    }

    private void CreateStates()
    {
        for (int i = 0; i < m_SpinStateData.Length; i++)
        {
            m_SpinStates.Add(m_SpinStateData[i].state, m_SpinStateData[i].image);
        }
    }

    private void CheckCurrentState()
    {
        // Only Active and Cooldown are handled; any other state leaves the masks and m_Content
        // unchanged.
        switch(Singleton<SpinnerManager>.Instance.spinButtonState)
        {
            case SpinState.Active:
                spinTimerMask.localPosition = new Vector3(0f, 25f, 0f);
                spinTextMask.gameObject.SetActive(true);
                spinTextParticles.gameObject.SetActive(true);
                spinTimerMask.gameObject.SetActive(false);
                // Reassigning m_Content points all later tweens, and the DOKill in OnDisable, at
                // the visible strip.
                m_Content = spinTextMask;
                break;
            case SpinState.Cooldown:
                spinTextMask.localPosition = new Vector3(0f, 32.5f, 0f);
                spinTimerMask.gameObject.SetActive(true);
                spinTextMask.gameObject.SetActive(false);
                spinTextParticles.gameObject.SetActive(false);
                m_Content = spinTimerMask;
                break;
        }
    }

    private void BringItBack()
    {
        // Fades in over 0.4s and scales back to full size with overshoot after a 0.5s delay; it
        // also runs as the completion callback after the shrink at zero.
        m_CanvasGroup.DOFade(1f, 0.4f);
        gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
    }

    private void TweenContent()
    {
        if(Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Active)
        {           
            

            // Completing the running tweens first puts positions at their end values, so the new
            // offsets below are computed from settled coordinates.
            m_Content.DOKill(true);
            leftFlipper.transform.DOKill(true);
            rightFlipper.transform.DOKill(true);

            // Each Active tick moves the strip down 65: from 32.5 to -32.5, then to -97.5; at
            // -97.5, adding 130 returns it to 32.5 before the next move, so the labels loop.
            if (m_Content.localPosition.y <= -97.5)
            {
                m_Content.localPosition += new Vector3(0f, 130f, 0f);
            }
            m_Content.DOLocalMoveY(m_Content.localPosition.y - 65f, 0.9f, false).SetEase(Ease.OutBack).SetDelay(0.1f);                                   
            // The flippers swing out by 40 degrees in opposite directions, then spring back to
            // zero when that rotation completes.
            leftFlipper.transform.DOLocalRotate(new Vector3(0f, 0f, -40f), 0.48f).SetEase(Ease.OutSine).SetDelay(0.12f).OnComplete(() =>
            {
                leftFlipper.transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutBack);               
            });
            rightFlipper.transform.DOLocalRotate(new Vector3(0f, 0f, 40f), 0.48f).SetEase(Ease.OutSine).SetDelay(0.12f).OnComplete(() =>
            {
                rightFlipper.transform.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutBack);               
            });
        }
        else
        {          
            m_Content.DOKill(true);
            leftFlipper.transform.DOKill(true);
            rightFlipper.transform.DOKill(true);

            // The timer strip jumps up 50 and then slides 50 back down after 0.8s, so the new
            // value rolls into view and the strip ends where it started.
            m_Content.localPosition += new Vector3(0f, 50f, 0f);
            m_Content.DOLocalMoveY(m_Content.localPosition.y - 50f, 0.2f, false).SetEase(Ease.Linear).SetDelay(0.8f);
            leftFlipper.transform.DOLocalRotate(new Vector3(0f, 0f, -40f), 0.08f).SetEase(Ease.OutSine).SetDelay(0.84f).OnComplete(() =>
            {
                leftFlipper.transform.DOLocalRotate(Vector3.zero, 0.16f).SetEase(Ease.OutBack);
            });
            rightFlipper.transform.DOLocalRotate(new Vector3(0f, 0f, 40f), 0.08f).SetEase(Ease.OutSine).SetDelay(0.84f).OnComplete(() =>
            {
                rightFlipper.transform.DOLocalRotate(Vector3.zero, 0.16f).SetEase(Ease.OutBack);
            });
        }
    }

    public void UpdateTimerText()
    {
        if (Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Active)
        {           
        }
        else
        {

            // Labels are rewritten only until the cooldown end is reached.
            if (Singleton<TimeManager>.Instance.RealTime <= data.cooldownEndTime)
            {
                // The first fill places the current value in the fifth slot, e.g. timeLeft 60
                // gives 56, 57, 58, 59, 60, 61.
                if(timeValues.Count == 0)
                {
                    timeValues.Add(timeLeft - 4);
                    timeValues.Add(timeLeft - 3);
                    timeValues.Add(timeLeft - 2);
                    timeValues.Add(timeLeft - 1);
                    timeValues.Add(timeLeft);
                    timeValues.Add(timeLeft + 1);
                    firstText.text = UITools.FormatTimeSeconds(timeValues[0]);
                    secondText.text = UITools.FormatTimeSeconds(timeValues[1]);
                    thirdText.text = UITools.FormatTimeSeconds(timeValues[2]);
                    fourthText.text = UITools.FormatTimeSeconds(timeValues[3]);
                    fifthText.text = UITools.FormatTimeSeconds(timeValues[4]);
                    sixthText.text = UITools.FormatTimeSeconds(timeValues[5]);
                }
                else
                {
                    // At zero the button fades out over 0.3s and shrinks to nothing, and
                    // BringItBack restores it; every label shows zero meanwhile.
                    if(timeLeft == 0)
                    {
                        m_CanvasGroup.DOFade(0f, 0.3f);
                        gameObject.transform.DOScale(Vector3.zero, 0.4f).OnComplete(BringItBack);
                        timeValues[0] = timeLeft;
                        timeValues[1] = timeLeft;
                        timeValues[2] = timeLeft;
                        timeValues[3] = timeLeft;
                        timeValues[4] = timeLeft;
                        timeValues[5] = timeLeft;
                    }
                    else
                    {
                        // Same layout as the first fill, shifted by the new timeLeft, so the strip
                        // reads one second lower after each tick.
                        timeValues[0] = timeLeft - 4;
                        timeValues[1] = timeLeft - 3;
                        timeValues[2] = timeLeft - 2;
                        timeValues[3] = timeLeft - 1;
                        timeValues[4] = timeLeft;
                        timeValues[5] = timeLeft + 1;
                    }
                    firstText.text = UITools.FormatTimeSeconds(timeValues[0]);
                    secondText.text = UITools.FormatTimeSeconds(timeValues[1]);
                    thirdText.text = UITools.FormatTimeSeconds(timeValues[2]);
                    fourthText.text = UITools.FormatTimeSeconds(timeValues[3]);
                    fifthText.text = UITools.FormatTimeSeconds(timeValues[4]);
                    sixthText.text = UITools.FormatTimeSeconds(timeValues[5]);
                }
               
              
            }
        }      
    }

    public void OnClick()
    {
        switch(Singleton<SpinnerManager>.Instance.spinButtonState)
        {
            case SpinState.Active:
                // While Active, a click opens the free spinner through the manager.
                Singleton<SpinnerManager>.Instance.ShowFreeSpinner();
                break;
            case SpinState.Cooldown:
                // During cooldown, a click opens the progress menu with an empty argument array.
                MenuManager.Instance.Show<SpinProgressMenu>(new object[] { });
                break;
        }
    }
}
