/*
 * Hides the ranking button during daily-challenge and notorious spots, and otherwise forwards
 * clicks to the HUD when one exists.
 */
using UnityEngine;

public class RankingMenuButton : MonoBehaviour {
    void OnEnable () {
        if ( Singleton<MatchManager>.Instance != null ) {
            SpotType currentSpotType = Singleton<MatchManager>.Instance.CurrentSpot.spotType;
            if ( currentSpotType == SpotType.DailyChallengeSpot || currentSpotType == SpotType.NotoriousSpot ) {
                // Once hidden, OnEnable cannot run again until something else reactivates the
                // object.
                gameObject.SetActive ( false );
            }
        }
    }

    public void OnClick () {
        if ( HUD.Instance != null ) {
            HUD.Instance.PokerRankingClicked ();
        }
    }
}
