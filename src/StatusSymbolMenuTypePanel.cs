/*
 * Shows one category of status symbols in a horizontal scroll list and keeps it current. Init
 * loads the category's symbols from StatusSymbolManager, fills the existing child cards, sets the
 * lock from the user level and scrolls to the start. Symbol-state and reputation events,
 * subscribed in Awake and removed in OnDestroy, refresh a single matching card or the lock.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatusSymbolMenuTypePanel : MonoBehaviour
{
	public StatusSymbolType type;
	public Text title;
	public Color titleLockedColor;
	public Transform contentHolder;

	List<StatusSymbolInfo> _symbolList;

	public GameObject categoryLock;
	public Text reputationLockAmount;

	ScrollRect myScrollRect;

	private void Awake(){
		GameEvents.OnUserReputationChanged += OnUserReputationChanged;
		StatusSymbolManager.OnSymbolStateChanged += OnSymbolStateChanged;
		myScrollRect = GetComponentInChildren<ScrollRect>();
	}

	public void Init(StatusSymbolType type){
		this.type = type;
		_symbolList = StatusSymbolManager.Instance.GetStatusSymbolListByType(type);
		UpdateItems();
		HandleCategoryLock();
		StartCoroutine(ScrollToStart());
	}

	public void UpdateInfo(){
		myScrollRect.horizontalNormalizedPosition = 0;
		UpdateItems();
	}

	private void OnDestroy(){
		GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
		StatusSymbolManager.OnSymbolStateChanged -= OnSymbolStateChanged;
	}

	void OnSymbolStateChanged(StatusSymbolInfo symbolInfo){
		if(symbolInfo.type != this.type){
			return;
		}
		for(int i = 0; i < contentHolder.childCount; i++){
			StatusSymbolMenuItem item = contentHolder.GetChild(i).GetComponent<StatusSymbolMenuItem>();
			// Only cards whose symbol id matches the changed symbol are refreshed; the rest keep
			// their state.
			if(item != null && item.info.id == symbolInfo.id){
				item.SetInfo(symbolInfo);
			}
		}
	}

	IEnumerator ScrollToStart() {
		yield return new WaitForEndOfFrame(); //Must be placed after instantiation.
		myScrollRect.horizontalNormalizedPosition = 0;
	}

	void UpdateItems(){
		int index = 0;
		title.text = LanguageManager.GetText(type + "_TITLE").ToUpper();
		_symbolList = StatusSymbolManager.Instance.GetStatusSymbolListByType(type);
		// Children are walked from last to first while the list is read from the first, so the
		// last child gets the first symbol; the list must hold at least as many symbols as there
		// are cards.
		for(int i = contentHolder.childCount - 1; i >= 0; i--){
			StatusSymbolMenuItem smi = contentHolder.GetChild(i).GetComponent<StatusSymbolMenuItem>();
			if(smi == null){
				continue;
			}
			smi.gameObject.SetActive(true);
			smi.transform.SetParent(contentHolder, false);
			smi.SetInfo(_symbolList[index]);
			index++;
		}
	}

	void HandleCategoryLock(){
		StatusSymbolCategory category = StatusSymbolManager.Instance.GetCategory(type);

		// The category unlocks once the user's level reaches its userLevel: with userLevel 5,
		// level 5 unlocks it, while level 4 shows the lock with the number 5.
		if(category.userLevel <= Singleton<LevelManager>.Instance.GetUserLevel()){
			categoryLock.SetActive(false);
			title.color = Color.white;
		}else{
			categoryLock.SetActive(true);
			reputationLockAmount.text = category.userLevel.ToString();
			title.color = titleLockedColor;
		}
	}

	void OnUserReputationChanged(float before, float current){
		HandleCategoryLock();
	}
}
