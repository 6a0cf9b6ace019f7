/*
 * Fills one row of a last-hand results list from a result record: avatar, name, rank number, hand
 * and winning cards, a localized hand-rank label and chips won. The avatar comes from a friend's
 * stored image when the display name matches a friend who has one, otherwise from PlayerManager by
 * player ID. Player ID 0 marks the local player, shown as the localized "YOU" in a highlight
 * colour.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LastHandResult : MonoBehaviour 
{
    /// <summary>
    /// Set per row in the hierarchy and printed as that row's rank number.
    /// </summary>
    [Header("Rank order in Hierarchy")] [SerializeField] private int _rankingSpot;

    [Space]
    [Header("Components")]
    [SerializeField] private Text _rankingSpotText;
    [SerializeField] private Image _avatar;
    [SerializeField] private Text _name;
    [SerializeField] private LastHandCardImage[] _handCards;
    [SerializeField] private LastHandCardImage[] _winningCards;
    [SerializeField] private Text _handRankingText;
    [SerializeField] private Text _chipsValueText;

    [Space]
    [SerializeField] private Image _line;

    public void SetLineActive(bool state)
    {
        _line.gameObject.SetActive(state);
    }

    public void SetResultInfo(LastHandResultData handResultData, PokerGameData gameData)
    {
        if (FriendManager.Instance.GetPlayerFriendsList.Count > 0)
        {
            // Every non-matching friend sets the default avatar again. The loop stops only after a
            // friend with a matching name and a stored image sets the decoded one.
            for (int i = 0; i < FriendManager.Instance.GetPlayerFriendsList.Count; i++)
            {
                if (FriendManager.Instance.GetPlayerFriendsList[i].displayName == handResultData.playerName)
                {
                    var avatarString = FriendManager.Instance.GetPlayerFriendsList[i].avatarString;
                    if (!string.IsNullOrEmpty(avatarString))
                    {
                        // The avatar string is base64. LoadImage resizes the 200x200 texture to
                        // the decoded image's size, which the sprite rect then covers.
                        byte[] imageBytes = Convert.FromBase64String(avatarString);
                        Texture2D tex = new Texture2D(200, 200);
                        tex.LoadImage(imageBytes);
                        tex.Apply();
                        _avatar.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                        break;
                    }
                    else
                    {
                        _avatar.sprite = PlayerManager.Instance.GetAvatar(handResultData.playerID);
                    }
                }
                else
                {
                    _avatar.sprite = PlayerManager.Instance.GetAvatar(handResultData.playerID);
                }
            }
        }
        else
        {
            _avatar.sprite = PlayerManager.Instance.GetAvatar(handResultData.playerID);
        }


        if (handResultData.playerID != 0)
        {
            _name.text = handResultData.playerName;
            _rankingSpotText.text = _rankingSpot.ToString();
        }
        else
        {
            _name.text = $"<color=#EDC362>{LanguageManager.GetText("YOU").ToUpper()}</color>";
            _rankingSpotText.text = $"<color=#EDC362>{_rankingSpot}</color>";
        }

        // Slots are indexed against the card data, so the data must hold at least as many cards as
        // there are slots.
        for (int i = 0; i < _handCards.Length; i++)
        {
            _handCards[i].SetCardInfo(handResultData.handCards[i].Suit, handResultData.handCards[i].Value);
        }
        
        for (int i = 0; i < _winningCards.Length; i++)
        {
            _winningCards[i].SetCardInfo(handResultData.winningCards[i].Suit, handResultData.winningCards[i].Value);
        }

        // The hand value's name is used as the localization key.
        _handRankingText.text = LanguageManager.GetText(handResultData.handValue.ToString());

        // Zero chips shows a dash at a larger font size, and other amounts are shortened by
        // ShortFormatNumber.
        if (handResultData.chipsWon == 0)
        {
            _chipsValueText.text = "-";
            _chipsValueText.fontSize = 65;
        }
        else
        {
            _chipsValueText.text = UITools.ShortFormatNumber(handResultData.chipsWon, true, 10000, 3);
            _chipsValueText.fontSize = 47;
        }
    }
}
