/*
 * Profile screen that shows the player's avatar, trophy counts taken from world map spots, and
 * lifetime statistics. Show refreshes trophies and statistics every time it opens. The avatar is
 * set once in Awake and again only when SetAvatar is called. The static
 * OnProfileMenuActiveStateChanged event reports true on Show and false on disable, and disabling
 * also closes the avatar selector through the Animator.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProfileMenu : BaseMenu
{
    public ProfileMenuAvatarSelector avatarSelector;

    private Animator _avatarSelectorAnimator;

    public Image profileAvatar;

    [SerializeField]
    private Text _objectivesCompletedText;

    public Text trophyGoldCountText;
    public Text trophySilverCountText;
    public Text trophyBronzeCountText;

    public Text totalMatchesWonText;
    public Text totalHandsWonText;
    public Text bestHandText;
    public Text biggestPotWonText;
    public Text totalPlayersBustedText;

    private void Awake()
    {
        // The Animator must sit on this same GameObject; SetAvatarSelectorState drives its
        // openIconSelector bool.
        _avatarSelectorAnimator = GetComponent<Animator>();

        SetAvatar();
    }


    void OnDisable()
    {
        SetAvatarSelectorState(false);

        if ( OnProfileMenuActiveStateChanged != null )
        {
            OnProfileMenuActiveStateChanged.Invoke( false );
        }
    }

    public override void Show( params System.Object[] args )
    {
        // The event fires before base.Show and before trophies and statistics are refreshed.
        if ( OnProfileMenuActiveStateChanged != null )
        {
            OnProfileMenuActiveStateChanged.Invoke( true );
        }

        base.Show( args );

        SetTrophyInfo();
        SetStatistics();
    }

    void SetStatistics()
    {
        StatisticsData data = Statistics.Instance.data;

        totalMatchesWonText.text = data.totalMatchesWon + "/" + data.totalMatchesPlayed;
        totalHandsWonText.text = data.totalHandsWon + "/" + data.totalHandsPlayed;
        // A bestHandWon of -1 means no hand is recorded and shows a dash; any other value is cast
        // to HandValue for its localized name.
        bestHandText.text = (data.bestHandWon != -1) ? LanguageManager.GetText( (HandValue)data.bestHandWon ) : "-";
        biggestPotWonText.text = data.biggestPotWon.ToString();
        totalPlayersBustedText.text = data.playerBusted.ToString();

        _objectivesCompletedText.text = data.objectivesCompleted.ToString();
    }

    void SetTrophyInfo()
    {
        List<Spot> allSpots = WorldManager.Instance.GetAllSpots();

        int goldCount = 0;
        int silverCount = 0;
        int bronzeCount = 0;

        // Notorious spots are skipped. Finish positions 1, 2 and 3 count as gold, silver and
        // bronze, and any other position counts nothing, so positions 1, 1, 3, 5 give 2 gold, 0
        // silver and 1 bronze.
        foreach ( Spot spot in allSpots )
        {
            if( spot.spotType == SpotType.NotoriousSpot )
                continue;

            switch ( spot.data.finishedAtPosition )
            {
                case 1: goldCount++; break;
                case 2: silverCount++; break;
                case 3: bronzeCount++; break;
            }
        }

        trophyGoldCountText.text = goldCount.ToString();
        trophySilverCountText.text = silverCount.ToString();
        trophyBronzeCountText.text = bronzeCount.ToString();
    }

    public void SetAvatar()
    {
        profileAvatar.sprite = PlayerManager.Instance.UserAvatar;
    }

    public void SetAvatarSelectorState( bool state )
    {
        _avatarSelectorAnimator.SetBool( "openIconSelector", state );
    }

    public delegate void ProfileMenuActiveStateChanged( bool changedToState );
    public static ProfileMenuActiveStateChanged OnProfileMenuActiveStateChanged;
}
