/*
 * Last-hand summary for poker. Each enable reads the saved poker game data and shows the table
 * cards and one result row per recorded result. Outside the Poker scene, or when nothing was
 * recorded, it shows a not-played-yet panel instead. Result rows are cached once from the
 * content's children and hidden again on disable, so each enable switches on only the rows it
 * needs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LastHandMenu : BaseMenu
{
    [Header("Components")]
    [SerializeField]
    private ScrollRectEx _scrollRect;
    [SerializeField]
    private Transform _content;

    [Space]
    [SerializeField]
    private GameObject _hideOnNotPlayedYet;
    [SerializeField]
    private GameObject _notPlayedYetPanel;

    [Space]
    [SerializeField]
    private LastHandCardImage[] _cardsOnTable;

    private PokerGameSaveData _data;

    private List<LastHandResult> _lastHandResults = new List<LastHandResult>();

    private void Awake()
    {
        // Reads the save data once at creation. UpdateLastHandMenu reads it again on each enable,
        // so later hands are picked up.
        _data = MatchManager.Instance.GetPokerGameSaveData();
        FillLastHandResultsList();
    }

    private void OnEnable()
    {
        UpdateLastHandMenu();
    }

    private void OnDisable()
    {
        DisableResults();
    }

    private void FillLastHandResultsList()
    {
        for (int i = 0; i < _content.childCount; i++)
            _lastHandResults.Add(_content.GetChild(i).GetComponent<LastHandResult>());
    }

    private void UpdateLastHandMenu()
    {
        // Outside the Poker scene the not-played-yet panel is forced on and the scroll settings
        // are left untouched. With null save data, nothing changes at all.
        if (SceneManager.GetActiveScene().name != "Poker")
        {
            HasPlayedRound(false);
            return;
        }
        else if (MatchManager.Instance.GetPokerGameSaveData() == null)
            return;

        _data = MatchManager.Instance.GetPokerGameSaveData();
        // Both lists being empty means no round has been recorded yet.
        if (_data.lastHandResultData.cardsOnTable.Count == 0 && _data.lastHandResultData.lastHandResultDataList.Count == 0)
        {
            HasPlayedRound(false);
        }
        else
        {
            HasPlayedRound(true);

            // Card images
            for (int i = 0; i < _cardsOnTable.Length; i++)
            {
                // Slots without a dealt card are hidden.
                bool hasCard = i < _data.lastHandResultData.cardsOnTable.Count;
                // For example, three table cards with five slots shows slots 0 to 2 and hides
                // slots 3 and 4.
                _cardsOnTable[i].gameObject.SetActive(hasCard);
                if (hasCard)
                    _cardsOnTable[i].SetCardInfo(_data.lastHandResultData.cardsOnTable[i].Suit, _data.lastHandResultData.cardsOnTable[i].Value);
            }

            // Results
            for (int y = 0; y < _data.lastHandResultData.lastHandResultDataList.Count; y++)
            {
                if (_data.lastHandResultData.lastHandResultDataList.Count == 0) break;

                // Requires at least as many cached rows as results, otherwise indexing
                // _lastHandResults throws.
                _lastHandResults[y].gameObject.SetActive(true);
                _lastHandResults[y].SetResultInfo(_data.lastHandResultData.lastHandResultDataList[y], _data.pokerGameData);

                // Only the final row has its separator line turned off.
                if(y == _data.lastHandResultData.lastHandResultDataList.Count - 1)
                {
                    _lastHandResults[y].SetLineActive(false);
                }
                else
                {
                    _lastHandResults[y].SetLineActive(true);
                }
            }
        }

        _scrollRect.verticalNormalizedPosition = 1;

        // Scrolling turns on only from six results up: six gives 5 > 4, while five gives 4 > 4,
        // which is false.
        if (_data.lastHandResultData.lastHandResultDataList.Count - 1 > 4)
        {
            _scrollRect.vertical = true;
        }
        else
        {
            _scrollRect.vertical = false;
        }
    }

    private void DisableResults()
    {
        foreach (LastHandResult result in _lastHandResults)
        {
            // Without this, rows from an earlier hand with more results would stay visible,
            // because the update only activates rows.
            if (result.gameObject.activeSelf)
                result.gameObject.SetActive(false);
        }
    }

    private void HasPlayedRound(bool state)
    {
        _notPlayedYetPanel.SetActive(!state);
        _hideOnNotPlayedYet.SetActive(state);
    }
}
