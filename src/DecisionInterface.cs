/*
 * Shows and drives the user's betting controls while it is their turn. ShowActiveButtons turns on
 * the fold, check and bet buttons, sets up the raise slider range, the call chip stack and the pot
 * marker, then animates the controls in. DeactivateButtons hides them again and clears the drag
 * state. While active, Update feeds touches, and the mouse as finger id 10, into HandleTouch. A
 * vertical drag on the raise area moves betIndicator between minSliderY and maxSliderY, and
 * RaiseValues maps that position to chipBet. The all-in and pot presets jump the indicator
 * straight to an exact chip amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DecisionInterface : MonoBehaviour
{
	// raise bar
	public Camera canvasCamera;
    public FoldButton foldButton;
    public CheckButton checkButton;
    public BetButton betButton;
    public SkipButton skipButton;
    public UserCards userCards;
    public GameObject callStack;
    public GameObject callStackChips;
    public GameObject raiseStack;
    public RectTransform pot;
    public BetSliderFicheStack betSliderFicheStack;
    public Text callAmount;
    public Text betAmount;
    public RectTransform foldTouchArea;
    public RectTransform raiseTouchArea;
    public RectTransform tapTouchArea;
    public GameObject betIndicator;
    /// <summary>
    /// Local Y range of the bet indicator; a fraction is measured from minSliderY (0) to maxSliderY
    /// (1) and passed to RaiseValues.
    /// </summary>
    public float minSliderY;
    public float maxSliderY;
    /// <summary>
    /// Replaces maxSliderY in Start when the safe area has an offset and the calendar is active.
    /// </summary>
    public float maxSliderYFixed;
    public RectTransform raiseBarParent;
    public RectTransform raiseBar;
    public RectTransform allInPreset;
    public UserInfoPanel userInfoPanel;

    [HideInInspector]
    public float chipBet;
    [SerializeField]
    private List<GameObject> m_raiseRings;

    private PokerPlayerInfo _playerInfo;
    private bool _active;

    private long _callChipAmount;
    private bool _startFold;
    private int _taps;
    private Vector3 _startFoldPos;
    private Vector3 _startTouchFoldPos;
    private Vector2 _startTouchRaisePos;

    private FicheStack m_callFicheStack;

    private bool _startTouchRaise;
    private bool _startTouchFold;
    /// <summary>
    /// False when the minimal bet already reaches the stack, so touches on the raise area start no
    /// drag.
    /// </summary>
    private bool _raiseChangeAllowed;
    /// <summary>
    /// Label spacing eases between this inspector value, captured in Start, and the 200 below while
    /// a long drag lasts.
    /// </summary>
    private float _minSpacingRaiseLabel;
    private float _maxSpacingRaiseLabel = 200;
    /// <summary>
    /// Counts the began event plus each moved event of the current raise drag; reset when the touch
    /// ends.
    /// </summary>
    private int _raiseTouchCount;

    private long _potAmount;
    private long _stackAmount;

    /// <summary>
    /// Index 0 is shown for a one-row call stack, index 1 for more rows.
    /// </summary>
    public List<GameObject> _chipsRings;
    public HorizontalLayoutGroup horizontalLayoutGroupRaiseLabel;

    private RaiseValues _raiseValues;

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // use this for initialization
    //
    void Start()
    {
        _active = false;
        _raiseValues = new RaiseValues();
        // Captured before any easing, so Update always returns the spacing to this value.
        _minSpacingRaiseLabel = horizontalLayoutGroupRaiseLabel.spacing;
        DeactivateButtons();
        skipButton.gameObject.SetActive(false);

        // With a zero safe-area offset the default maxSliderY is kept; otherwise an active
        // calendar switches the slider top to maxSliderYFixed.
        var safeArea = SafeAreaManager.Instance.SafeArea;
        if (safeArea.x == 0 && SafeAreaManager.Instance.SafeArea.y == 0)
        {
            return;
        }
        else
        {
            if (CalendarManager.Instance.IsCalendarActive())
            {
                maxSliderY = maxSliderYFixed;
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // called when it is the user's turn to act.
    //
    public void ShowActiveButtons(List<PokerAction> actions, PokerPlayerInfo playerInfo, long bb, long minimalBet, long call, long potAmount)
    {
        // Raise bar height and the all-in preset follow maxSliderY, so they stay aligned when
        // Start changed it.
        raiseBar.sizeDelta = new Vector2(raiseBar.sizeDelta.x, maxSliderY + 100);
        allInPreset.anchoredPosition = new Vector2(allInPreset.anchoredPosition.x, maxSliderY);

		_active = true;

        _potAmount = potAmount;
        _stackAmount = playerInfo.Stack;

        // Clamp to the stack, e.g. minimalBet 500 with stack 300 becomes 300, which then takes the
        // all-in branch below.
        if (minimalBet > playerInfo.Stack)
        {
            minimalBet = playerInfo.Stack;
        }

        _callChipAmount = call;
        _playerInfo = playerInfo;

        skipButton.gameObject.SetActive(false);
        // With nothing to call the stack is not touched here and stays as DeactivateButtons left
        // it.
        if (call > 0)
        {
            callStack.SetActive(true);
        }

        raiseStack.SetActive(true);

        betSliderFicheStack.gameObject.SetActive(true);

        // Slider chip stack and raise steps both get the range from minimalBet to the full stack.
        betSliderFicheStack.Init(minimalBet, playerInfo.Stack);
        _raiseValues.CreateSteps(bb, minimalBet, playerInfo.Stack);

        FichesCalculator.GetCallStackData(call);
        FichesCalculator.GetCallStackData(playerInfo.Stack);

        foldButton.ActivateButton(actions);
        checkButton.ActivateButton(actions, call);

        betButton.ActivateButton(actions);

        chipBet = minimalBet;
        betAmount.text = UITools.ShortFormatNumber(minimalBet, true, 10000, 3);
        callAmount.text = UITools.ShortFormatNumber(call, true, 1000, 3);

        // The only legal bet is all-in, so the indicator sits at the top and dragging is disabled.
        if (minimalBet >= _playerInfo.Stack)
        {
            betIndicator.GetComponent<RectTransform>().anchoredPosition = new Vector2(betIndicator.GetComponent<RectTransform>().anchoredPosition.x, maxSliderY);
            betButton.ShowAllIn(true);
            _raiseChangeAllowed = false;
        }
        else
        {
            betIndicator.GetComponent<RectTransform>().anchoredPosition = new Vector2(betIndicator.GetComponent<RectTransform>().anchoredPosition.x, minSliderY);
            _raiseChangeAllowed = true;
        }

        var perc = 0.0f;
        {
            // The call chip stack is spawned on the first turn and only revalued on later ones.
            if (m_callFicheStack == null)
            {
                m_callFicheStack = FicheManager.Instance.SpawnFicheStack(_callChipAmount, callStackChips.transform, 10, 2, true).GetComponent<FicheStack>();
            }
            else
            {
                m_callFicheStack.SetStackValue(FichesCalculator.GetCallStackData(_callChipAmount));
            }
        }

        // Needs betSliderFicheStack.Init above, since it reads usedRows.
        UpdateRaiseRings();

        if (m_callFicheStack.GetRowsInUse() > 1)
        {
            _chipsRings[0].gameObject.SetActive(false);
            _chipsRings[1].gameObject.SetActive(true);
        }
        else
        {
            _chipsRings[0].gameObject.SetActive(true);
            _chipsRings[1].gameObject.SetActive(false);
        }

        // A pot at or above the stack would fall at or past the all-in end, so its marker is
        // hidden.
        if (potAmount >= playerInfo.Stack)
        {
            pot.gameObject.SetActive(false);
        }
        else
        {
            // Pot marker position: RaiseValues fraction capped at 1, then scaled onto the bar;
            // e.g. min 0, max 600 and perc 0.5 give posY 300.
            perc = _raiseValues.GetPerc(potAmount);
            if (perc > 1.0f)
            {
                perc = 1.0f;
            }
            float posY = perc * (float)(maxSliderY - minSliderY) + minSliderY;
            pot.anchoredPosition = new Vector2(pot.anchoredPosition.x, posY);
            // Hidden within 60 units of either end; e.g. with max 600 a posY of 550 gives 610 >=
            // 600 and hides it.
            if (pot.anchoredPosition.y - 60 <= minSliderY || pot.anchoredPosition.y + 60 >= maxSliderY)
            {
                pot.gameObject.SetActive(false);
            }
            else
            {
                pot.gameObject.SetActive(true);
            }
        }

        // Staggered delays let the controls appear from left to right in three waves.
        AnimateButton(foldButton.GetComponent<RectTransform>());
        AnimateButton(checkButton.GetComponent<RectTransform>(), 0.05f);
        AnimateButton(betButton.GetComponent<RectTransform>(), 0.05f);
        AnimateButton(callStack.GetComponent<RectTransform>(), 0.1f);
        AnimateButton(raiseStack.GetComponent<RectTransform>(), 0.1f);
    }

    public void ShowSkipButton()
    {
        // Shown separately from ShowActiveButtons, which hides it; DeactivateButtons leaves it
        // alone.
        skipButton.gameObject.SetActive(true);
        AnimateButton(skipButton.GetComponent<RectTransform>(), 0.5f);
    }

    public void HideSkipButton()
    {
        skipButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops the control 20 units and makes it transparent, then tweens it back up over 0.2 s and
    /// fades it in over 0.25 s after the delay; each animated control must carry a CanvasGroup.
    /// </summary>
    private void AnimateButton(RectTransform button, float delay = 0f)
    {
        float yPos = button.anchoredPosition.y;
        button.anchoredPosition = new Vector2(button.anchoredPosition.x, yPos - 20);
        button.DOAnchorPosY(yPos, 0.2f).SetDelay(delay);
        CanvasGroup buttonCanvasGroup = button.GetComponent<CanvasGroup>();
        buttonCanvasGroup.alpha = 0;
        buttonCanvasGroup.DOFade(1, 0.25f).SetDelay(delay);
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // called when it is not the user's turn anymore.
    //
    public void DeactivateButtons()
    {
        // Also stops Update from reading input until the next ShowActiveButtons.
        _active = false;
        betButton.gameObject.SetActive(false);
        foldButton.gameObject.SetActive(false);
        checkButton.gameObject.SetActive(false);
        callStack.SetActive(false);
        raiseStack.SetActive(false);

        betSliderFicheStack.gameObject.SetActive(false);
        betSliderFicheStack.Reset();

        // Clearing drag flags keeps a touch still held after the turn from moving the slider on
        // the next turn.
        _startTouchRaise = false;
        _startTouchFold = false;
        _startTouchRaisePos = Vector3.zero;
        _startTouchFoldPos = Vector3.zero;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // execute update steps for touch handling.
    //
    void Update()
    {
        // No input is handled while it is not the user's turn.
        if (!_active)
        {
            return;
        }

        foreach (Touch t in Input.touches)
        {
            HandleTouch(t.fingerId, t.position, t.phase);
        }

        // Mouse is read only without touches; on the press frame both Began and Moved are sent,
        // and Moved then adds a zero delta.
        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Began);
            }

            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Moved);
            }

            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Ended);
            }
        }

        // expand spacing for raise label
        var targetSpacing = _minSpacingRaiseLabel;
        // After more than five raise events in one drag the label spacing grows toward 200.
        if (_raiseTouchCount > 5)
        {
            targetSpacing = _maxSpacingRaiseLabel;
        }

        // Eases spacing each frame; at 60 fps the factor is 20/60, so about a third of the gap
        // closes per frame.
        horizontalLayoutGroupRaiseLabel.spacing = Mathf.Lerp(horizontalLayoutGroupRaiseLabel.spacing, targetSpacing, Time.deltaTime * 20);
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // handle a touch event
    //
    private void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {   
        Vector2 localTouch = Vector2.zero;
        Vector2 localPosInTouchArea = Vector2.zero;
        switch (touchPhase)
        {
            case TouchPhase.Began:

                // An open menu swallows new touches, so no drag can start under it.
                if (MenuManager.Instance.IsMenuOpen)
                {
                    return;
                }

                localTouch = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this.raiseBarParent, touchPosition, null, out localTouch);
                // Drag origin in raise bar space; UpdateIFScreenPos moves the indicator by the
                // change from this point.
                _startTouchRaisePos = localTouch;

                _startTouchFoldPos = touchPosition;

                localPosInTouchArea = Vector2.zero;
                Vector2 localPosInTouchAreaRaise = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this.foldTouchArea, touchPosition, null, out localPosInTouchArea);
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this.raiseTouchArea, touchPosition, null, out localPosInTouchAreaRaise);

                var ftaRect = this.foldTouchArea.rect;
                // The fold area takes priority, so a touch inside it never starts a raise drag
                // even if it also lies in the raise area.
                if (ftaRect.Contains(localPosInTouchArea))
                {
                } 
                else if (raiseTouchArea.rect.Contains(localPosInTouchAreaRaise) && _raiseChangeAllowed)
                {
                   _startTouchRaise = true;
                    _raiseTouchCount++;
                }

                break;

            case TouchPhase.Moved:

                // Only a drag that began in the raise area moves the indicator.
                if (_startTouchRaise)
                {
                    localTouch = Vector2.zero;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(this.raiseBarParent, touchPosition, null, out localTouch);
                    UpdateIFScreenPos(localTouch);
                    _raiseTouchCount++;
                }

                if (_startTouchFold && _startFold == false)
                {
                    _startFold = true;
                    _startFoldPos = touchPosition;
                    userCards.FoldCards(false);
                    userInfoPanel.handResult.gameObject.SetActive(false);
                }
                break;

            case TouchPhase.Ended:
                // Any touch or mouse release ends the drag and resets the spacing counter.
                _startTouchRaise = false;
                _startTouchFold = false;
                _raiseTouchCount = 0;
                break;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // shows the tap feedback at the given touch position.
    //
    private void ShowTapFeedback(Vector3 touchPosition)
    {
        Vector2 localPosInCanvas = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.GetComponent<RectTransform>(), touchPosition, null, out localPosInCanvas);

        // Loads the TapFeedback prefab from Resources and places it at the touch point in this
        // object's local space.
        var tapFeedback = Instantiate(Resources.Load("TapFeedback") as GameObject);
        tapFeedback.transform.SetParent(this.transform, false);

        tapFeedback.GetComponent<RectTransform>().anchoredPosition = localPosInCanvas;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //
    // update betIndicator position.
    // UI coordinates
    //
    private void UpdateIFScreenPos(Vector2 localTouch)
    {
        // Relative drag: the indicator moves by the finger's Y change since the last event, not to
        // the finger position.
        var deltaY = localTouch.y - _startTouchRaisePos.y;

        Vector2 pos = betIndicator.GetComponent<RectTransform>().anchoredPosition;
        pos.y += deltaY;

        if (pos.y < minSliderY)
        {
            pos.y = minSliderY;
        }

        if (pos.y > maxSliderY)
        {
            pos.y = maxSliderY;
        }

        betIndicator.GetComponent<RectTransform>().anchoredPosition = pos;

        var oldChipBet = chipBet;
        // Slider fraction, e.g. min 100, max 700 and pos 400 give 0.5, which RaiseValues turns
        // into a chip amount.
        var perc = (pos.y - minSliderY) / (maxSliderY - minSliderY);
        chipBet = _raiseValues.GetRaiseValue(perc);

        // The chip sound plays only when the step actually changes, not on every pixel of
        // movement.
        if (oldChipBet != chipBet)
        {
            SoundManager.Instance.PlaySound("RaiseBarChips");
        }

        betAmount.text = UITools.ShortFormatNumber((long)chipBet, true, 10000, 4);

        betSliderFicheStack.UpdateFicheStack(perc);

        UpdateRaiseRings();
        // The bet button switches to all-in once the selected bet reaches the stack.
        betButton.ShowAllIn(chipBet >= _playerInfo.Stack);

        // Moving the origin makes the next move add only new movement.
        _startTouchRaisePos = localTouch;
    }

    /// <summary>
    /// Like a drag update, but sets the exact chipsAmount instead of looking it up from the
    /// position.
    /// </summary>
    private void UpdateIFToPos(Vector2 pos, long chipsAmount)
    {
        Vector2 newPos = betIndicator.GetComponent<RectTransform>().anchoredPosition;
        newPos.y = pos.y;

        if (newPos.y < minSliderY)
        {
            newPos.y = minSliderY;
        }

        if (newPos.y > maxSliderY)
        {
            newPos.y = maxSliderY;
        }

        // The fraction still drives the chip stack graphic even though the chip amount is given
        // directly.
        var perc = (newPos.y - minSliderY) / (maxSliderY - minSliderY);

        betIndicator.GetComponent<RectTransform>().anchoredPosition = newPos;

        var oldChipBet = chipBet;
        chipBet = chipsAmount;

        if (oldChipBet != chipBet)
        {
            SoundManager.Instance.PlaySound("RaiseBarChips");
        }

        betAmount.text = UITools.ShortFormatNumber((long)chipBet, true, 10000, 3);

        betSliderFicheStack.UpdateFicheStack(perc);

        UpdateRaiseRings();
        
        betButton.ShowAllIn(chipBet >= _playerInfo.Stack);

        _startTouchRaisePos = pos;
    }

    public void AllInPresetClicked()
    {
        // Only the Y part is used; the indicator keeps its own X.
        var pos = new Vector2(0, maxSliderY);
        UpdateIFToPos(pos, _stackAmount);
    }

    public void PotPresetClicked()
    {
        // Only when the marker is visible, which ShowActiveButtons decides from the pot's position
        // on the bar.
        if (pot.gameObject.activeInHierarchy)
        {
           var pos = new Vector2(0, pot.anchoredPosition.y);
           UpdateIFToPos(pos, _potAmount);
        }
    }

    public void UpdateRaiseRings()
    {
        // SetActive is called only when a ring's state differs from the target, so unchanged rings
        // are left alone.
        for (var i = 0; i < m_raiseRings.Count; i++)
        {
            if (i < betSliderFicheStack.usedRows)
            {
                if (m_raiseRings[i].activeSelf == false)
                {
                    m_raiseRings[i].SetActive(true);
                }
            }
            else
            {
                if (m_raiseRings[i].activeSelf == true)
                {
                    m_raiseRings[i].SetActive(false);
                }
            }
        }
    }
}
