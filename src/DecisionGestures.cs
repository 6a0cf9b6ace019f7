/*
 * Turns vertical touch or mouse drags into a bet amount on a chip slider. Start fixes the slider
 * bottom at the bottom chip and its top _sliderSize units above it. Update feeds each touch, or
 * the left mouse button as finger 10, into HandleTouch. A drag that rises past _moveTolerance
 * opens the bet UI, and UpdateBetIF then moves the chip. The chip's height fraction times the
 * decision panel player's stack gives chipBet, and UpdateChipStack redraws the chip column.
 * Nothing runs while show is false, and touches over UI objects are ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class DecisionGestures : MonoBehaviour 
{
    public DecisionButtonPanel decisionPanel;

    public Text output;
	public GameObject holder;
	public GameObject topChip;
	public GameObject bottomChip;
	public GameObject movingChip;
    public GameObject potChip;
	public GameObject halfPotChip;

	public Text betAmount;

	public GameObject testChip;

	[HideInInspector]
	public float chipBet;
	[HideInInspector]
	public bool selectedBet;
	[HideInInspector]
	public bool show;

	/// <summary>
	/// _startTouch and _betPos are both captured at Began; the chip height is _betPos plus the
	/// finger's vertical travel since then, so a new drag continues from where the chip already
	/// sits.
	/// </summary>
	private Vector3 _startTouch;
	private Vector3 _prevTouch;
	/// <summary>
	/// Total absolute vertical travel while a bet drag is active; below _moveTolerance at release,
	/// the gesture counts as a tap.
	/// </summary>
	private float movedY;
	private bool _betActive;

	private Vector3 _betMinPos;
	private Vector3 _betMaxPos;
	private Vector3 _betPos;

	private long _startTouchTime;
	private long _tapTime = 1100;
	private int _taps;

	private float _sliderSize = 4f;
	private float _moveTolerance = 0.1f;

	private bool _cardTouched;
	private GameObject cards;

	List<GameObject> testChips = new List<GameObject>();

	/// <summary>
	/// Set by BetButtonClicked so the next tap-like release keeps the bet UI open; HideBetIF
	/// consumes it once.
	/// </summary>
	private bool tempCheck;

	// Use this for initialization
	void Start () 
	{
		_betMinPos = bottomChip.transform.position;
		_betMaxPos = _betMinPos;
		_betMaxPos.y += this._sliderSize;

		_betPos = _betMinPos;

		topChip.transform.position = _betMaxPos;
		movingChip.transform.position = _betMinPos;

		movingChip.GetComponentInChildren<Text>().text = "0";
	}

    /// <summary>
    /// Places the pot and half-pot markers at the height matching their share of the stack.
    /// Example: stack 1000, pot 500, slider size 4 puts the pot chip 2 units above the minimum and
    /// the half-pot chip 1 unit above. A pot at or above the stack hides both markers and moves
    /// nothing.
    /// </summary>
    public void UpdateMinMax(PokerPlayerInfo playerInfo, float pot)
    {
        if(pot >= playerInfo.Stack)
        {
            potChip.SetActive(false);
            halfPotChip.SetActive(false);
            return;
        }

        potChip.SetActive(true);
        halfPotChip.SetActive(false);

        Vector3 pos = _betMinPos;
        float p = pot / playerInfo.Stack;
        pos.y = _betMinPos.y + this._sliderSize * p;
        potChip.transform.position = pos;

        pos = _betMinPos;
        p = (pot/2) / playerInfo.Stack;
        pos.y = _betMinPos.y + this._sliderSize * p;
        halfPotChip.transform.position = pos;
    }

	public void Show(bool active)
	{
		show = active;
	}

	public void TouchedCard()
	{
		if (!show) return;

		this._cardTouched = true;

		this.cards = (GameObject)Instantiate(Resources.Load("FoldedCards"));

		this.cards.transform.SetParent(GameObject.Find("Poker").transform, false);
		this.cards.transform.position = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if (!show) return ;

		foreach (Touch touch in Input.touches) 
		{
			HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
		}

		// Simulate touch events from mouse events
		if (Input.touchCount == 0) 
		{
			if (Input.GetMouseButtonDown(0)) 
			{
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
			}
			if (Input.GetMouseButton(0)) 
			{
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
			}
			if (Input.GetMouseButtonUp(0)) 
			{
				HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
			}
		}
	}

	void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase) 
	{
		if (!show) 
			return;

		if(GameManager.Instance.IsPointerOverUIObject())
			return;

		switch (touchPhase) 
		{
		case TouchPhase.Began:

			this._startTouch = touchPosition;
			this._prevTouch = _startTouch;
			this.movedY = 0;

			this._betPos = movingChip.transform.position;

			if (this._betActive)
			{
				this.UpdateBetIF(touchPosition);
			}

			break;

		case TouchPhase.Moved:

			if (this._cardTouched)
			{
				touchPosition.z = 0;
				this.cards.transform.position = touchPosition;	
			}

			// A bet opens only after the finger rises more than _moveTolerance above its start
			// point, and never while cards are being dragged.
			if (!_cardTouched && !this._betActive && this._startTouch.y + this._moveTolerance < touchPosition.y) 
			{
				this._betActive = true;
			}

			if (this._betActive)
			{
				this.UpdateBetIF(touchPosition);

				this.movedY += Mathf.Abs(this._prevTouch.y - touchPosition.y);
			}

			this._prevTouch = touchPosition;

			break;

		case TouchPhase.Ended:

			this._cardTouched = false;

			bool actionComplete = true;

			// A tap goes to HideBetIF, which either closes the bet UI or keeps it open right after
			// the bet button; _betPos then returns to the slider minimum.
			if (movedY < this._moveTolerance)
			{
				actionComplete = false;
			}

			if (!actionComplete)
			{
				this.HideBetIF();
				this._betPos = _betMinPos;
			}
			else
			{
				this._betPos = movingChip.transform.position;
			}

			break;
		
		}
	}

	private void UpdateBetIF(Vector3 touchPosition)
	{
		if (!this.holder.activeInHierarchy)
		{
			this.holder.SetActive(true);
		}

		this.selectedBet = true;
        decisionPanel.SelectedBet();

        // The height is clamped to the slider range. Example: _betPos at the minimum, finger 1
        // unit above its start, slider size 4: b is 0.25, and a 2000 stack gives chipBet 500.
        Vector3 pos = new Vector3(_betPos.x, this._betPos.y + (touchPosition.y - this._startTouch.y), 0) ;

		if (pos.y < this._betMinPos.y) 
		pos.y = this._betMinPos.y;
		if (pos.y > this._betMaxPos.y) 
			pos.y = this._betMaxPos.y;

		movingChip.transform.position = pos;

        float b = (pos.y - this._betMinPos.y)  / this._sliderSize;

        if (decisionPanel.pokerPlayer != null)
        {
            this.chipBet = Mathf.Round(b * decisionPanel.pokerPlayer.Stack);

            movingChip.GetComponentInChildren<Text>().text = this.chipBet.ToString();
        }

        UpdateChipStack(b);
	}

	/// <summary>
	/// Rebuilds the column from scratch: old chips are destroyed, then one chip per 0.12 units of
	/// filled slider is stacked up from the minimum. Example: betPerc 0.25 fills 1 unit, and 1 /
	/// 0.12 truncates to 8 chips. The moving chip is then moved to the last sibling so it draws on
	/// top.
	/// </summary>
	private void UpdateChipStack(float betPerc)
	{
		int cnt = this.testChips.Count;
		for (int i = 0; i < cnt; i++) 
		{
			Destroy(this.testChips[i]);
		}
		this.testChips = new List<GameObject>();

		if (betPerc == 0) return;

		float chipHeight = 0.12f;
		float availHeight = betPerc * this._sliderSize;

		int noOfChips = (int)(availHeight / chipHeight);
		for (int i = 0; i < noOfChips; i++) {
			GameObject temp = (GameObject)GameObject.Instantiate(this.testChip);
			temp.transform.SetParent(this.movingChip.transform.parent, false);
			Vector3 pos = this._betMinPos;
			pos.y += i * chipHeight;
			temp.transform.position = pos;

			this.testChips.Add(temp);
		}

		this.movingChip.transform.SetAsLastSibling();
	}

	/// <summary>
	/// Inverse of the drag mapping: 500 chips of a 2000 stack put the chip a quarter of the way up
	/// the slider.
	/// </summary>
	public void SetChipBet(float chips)
	{
		float p = chips / decisionPanel.pokerPlayer.Stack;
		float y = this._betMinPos.y + (this._sliderSize * p);
		Vector3 pos = new Vector3(_betPos.x, y, 0) ;

		movingChip.transform.position = pos;

        if (decisionPanel.pokerPlayer != null)
        {
            this.chipBet = chips;

            movingChip.GetComponentInChildren<Text>().text = this.chipBet.ToString();
        }

        UpdateChipStack(p);
	}

	private void HideBetIF()
	{
		if (this.tempCheck)
		{
			this.tempCheck = false;

			this._betPos = movingChip.transform.position;
			this._betActive = true;

			this.selectedBet = true;
			this.decisionPanel.SelectedBet();
		}
		else
		{
			holder.SetActive(false);
		
			this._betActive = false;

			this.selectedBet = false;
			this.decisionPanel.DeselectedBet();
		}
	}

	public void BetButtonClicked()
	{
		this.holder.SetActive(true);
		this.tempCheck = true;
	}

	public void Reset()
	{
		this.movingChip.transform.position = this._betMinPos;
		this.movingChip.GetComponentInChildren<Text>().text = "0";

		this.holder.SetActive(false);

		this._betActive = false;
		this.selectedBet = false;
		this.chipBet = 0;

		this.UpdateChipStack(0);
	}
}
