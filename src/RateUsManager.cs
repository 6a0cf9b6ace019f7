/*
 * Requests the rate-us popup through APIManager unless a saveKeyRateUs key has been saved. It
 * triggers after a map spot completes when exactly four matches are won and the player holds at
 * least 15000 chips. It also triggers after certain spin menu steps, once the spin progress or
 * spin shop menu hides.
 */
using UnityEngine;
using System.Collections;

public class RateUsManager : Singleton<RateUsManager>
{
    private bool _showMenu;

    private StatisticsData data = Statistics.Instance.data;

    public void Init()
	{

	}

    void OnEnable()
    {
        MapEvents.OnSpotCompleted += OnSpotCompleted;

        _showMenu = false;
    }

    void OnDisable()
    {
        MapEvents.OnSpotCompleted -= OnSpotCompleted;
    }


    void OnSpotCompleted( Spot spot )
    {
        if ( SaveAndLoadProxy.Instance.HasKey( "saveKeyRateUs" ) )
        {
            return;
        }

        if ( data.totalMatchesWon == 4 && PlayerManager.Instance.UserChips >= 15000 )
        {
            APIManager.Instance.ReportAPIAction( "rateUsPopup" );
        }
    }

    /// <summary>
    /// Values 1, 3, 6 and 8 arm a one-shot OnMenuHide handler. _showMenu prevents a second
    /// subscription while one is armed, and OnMenuHide unsubscribes and clears the flag after
    /// reporting.
    /// </summary>
    public void OnSpinMenuOpened( int i )
    {
        if ( SaveAndLoadProxy.Instance.HasKey( "saveKeyRateUs" ) )
        {
            return;
        }

        switch ( i )
        {
            case 1:
            case 3:
            case 6:
            case 8:
                if ( _showMenu == false )
                {
                    _showMenu = true;
                    MenuManager.OnMenuHide += OnMenuHide;
                }
                break;
        }
    }

    void OnMenuHide( string menuName )
    {
        if ( menuName == "SpinProgressMenu" || menuName == "SpinShopMenu" )
        {
            APIManager.Instance.ReportAPIAction( "rateUsPopup" );

            MenuManager.OnMenuHide -= OnMenuHide;

            _showMenu = false;
        }
    }

    public void StartCoroutineNoMono( IEnumerator coroutine )
    {
        StartCoroutine( coroutine );
    }
}
