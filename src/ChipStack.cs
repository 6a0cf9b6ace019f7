/*
 * Builds and maintains a UI pile of chip images split across several rows and animates each new
 * chip dropping into place. Create builds the rows and sets their capacities, and the Add methods
 * then pick a row and start a MoveChipToRow coroutine for each chip. A chip that fits is
 * registered in its row at once, while a chip arriving at a full row waits in the merge list until
 * it lands and is then merged into a chip already in that row. The rows, the running chip count
 * and the undo list are kept in step by AddChipToRow and RemoveChipFromRow, which every add or
 * remove path goes through. Row positions come from the layout in ChipStackManager that matches
 * the current row count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ChipStack : MonoBehaviour {

	/// <summary>
	/// Row that unsorted single-chip adds go to; it advances when that row fills and steps back
	/// when a removal empties it.
	/// </summary>
	[SerializeField] private int _indexOfActiveRow;
	[SerializeField] private bool _useXOffsets;
	/// <summary>
	/// Count of chips registered in rows, raised and lowered only by AddChipToRow and
	/// RemoveChipFromRow.
	/// </summary>
	[SerializeField] private uint _currentChipsInStack;
	
	[SerializeField] [HideInInspector] private List<ChipRow> _chipRows = new List<ChipRow>();
	[SerializeField] [HideInInspector] private List<int> _amountOfChipsPerRow = new List<int>();
	[SerializeField] [HideInInspector] [Range(0, 20)] private uint _startAmountOfChipRows = 2;
	[SerializeField] [HideInInspector] [Range(10, 80)] private uint _maxChipsInStack = 10;

	[SerializeField] [HideInInspector] private uint _amountOfPrespawnedChips = 0;

	[SerializeField] [HideInInspector] private bool _animatePrespawnedChips;
	
	[SerializeField] [HideInInspector] private float _chipDropHeight = 200;
	[SerializeField] [HideInInspector] private float _offsetX = 2;
	[SerializeField] [HideInInspector] private float _offsetY = 9;
	[SerializeField] [HideInInspector] private float _minXoffsetDifference = .75f;
	[SerializeField] [HideInInspector] private float _chipFallSpeed = 1500;

	/// <summary>
	/// Chips that reached a full row and are waiting to land so they can be merged into a chip of
	/// that row.
	/// </summary>
	[SerializeField] [HideInInspector] private List<Chip> _chipsToMerge = new List<Chip>();
	/// <summary>
	/// Every chip currently registered in a row, in the order it was added, so the last entry is
	/// the most recent chip.
	/// </summary>
	[SerializeField] [HideInInspector] private List<Chip> _chipsToUndo = new List<Chip>();

	[SerializeField] private bool _stackIsSorted;

	/// <summary>
	/// Size a falling chip starts at before it grows to full scale.
	/// </summary>
	private Vector3 _startScaleOfChips = new Vector3(0.19f, 0.19f, 1);

	private bool _dynamicChipRows;
	/// <summary>
	/// Set in Create to the number of row layouts ChipStackManager offers, which caps how many rows
	/// dynamic mode may add.
	/// </summary>
	[Range(0, 10)] private int _maxChipRows;

	/// <summary>
	/// Set by OnDestroy so that coroutines still running skip their merge step.
	/// </summary>
	private bool _destroyed;

	/// <summary>
	/// These settings are read by Create, so they only shape the stack when set before it runs;
	/// this overload also sets how many chips are prespawned and whether they animate.
	/// </summary>
	internal void Init(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInStack, 
		bool stackIsSortedByChipTypes, bool useXOffsets, bool stackHasParticleEffects, 
		uint amountOfPrespawnedChips, bool animatePrespawnedChips) {

		_startAmountOfChipRows = startAmountOfChipRows;
		_dynamicChipRows = dynamicChipRows;
		_maxChipsInStack = maxChipsInStack;
		_stackIsSorted = stackIsSortedByChipTypes;
		_useXOffsets = useXOffsets;
		_amountOfPrespawnedChips = amountOfPrespawnedChips;
		_animatePrespawnedChips = animatePrespawnedChips;
	}
		
	internal void Init(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInStack, 
		bool stackIsSortedByChipTypes, bool useXOffsets, bool stackHasParticleEffects) {

		_startAmountOfChipRows = startAmountOfChipRows;
		_dynamicChipRows = dynamicChipRows;
		_maxChipsInStack = maxChipsInStack;
		_stackIsSorted = stackIsSortedByChipTypes;
		_useXOffsets = useXOffsets;	
	}

	internal void Init(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInStack, 
		bool stackIsSortedByChipTypes, bool useXOffsets) {

		_startAmountOfChipRows = startAmountOfChipRows;
		_dynamicChipRows = dynamicChipRows;
		_maxChipsInStack = maxChipsInStack;
		_stackIsSorted = stackIsSortedByChipTypes;
		_useXOffsets = useXOffsets;	
	}

	/// <summary>
	/// Rows are built without animation, then each row gets a capacity, then any prespawned chips
	/// are added through the normal add path.
	/// </summary>
	public void Create(bool useDiffRowHeight = false) {
		_maxChipRows = ChipStackManager.Instance.chipRowPositions.Count;
		AddRowToStack(_startAmountOfChipRows, false);
		UpdateSelectedChipRow();

		float[] perc = new float[_startAmountOfChipRows];
		float totalHeight = 0;

		// Weighted capacities give earlier rows more room; with 2 rows and 10 max chips the
		// weights are 200 and 100 of 300, so row 0 holds round(6.67) = 7 and row 1 holds
		// round(3.33) = 3.
		if(useDiffRowHeight) {
			for(int i = (int)_startAmountOfChipRows; i > 0; i--) {
				_amountOfChipsPerRow.Add(i*100);
				totalHeight += i*100;
			}

			for(int i = 0; i < _startAmountOfChipRows; i++) {
				perc[i] = _amountOfChipsPerRow[i] / totalHeight;
			}

			for(int i = 0; i < _chipRows.Count; i++) {
				_chipRows[i].MaxChipsInRow = (uint)Mathf.RoundToInt(_maxChipsInStack * perc[i]);
			}
		} else {
			// Without weighting every row can hold the whole stack maximum.
			for(int i = 0; i < _chipRows.Count; i++) {
				_chipRows[i].MaxChipsInRow = _maxChipsInStack;
			}
		}

		for(int i = 0; i < _amountOfPrespawnedChips; i++) {
			AddNewChipToStack(_animatePrespawnedChips);
		}
	}

	/// <summary>
	/// Works out where the chip should land, registers it in the row or queues it for merging, then
	/// drops it from above that spot while it fades and grows in, and finally tries the merges for
	/// that row.
	/// </summary>
	private IEnumerator MoveChipToRow(ChipRow targetChipRow, bool animateMovement, Chip c) {
		if(_destroyed) {
			yield return null;
		}

		// A null chip means a fresh chip of value index 0 is spawned.
		Chip newChip = c != null ? c : ChipManager.Instance.SpawnChip(0);
		Chip previousChip = null;

		RectTransform newChipRect = null;
		Image newChipImage = null;

		Vector3 targetScale = Vector3.one;

		// The new chip starts at the height of the current top chip; CalcTargetPosOffsets later
		// raises it by one step.
		if(targetChipRow.Chips.Count > 1) {
			previousChip = targetChipRow.Chips[targetChipRow.Chips.Count - 1];
			newChip.TargetPosition = new Vector3(0, previousChip.TargetPosition.y, 0);
		} else {
			newChip.TargetPosition = Vector3.zero;
		}

		// Registration happens before the first yield, so when several coroutines are started in
		// one frame each later row choice already sees this chip.
		if(targetChipRow.Chips.Count < targetChipRow.MaxChipsInRow) {
			AddChipToRow(newChip, targetChipRow);
			if(targetChipRow.Chips.Count > 1) {
				newChip.TargetPosition = CalcTargetPosOffsets(newChip.TargetPosition, targetChipRow);
			}
		} else {
			_chipsToMerge.Add(newChip);
		}
		
		newChipRect = newChip.GetComponent<RectTransform>();
		newChipRect.SetParent(targetChipRow.transform, true);
		newChipRect.localScale = _startScaleOfChips;
		// The chip starts _chipDropHeight above its landing spot, fully transparent.
		newChipRect.anchoredPosition3D = new Vector3(0, newChip.TargetPosition.y + _chipDropHeight, 0);

		newChipImage = newChip.GetComponent<Image>();
		Color alphaColor = Color.white;
		alphaColor.a = 0;
		newChipImage.color = alphaColor;

		if(animateMovement) {
			float normalizedDistance = 0;
			float distance = Vector2.Distance(newChipRect.anchoredPosition, newChip.TargetPosition);
			float speed = _chipFallSpeed;

			// MoveTowards never overshoots, so the loop ends once the chip reaches its target
			// exactly.
			while(newChipRect.anchoredPosition != newChip.TargetPosition) {
				newChipRect.anchoredPosition = (Vector2)Vector3.MoveTowards(newChipRect.anchoredPosition3D, newChip.TargetPosition, Time.deltaTime * speed);
				normalizedDistance = 1 - Vector2.Distance(newChipRect.anchoredPosition, newChip.TargetPosition)/distance;
				// Speed grows as the chip closes in; with a fall speed of 1500, halfway down and a
				// 0.016 s frame, it becomes 1500 + 0.5 / 0.016 * 2 = 1562.5 units per second.
				speed = _chipFallSpeed + (normalizedDistance / Time.deltaTime) * 2;

				// Scale is reset every frame, so the Lerp makes the scale equal the fraction of
				// the fall already covered.
				newChipRect.localScale = Vector3.zero;
				newChipRect.localScale = Vector2.Lerp(newChipRect.localScale, targetScale, normalizedDistance);
				alphaColor.a = Mathf.Lerp(alphaColor.a, 1, normalizedDistance);
				newChipImage.color = alphaColor;
				yield return null;
			}
		} else {
			newChipRect.anchoredPosition = newChip.TargetPosition;
			newChipRect.localScale = targetScale;
			alphaColor.a = 1;
			newChipImage.color = alphaColor;
		}

		// Runs after the chip has landed, in both the animated and the instant path.
		OnChipAnimDone(targetChipRow);
	}

	private void OnChipAnimDone(ChipRow cRow) {
		if(_destroyed) {
			return;
		}
		
		// Goes backwards because MergeChipInRow removes entries from _chipsToMerge while the loop
		// is running.
		for(int i = _chipsToMerge.Count - 1; i >= 0; i--) { //backwards order 
			// Only queued chips that belong to this row and have reached their target are merged;
			// the others wait for a later landing in their own row.
			if(_chipsToMerge[i].transform.parent == cRow.transform && _chipsToMerge[i].GetComponent<RectTransform>().anchoredPosition == _chipsToMerge[i].TargetPosition) {
				MergeChipInRow(cRow, _chipsToMerge[i]);
			}
		}
	}

	/// <summary>
	/// Each chip sits _offsetY higher than the one below it, so the first chip lands at 0, the
	/// second at 9 and the third at 18 with the default offset of 9.
	/// </summary>
	private Vector2 CalcTargetPosOffsets(Vector2 targetPosition, ChipRow targetChipRow) {
		if(_useXOffsets) {
			float xOffset = UnityEngine.Random.Range(-_offsetX, _offsetX);
			// Index Count-2 is the chip below, because the new chip was already added to the row
			// before this runs.
			float previousXOffset = targetChipRow.Chips[targetChipRow.Chips.Count-2].TargetPosition.x;

			// When the random shift lies too close to the previous one, a new shift is drawn
			// between the previous offset and one of the outer limits.
			if(Mathf.Abs(xOffset)-previousXOffset < _minXoffsetDifference) {
				if(previousXOffset > 0) {
					xOffset = UnityEngine.Random.Range(previousXOffset, -_offsetX);
				} else {
					xOffset = UnityEngine.Random.Range(previousXOffset, _offsetX);
				}
			}

			return new Vector2(targetPosition.x + xOffset, targetPosition.y + _offsetY);
		} else {
			return new Vector2(targetPosition.x, targetPosition.y + _offsetY);
		}
	}

	public void AddNewChipToStack(bool animateChip) {
		// Always starts a freshly spawned chip in the active row, without checking whether that
		// row is full.
		StartCoroutine(MoveChipToRow(_chipRows[_indexOfActiveRow], animateChip, null));
	}

	/// <summary>
	/// A stackIndex of -1 keeps the current active row; any other value replaces it first.
	/// </summary>
	public void AddChipToStack(Chip c, bool animateChip, int stackIndex = -1) {
		if(stackIndex != -1) {
			_indexOfActiveRow = stackIndex;
		}
		if(_indexOfActiveRow >= _chipRows.Count) {Debug.Log("AddChipToStack; NOT ENOUGH ROWS!!! _indexOfActiveRow:"+_indexOfActiveRow+", _chipRows.Count:"+_chipRows.Count);}
		ChipRow targetRow = _chipRows[_indexOfActiveRow];

		// A sorted stack ignores the active row and picks the row that holds this chip's value
		// index.
		if(_stackIsSorted) {
			targetRow = GetSortedRowOfType((ChipManager.Instance.GetChipValueIndex(c.ChipValue)));
		} else if(targetRow.Chips.Count >= targetRow.MaxChipsInRow && _currentChipsInStack < _maxChipsInStack) {
			UpdateSelectedChipRow();
			targetRow = _chipRows[_indexOfActiveRow];
		}

		StartCoroutine(MoveChipToRow(targetRow, animateChip, c));
	}

	/// <summary>
	/// Unsorted chips are spread by giving each one the row with the fewest chips, which is counted
	/// again for every chip.
	/// </summary>
	public void AddListOfChipsToStack(List<Chip> chips, bool animateChips) {
		if(_stackIsSorted) {
			for(int i = 0; i < chips.Count; i++) {
				StartCoroutine(MoveChipToRow(GetSortedRowOfType(ChipManager.Instance.GetChipValueIndex(chips[i].ChipValue)), animateChips, chips[i]));
			}
		} else {
			for(int i = 0; i < chips.Count; i++) {
				StartCoroutine(MoveChipToRow(GetRowWithLeastChips(), animateChips, chips[i]));
			}
		}
	}

	/// <summary>
	/// Removing a chip despawns it; an emptied row pulls the active index back one row, and in
	/// dynamic mode any emptied row other than the first is destroyed and the remaining rows are
	/// laid out again.
	/// </summary>
	public void RemoveChipFromStack(Chip chip) {
		for(int i = 0; i < _chipRows.Count; i++) {
			if(_chipRows[i].Chips.Contains(chip)) {
				RemoveChipFromRow(chip, _chipRows[i]);

				if(_chipRows[i].Chips.Count <= 0 && _indexOfActiveRow > 0) {
					_indexOfActiveRow -= 1;
				}

				if(!_dynamicChipRows) {return;}
				if(_chipRows[i].RowIndex == 0) {return;}

				if(_chipRows[i].Chips.Count <= 0) {
					RemoveRowFromStack(_chipRows[i]);
					RepositionRowsInStack(true);
				}
			}
		}
	}

	/// <summary>
	/// Lowers the value of the highest-valued chip in the stack by the value at the given index,
	/// then refreshes its sprite and name to match the new value.
	/// </summary>
	public void SubtractChipValueFromStack(int chipValueIndex) {
		int valueOfChip = ChipManager.Instance.chipValues[chipValueIndex];

		Chip chip = null;
		chip = GetMostValuedChipFromStack();

		if(chip == null) {
			return;
		}

		chip.ChipValue -= valueOfChip;
		ChipManager.Instance.SetSprite(chip);	
		ChipManager.Instance.SetName(chip);
	}

	////// ROWS ////////////////////
	private void AddRowToStack(uint amountOfRowsToAdd, bool animate = true) {
		// Each new row is named and indexed by its position in the list, which is also the layout
		// spot it is moved to.
		int index = 0;
		int highestIndex = (_chipRows.Count + (int)amountOfRowsToAdd);

		if(highestIndex > 10) {
			highestIndex = 10;
		}

		for(uint i = 0; i < amountOfRowsToAdd; i++) {
			index = _chipRows.Count;

			GameObject go = new GameObject("ChipRow_"+index, typeof(RectTransform));
			ChipRow cr = go.AddComponent<ChipRow>();

			go.transform.SetParent(gameObject.transform, false);
			cr.RowIndex = index;
			_chipRows.Add(cr);
		}

		// Every row is placed again because the layout depends on the total row count.
		RepositionRowsInStack(animate);
	}

	/// <summary>
	/// Gives each row a fresh particle object from MenuManager, destroying any it already had, and
	/// sets its path.
	/// </summary>
	public void AddParticlesToRows() {
			for(int i = 0; i < _chipRows.Count; i++) {
			if(_chipRows[i].particles != null) { Destroy(_chipRows[i].particles.gameObject); }

			GameObject go = Instantiate(MenuManager.Instance.chipParticles.gameObject, _chipRows[i].transform) as GameObject;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			_chipRows[i].particles = go.GetComponent<MoveParticlesComp>();
			_chipRows[i].particles.path = MenuManager.Instance.chipParticlesPath;
		}
	}

	/// <summary>
	/// Splits the total evenly by integer division, so 1000 over 3 rows sends 333 per row and the
	/// remaining 1 is not sent.
	/// </summary>
	public void MoveParticles(ParticleTarget target, long totalAmount) {
		for(int i = 0; i < _chipRows.Count; i++) {
			_chipRows[i].particles.MoveParticles(target, totalAmount / _chipRows.Count);
		}
	}

	/// <summary>
	/// Tweens on the row are stopped before it is destroyed, and the rows left are renumbered so
	/// RowIndex stays equal to list position.
	/// </summary>
	private void RemoveRowFromStack(ChipRow chipRow) {
		RectTransform crRect = chipRow.GetComponent<RectTransform>();

		if(DOTween.IsTweening(crRect)) {
			DOTween.Kill(crRect);
		}

		_chipRows.Remove(chipRow);
		for(int j = 0; j < _chipRows.Count; j++) {
			_chipRows[j].RowIndex = j;
		}
		Destroy(chipRow.gameObject);
	}

	/// <summary>
	/// Layout entry Count-1 holds the spots for that many rows, so with 3 rows each row moves to
	/// chipRowPositions[2].spots[RowIndex], tweened over 0.5 s when animated.
	/// </summary>
	private void RepositionRowsInStack(bool animate = true) {
		RectTransform r = null;
		float animTime = .5f;

		for(int i = 0; i < _chipRows.Count; i++) {
			r = _chipRows[i].GetComponent<RectTransform>();
			if(r != null) {
				if(animate) {
					r.DOAnchorPos(ChipStackManager.Instance.chipRowPositions[_chipRows.Count - 1].spots[_chipRows[i].RowIndex].anchoredPosition, animTime, false);
				} else {
					r.anchoredPosition = ChipStackManager.Instance.chipRowPositions[_chipRows.Count - 1].spots[_chipRows[i].RowIndex].anchoredPosition;
				}
			}
		}
	}

	//////////////////////////////
	private void AddChipToRow(Chip chip, ChipRow chipRow) {
		chipRow.Chips.Add(chip);
		_chipsToUndo.Add(chip);

		chipRow.ChipRowValue += chip.ChipValue;
		_currentChipsInStack++;
	}

	/// <summary>
	/// Reverses AddChipToRow and also returns the chip to ChipManager.
	/// </summary>
	private void RemoveChipFromRow(Chip chip, ChipRow chipRow) {
		chipRow.Chips.Remove(chip);
		_chipsToUndo.Remove(chip);

		chipRow.ChipRowValue -= chip.ChipValue;
		ChipManager.Instance.DespawnChip(chip);
		_currentChipsInStack--;
	}

	/// <summary>
	/// Both loops run backwards so removals never shift entries that are still to be visited.
	/// </summary>
	public void RemoveAllChips() {
		int rowCount = _chipRows.Count;

		for(int i = rowCount - 1; i >= 0; i--) {
			int chipCount = _chipRows[i].Chips.Count;
			for(int j = chipCount - 1; j >= 0; j--) {
				if(_chipRows[i] != null && _chipRows[i].Chips[j] != null) {
					RemoveChipFromRow(_chipRows[i].Chips[j], _chipRows[i]);
				}
			}
		}
	}

	////// CHECKS ////////////////////

	public void UpdateSelectedChipRow() {
		// Moves the active row on by one when it is full, wrapping back to row 0 after the last
		// row.
		if(_chipRows[_indexOfActiveRow] == null) {
			_indexOfActiveRow = 0;
			return;
		}

		if(_chipRows[_indexOfActiveRow].AmountOfChipsInRow >= _chipRows[_indexOfActiveRow].MaxChipsInRow) {
			if(_indexOfActiveRow < _chipRows.Count - 1) {
				_indexOfActiveRow += 1;
			} else {
				_indexOfActiveRow = 0;
			}
		}
	}

	//CALCULATES CHIPS TO UPGRADE
	private void MergeChipInRow(ChipRow cRow, Chip newChip) {
		Chip c = GetChipClosestToUpgrade(cRow, newChip);

		if(c != null) {
			c = ChipManager.Instance.Merge(c, newChip);
			ChipManager.Instance.DespawnChip(newChip);

			_chipsToUndo.Remove(newChip);
			_chipsToMerge.Remove(newChip);
		}
	}

	/// <summary>
	/// Picks the chip that needs the least value to reach the next tier, skipping top-tier chips
	/// and the incoming chip; for example a chip worth 3 with a next tier of 5 gives a difference
	/// of 2 and beats one that needs 4.
	/// </summary>
	private Chip GetChipClosestToUpgrade(ChipRow cRow, Chip newChip) {
		Chip c = null;
		float closestIncrement = float.MaxValue;

		for(int i = 0; i < cRow.Chips.Count; i++) {
			int chipValueIndex = ChipManager.Instance.GetChipValueIndex(cRow.Chips[i].ChipValue);

			if(chipValueIndex < ChipManager.Instance.chipValues.Count - 1) {
				float difference = ChipManager.Instance.chipValues[chipValueIndex + 1] - cRow.Chips[i].ChipValue;
				// Using <= lets a later chip win a tie.
				if(difference <= closestIncrement && difference > 0 && cRow.Chips[i] != newChip) {
					closestIncrement = difference;
					c = cRow.Chips[i];
				}
			}
		}

		// When no chip can be upgraded, the lowest-valued chip is used; an empty row gives null.
		if(c == null) {
			return GetLeastValuedChipFromRow(cRow);
		} else {
			return c;
		}
	}

	internal int RowCount() {
		return _chipRows.Count;
	}

	////// GETTERS ////////////////////
	public ChipRow GetRowWithLeastChips() {
		ChipRow c = null;
		int leastChips = _chipRows[0].AmountOfChipsInRow;
		int equalRows = 0;

		for(int i = 0; i < _chipRows.Count; i++) {
			if(_chipRows[i].AmountOfChipsInRow < leastChips) {
				equalRows = 0;
			}
			if(_chipRows[i].AmountOfChipsInRow <= leastChips) {
				leastChips = _chipRows[i].AmountOfChipsInRow;
				c = _chipRows[i];
				equalRows += 1;
			}
		}

		if(equalRows == _chipRows.Count) {//If all rows have the same amount of chips, return row with least value
			c = GetRowWithLeastValue();
		}

		// In dynamic mode a full choice adds a row while more layouts are available and then
		// searches again, so the new empty row is usually chosen.
		if(_dynamicChipRows && c.Chips.Count >= c.MaxChipsInRow && _chipRows.Count < _maxChipRows && _maxChipRows <= ChipStackManager.Instance.chipRowPositions.Count) {

			AddRowToStack(1);
			return GetRowWithLeastChips();
		}

		return c;
	}

	/// <summary>
	/// Strict comparison keeps the first row of the lowest value; with no rows it returns null.
	/// </summary>
	public ChipRow GetRowWithLeastValue() {
		ChipRow c = null;
		float leastValue = float.MaxValue;

		for(int i = 0; i < _chipRows.Count; i++) {
			if(_chipRows[i].ChipRowValue < leastValue) {
				leastValue = _chipRows[i].ChipRowValue;
				c = _chipRows[i];
			}
		}

		return c;
	}

	/// <summary>
	/// Using &gt;= makes the last of several equally full rows win.
	/// </summary>
	public ChipRow GetRowWithMostChips() {
		ChipRow c = null;
		int mostChips = _chipRows[0].AmountOfChipsInRow;

		for(int i = 0; i < _chipRows.Count; i++) {
			if(_chipRows[i].AmountOfChipsInRow >= mostChips) {
				mostChips = _chipRows[i].AmountOfChipsInRow;
				c = _chipRows[i];
			}
		}

		return c;
	}

	private ChipRow GetSortedRowOfType(int chipIndex) {
		ChipRow chipRow = null;

		for(int i = 0; i < _chipRows.Count; i++) {
			// A matching row is returned; no matching row, with dynamic rows, makes the
			// method add a row and retry, or fall back to the row with fewest chips once the
			// maximum is reached.
			if(_chipRows[i].ChipIndex == chipIndex) {
				chipRow = _chipRows[i];
				break;
			} else if(_dynamicChipRows && i == _chipRows.Count - 1) {
				if(_chipRows.Count < _maxChipRows) {
					AddRowToStack(1);
					return GetSortedRowOfType(chipIndex);
				} else {
					return GetRowWithLeastChips();
				}
			}
		}

		// Without dynamic rows a missing match leaves this null.
		return chipRow;
	}

	private ChipRow GetRandomRowFromStack() {
		if(_chipRows != null && _chipRows.Count > 0) {
			return _chipRows[UnityEngine.Random.Range(0, _chipRows.Count)];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Takes the highest-valued chip of the fullest row, or a random chip of the emptiest row;
	/// either can be null when that row is empty.
	/// </summary>
	public Chip GetChipFromStack(bool getMostValuedChip) {
		Chip chip = null;

		if(getMostValuedChip) {//get the most valued chip
			chip = GetMostValuedChipFromRow(GetRowWithMostChips());
		} else {
			chip = GetRandomChipFromRow(GetRowWithLeastChips());
		}

		if(chip == null) {
			return null;
		} else {
			return chip;
		}
	}

	/// <summary>
	/// Only the most recently added chip is checked, and it is returned only when its value index
	/// matches; otherwise null.
	/// </summary>
	public Chip GetMostRecentChipOfType(int chipValueIndex) {
		Chip chip = null;

		if(_chipsToUndo.Count > 0 && ChipManager.Instance.GetChipValueIndex(_chipsToUndo[_chipsToUndo.Count-1].ChipValue) == chipValueIndex) {
			chip = _chipsToUndo[_chipsToUndo.Count-1];
		}

		return chip;
	}

	private Chip GetRandomChipFromRow(ChipRow cRow) {
		if(cRow.Chips.Count < 1) {return null;}
		int index = UnityEngine.Random.Range(0, cRow.Chips.Count);
		return cRow.Chips[index];
	}

	private Chip GetMostValuedChipFromRow(ChipRow cRow) {
		if(cRow.Chips.Count < 1) {return null;}
		Chip mostValuedChip = null;
		long mostValue = cRow.Chips[0].ChipValue;

		for(int i = 0; i < cRow.Chips.Count; i++) {
			if(cRow.Chips[i].ChipValue >= mostValue) {
				mostValue = cRow.Chips[i].ChipValue;
				mostValuedChip = cRow.Chips[i];
			}
		}		

		return mostValuedChip;
	}

	/// <summary>
	/// Searches every registered chip across all rows; with &gt;= the later chip wins a tie, and an
	/// empty stack gives null.
	/// </summary>
	private Chip GetMostValuedChipFromStack() {
		Chip mostValuedChip = null;
		int mostValue = int.MinValue;

		for(int i = 0; i < _chipsToUndo.Count; i++) {
			if(_chipsToUndo[i].ChipValue >= mostValue) {
				mostValue = _chipsToUndo[i].ChipValue;
				mostValuedChip = _chipsToUndo[i];
			}
		}

		return mostValuedChip;
	}

	private Chip GetLeastValuedChipFromRow(ChipRow cRow) {
		if(cRow.Chips.Count < 1) {return null;}
		Chip leastValuedChip = null;
		// Strict comparison keeps the first of several equally low chips.
		long leastValue = int.MaxValue;

		for(int i = 0; i < cRow.Chips.Count; i++) {
			if(cRow.Chips[i].ChipValue < leastValue) {
				leastValue = cRow.Chips[i].ChipValue;
				leastValuedChip = cRow.Chips[i];
			}
		}

		return leastValuedChip;
	}

	/// <summary>
	/// The last chip in the list is the top one, since chips are appended as they are added.
	/// </summary>
	private Chip GetTopChipOfRow(ChipRow cRow) {
		Chip topChip = null;

		if(cRow.Chips.Count > 0) {
			topChip = cRow.Chips[cRow.Chips.Count-1];
		}

		return topChip;
	}

	/// <summary>
	/// Adds up the live chip values instead of the stored row totals.
	/// </summary>
	internal long GetTotalStackValue() {
		long totalStackValue = 0;

		for(int i = 0; i < _chipRows.Count; i++) {
			for(int j = 0; j < _chipRows[i].Chips.Count; j++) {
				totalStackValue += _chipRows[i].Chips[j].ChipValue;
			}
		}

		return totalStackValue;
	}

	public uint CurrentChipsInStack {
		get {
			return _currentChipsInStack;
		}
	}

	/// <summary>
	/// Flag read by OnChipAnimDone so that drops finishing after destruction skip merging.
	/// </summary>
	public void OnDestroy() {
		_destroyed = true;
	}

	public int RowAmount {
		get {
			return _chipRows.Count;
		}
	}
}
