/*
 * On start, fills this object's Text with the localized text keyed by the current match's spot id.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPokerSpotName : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        if (gameObject.activeSelf)
        {
            Text text = GetComponent<Text>();
            text.text = LanguageManager.GetText(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId);
        }
    }
}
