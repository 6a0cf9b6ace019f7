/*
 * Decides when to open the cross-promotion menu, using a JSON config taken from Unity
 * RemoteSettings and a saved record of cooldown end, times shown and a stop flag. Init must run
 * first: it loads that record and then subscribes to remote-setting updates, trophy clicks, comet
 * arrivals and scene loads. Regular promotions are tried one second after a comet reaches its
 * target, but only when the last clicked trophy spot was Normal. The end-game promotion is tried
 * when the world scene loads. PopupShown and InstallClicked change the saved record and write it
 * back at once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CrossPromotionManager : Singleton<CrossPromotionManager> {
	/// <summary>
	/// RemoteSettings key whose string value holds the whole config as JSON.
	/// </summary>
	private const string CROSSPROMO_SETTINGS = "CROSSPROMO_SETTINGS";
	private const string SAVE_KEY_CROSS_PROMO = "CrossPromotionSaveData";
	/// <summary>
	/// Example: the third PopupShown call brings amountShown to 3 and sets stopShowing.
	/// </summary>
	private const int AMOUNT_SHOW_PROMO = 3;
	/// <summary>
	/// Stays null until a RemoteSettings update delivers a non-empty string, so every reader checks
	/// it for null first.
	/// </summary>
	private CrossPromotionData m_CrossPromotionData;
	private CrossPromotionSaveData m_CrossPromotionSaveData;
	private int m_CurrentRegion;
	private int m_CurrentPayingSegment;
	/// <summary>
	/// Set on each trophy click and read when a comet arrives, so the decision follows the last
	/// clicked trophy, not the spot passed with the comet.
	/// </summary>
	private SpotType m_LastSpotType;

	public void Init() {
		// Loading before subscribing means no handler can read the save record while it is still
		// null.
		Load();

		RemoteSettings.Updated += RemoteSettingsUpdated;
		MapEvents.OnClickedTrophy += OnClickedTrophy;
		MapEvents.OnCometReachedTarget += OnCometReachedTarget;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void RemoteSettingsUpdated() {
		string crosspromoConfigJson = RemoteSettings.GetString(CROSSPROMO_SETTINGS);
		// A missing or empty value keeps the previous config instead of clearing it.
		if (!string.IsNullOrEmpty(crosspromoConfigJson)) {
			m_CrossPromotionData = JsonUtility.FromJson<CrossPromotionData>(crosspromoConfigJson);
		}
	}

	private void OnClickedTrophy(Spot spot) {
		m_LastSpotType = spot.spotType;
	}

	private void OnCometReachedTarget(Comet comet, Spot spot) {
		if (m_LastSpotType != SpotType.Normal) {
			return;
		}

		StartCoroutine(ShowCrossPromotion());
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		if (scene.name == SceneNames.WORLD_SCENE) {
			if (m_CrossPromotionSaveData.stopShowing) {
				return;
			}

			if (m_CrossPromotionData == null) {
				return;
			}

			if (!m_CrossPromotionData.endGameCrossPromotion.showAtStart) {
				return;
			}

			if (ClusterAnimationManager.Instance == null) {
				return;
			}

			if (ClusterAnimationManager.EndAnimationActive) {
				return;
			}

			// m_CurrentPayingSegment is read fresh here so the gate uses the current segment.
			m_CurrentPayingSegment = ShopManager.Instance.GetUserPayingSegment();
			// Also needs the saved game-completed flag to equal 1. The segment range is inclusive:
			// with min 1 and max 3, segments 1, 2 and 3 pass.
			if (SaveAndLoadProxy.Instance.LoadInt(ClusterAnimationManager.GetSaveKeyGameCompleted) == 1 &&
				m_CrossPromotionData.endGameCrossPromotion.enabled &&
				m_CurrentPayingSegment >= m_CrossPromotionData.endGameCrossPromotion.minPayingSegment &&
				m_CurrentPayingSegment <= m_CrossPromotionData.endGameCrossPromotion.maxPayingSegment) {
				MenuManager.Instance.Show<CrossPromotionMenu>(true, false);
			}
		}
	}

	private IEnumerator ShowCrossPromotion() {
		// The stop flag and config are checked after this delay, so changes made during the second
		// still count.
		yield return new WaitForSeconds(1);

		if (m_CrossPromotionSaveData.stopShowing) {
			yield break;
		}

		if (m_CrossPromotionData != null) {
			m_CurrentRegion = (int)GameProgressInfo.Instance.ClusterID;
			m_CurrentPayingSegment = ShopManager.Instance.GetUserPayingSegment();
			// Each entry is tested in turn. StartCooldown moves cooldownEndTime forward, so later
			// entries in the same pass fail the time test whenever that interval is zero or more.
			for (int i = 0; i < m_CrossPromotionData.regularCrossPromotionList.Count; i++) {
				if (m_CrossPromotionData.regularCrossPromotionList[i].enabled &&
					m_CurrentRegion == m_CrossPromotionData.regularCrossPromotionList[i].region &&
					m_CurrentPayingSegment >= m_CrossPromotionData.regularCrossPromotionList[i].minPayingSegment &&
					m_CurrentPayingSegment <= m_CrossPromotionData.regularCrossPromotionList[i].maxPayingSegment &&
					TimeManager.Instance.RealTime > m_CrossPromotionSaveData.cooldownEndTime) {
					// Range(0, 100) with int arguments excludes 100, so rand runs from 1 to 100. A
					// percentageShow of 30 passes on rolls 1 to 30, 0 never passes and 100 always
					// does.
					int rand = UnityEngine.Random.Range(0, 100) + 1;
					if (rand <= m_CrossPromotionData.regularCrossPromotionList[i].percentageShow) {
						// The cooldown is stored and saved before the menu opens.
						StartCooldown(i);
						MenuManager.Instance.Show<CrossPromotionMenu>(false, false);
					}
				}
			}
		}
	}

	private void StartCooldown(int i) {
		// Stores an absolute end time: at RealTime 1000 with an interval of 3600 the cooldown ends
		// at 4600.
		m_CrossPromotionSaveData.cooldownEndTime = TimeManager.Instance.RealTime + m_CrossPromotionData.regularCrossPromotionList[i].interval;
		Save();
	}

	public void PopupShown() {
		m_CrossPromotionSaveData.amountShown++;
		// An equality test, so only the call that reaches exactly 3 sets the flag. The flag is
		// saved and blocks both the regular and the world-scene promotion.
		if (m_CrossPromotionSaveData.amountShown == AMOUNT_SHOW_PROMO) {
			m_CrossPromotionSaveData.stopShowing = true;
		}

		Save();
	}

	public void InstallClicked() {
		// Blocks the promotions that check stopShowing. ShowEndGameCrossPromotion does not read
		// this flag.
		m_CrossPromotionSaveData.stopShowing = true;
		Save();
	}

	/// <summary>
	/// Uses the same enabled and inclusive segment tests as OnSceneLoaded, but ignores stopShowing,
	/// showAtStart and the game-completed flag. It returns false until a config has arrived.
	/// </summary>
	public bool ShowEndGameCrossPromotion() {
		if (m_CrossPromotionData != null) {
			m_CurrentPayingSegment = ShopManager.Instance.GetUserPayingSegment();
			if (m_CrossPromotionData.endGameCrossPromotion.enabled &&
				m_CurrentPayingSegment >= m_CrossPromotionData.endGameCrossPromotion.minPayingSegment &&
				m_CurrentPayingSegment <= m_CrossPromotionData.endGameCrossPromotion.maxPayingSegment) {
				return true;
			}

			return false;
		} else {
			return false;
		}
	}

	private void Save() {
		// The whole record is serialized and overwrites what is stored under the one key.
		string progressData = JsonUtility.ToJson(m_CrossPromotionSaveData);
		SaveAndLoadProxy.Instance.Save(SAVE_KEY_CROSS_PROMO, progressData);

		Debug.Log(">>>> m_CrossPromotionSaveData.cooldownEndTime= " + m_CrossPromotionSaveData.cooldownEndTime + ", m_CrossPromotionSaveData.amountShown = " + m_CrossPromotionSaveData.amountShown + ", m_CrossPromotionSaveData.stopShowing= " + m_CrossPromotionSaveData.stopShowing);
	}

	private void Load() {
		string loadedJson = SaveAndLoadProxy.Instance.Load(SAVE_KEY_CROSS_PROMO);
		// A missing or empty string gives a fresh default record, so the later reads of
		// stopShowing never see null.
		if (string.IsNullOrEmpty(loadedJson)) {
			m_CrossPromotionSaveData = new CrossPromotionSaveData();
		} else {
			m_CrossPromotionSaveData = JsonUtility.FromJson<CrossPromotionSaveData>(loadedJson);
		}
	}
}
