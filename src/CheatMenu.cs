/*
 * Provides a debug cheat panel kept as a single instance. A key handler adjusts chips, toggles the
 * panel and takes screenshots. A multi-touch gesture on marker points from CheatCamera also opens
 * the panel. Public methods, meant for panel buttons, force poker results, auto-play whole
 * clusters of spots, reset saves and call other managers. Init runs on Start and after every scene
 * load: it caches the marker positions and turns the object on or off from GameManager's release
 * and cheat flags. CompleteCluster drives DebugPlaySpot, which charges buy-ins, pays prizes, saves
 * spot data and buys status symbols.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CheatMenu : MonoBehaviour
{

    /// <summary>
    /// Set by the first CheatMenu to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static CheatMenu Instance;

    public Camera cheatCamera;
    public Transform cheats;
    /// <summary>
    /// Marker transforms from CheatCamera; their world positions are copied into pointsToTouch by
    /// Init.
    /// </summary>
    private Transform[] transformsToTouch;

    public GameObject transformsParent;

    private Vector3[] pointsToTouch;
    /// <summary>
    /// One flag per current touch, rebuilt on every qualifying frame by CheckTouches.
    /// </summary>
    private bool[] pointsTouched;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A duplicate also removes its own transformsParent so the extra markers go with it.
            // Destroy is deferred, so the subscriptions below still run and OnDestroy later
            // removes them again.
            Destroy(transformsParent);
            Destroy(gameObject);
        }
        
        InputManager.OnKeyDownInput += OnKeyDownInput;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// Up and Down change the chip balance by 1000 either way, C toggles the cheats panel, and 0
    /// writes Screenshot.png.
    /// </summary>
    private void OnKeyDownInput(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.UpArrow:
            Debug.Log("<color=red>CHEATMENU ADDING 1000 CHIPS!!!</color>");
            PlayerManager.Instance.UserChips += 1000;
            break;
            case KeyCode.DownArrow:
            Debug.Log("<color=red>CHEATMENU REMOVING 1000 CHIPS!!!</color>");
            PlayerManager.Instance.UserChips -= 1000;
            break;
            case KeyCode.C:
            if (cheats.gameObject.activeInHierarchy)
            {
                Hide();
            }
            else
            {
                cheats.gameObject.SetActive(true);
            }
            break;
            case KeyCode.Alpha0:
            ScreenCapture.CaptureScreenshot("Screenshot.png");
            break;
        }
    }

    /// <summary>
    /// Unsubscribes both static events so a destroyed instance is no longer called on key presses
    /// or scene loads.
    /// </summary>
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        InputManager.OnKeyDownInput -= OnKeyDownInput;
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        Init();
    }


    private void Init()
    {

        if (CheatCamera.instance == null) return;

        // Keeps the cached markers unless the array is missing, empty or its first entry was
        // destroyed by a scene change; only then is it refetched from CheatCamera.
        if (transformsToTouch == null || transformsToTouch.Length == 0 || transformsToTouch[0] == null)
        {
            transformsToTouch = CheatCamera.instance.transformsToTouch;
        }

        // Positions are read once here, so markers that move later are still matched at their old
        // positions.
        pointsToTouch = new Vector3[transformsToTouch.Length];

        for (int i = 0; i < pointsToTouch.Length; i++)
        {
            pointsToTouch[i] = transformsToTouch[i].position;
        }

        // A release build always disables the menu; otherwise cheatsEnabled decides. Disabling the
        // object also stops Update and so the touch gesture.
        if (GameManager.Instance.releaseBuild == true)
        {
            gameObject.SetActive(false);
        }
        else {
            if (GameManager.Instance.cheatsEnabled == true)
            {
                gameObject.SetActive(true);
            }
            else {
                gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (CheatCamera.instance == null) return;


        CheckTouches();
    }

    /// <summary>
    /// Runs only when there are at least as many touches as marker points. Each touch is converted
    /// to world space with z forced to 0 and counts if it lies within 1 world unit of any marker.
    /// The panel opens only if every touch counts; the test is made per touch, not per marker.
    /// </summary>
    private void CheckTouches()
    {
        if (Input.touchCount >= pointsToTouch.Length)
        {

            var touches = Input.touches;

            pointsTouched = new bool[touches.Length];

            for (int i = 0; i < touches.Length; ++i)
            {
                Vector3 worldToPoint3 = CheatCamera.instance.GetComponent<Camera>().ScreenToWorldPoint(touches[i].position);
                Vector3 worldPoint = new Vector3(worldToPoint3.x, worldToPoint3.y, 0);

                foreach (var point in pointsToTouch)
                {
                    if (Vector3.Distance(worldPoint, point) <= 1f)
                    {
                        pointsTouched[i] = true;
                    }
                }
            }

            for (int i = 0; i < pointsTouched.Length; ++i)
            {
                if (pointsTouched[i] == false) return;
            }

            cheats.gameObject.SetActive(true);

        }
        else {
            return;
        }

    }

    public void Hide()
    {
        cheats.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deletes all saved data through SaveAndLoadProxy and then quits the application.
    /// </summary>
    public void Reset()
    {
        Singleton<SaveAndLoadProxy>.Instance.DeleteAll();
        Application.Quit();
    }

    /// <summary>
    /// Only has an effect while a poker game exists; place is passed on as the forced finishing
    /// position.
    /// </summary>
    public void WinPoker(int place)
    {
        if (PokerController.Instance != null)
        {
            PokerController.Instance.ForceEndPokerGame(place);
        }
    }

    public void ToggleCluster()
    {
    }

    /// <summary>
    /// Reports the "showInterstitialAd" action to APIManager.
    /// </summary>
    public void ShowHeyzapMediationTest()
    {
        Singleton<APIManager>.Instance.ReportAPIAction("showInterstitialAd");
    }


    /// <summary>
    /// Reveals the player cards of the first PokerView found in the scene, if there is one.
    /// </summary>
    public void ShowCards()
    {
        PokerView pokerView = FindObjectOfType<PokerView>();
        if (pokerView != null)
        {
            pokerView.ShowPlayerCards();
        }
    }

    public void UpdatedCalendarProgress()
    {
        Singleton<CalendarManager>.Instance.DebugUpdateProgress();
    }

    /// <summary>
    /// placement 1 asks DebugPlaySpot for a first place on every attempt; RandomClusters passes -1
    /// so each attempt rolls a placement instead.
    /// </summary>
    public void CompleteClusters(int region = 5)
    {
        CompleteCluster(1, region); //Always first placement
    }
    public void RandomClusters(int region = 5)
    {
        CompleteCluster(-1, region); //-1 = random
    }
    /// <summary>
    /// region is the index of the last cluster list to play, counting from 0, so the default 5
    /// plays all six lists in order. Spots already finished at a winning position are skipped.
    /// Every other spot is replayed until DebugPlaySpot records a win. The first attempt it refuses
    /// stops the whole run early. Either way, progress is updated and the world scene reloaded.
    /// </summary>
    public void CompleteCluster(int placement = -1, int region = 5)
    {
        var clusterOneSpotList = new List<string>()
        {
            "MIAMI",
            "DALLAS",
            "HAWAII",
            "JACKSONVILLE",
            "NASHVILLE",
            "CHICAGO",
            "BALTIMORE",
            "MONTREAL",
            
        };

        var clusterTwoSpotList = new List<string>()
        {
            "ATLANTICCITY",
            "BERMUDA",
            "SANJOSE",
            "BOGOTA",
            "PARIMARIBO",
            "BRASILIA",
            "LIMA",
            "LAPAZ",
            "SALVADOR",
            "RIODEJANEIRO",
            "SANTIAGO",
            "BUENOSAIRES",
            "MADAGASKAR",
        };

        var clusterThreeSpotList = new List<string>()
        {
            "SAOPAULO",
            "DAKAR",
            "MOSCOW",
            "HELSINKI",
            "OSLO",
            "ISTANBUL",
            "MARRAKESH",
            "BARCELONA",
            "AMSTERDAM",
            "REYKJAVIK",
            "BUCHAREST",
            "STOCKHOLM",
            "BERLIN",
            "DUBLIN",
            "LONDON",
            "PRAGUE",
        };

        var clusterFourSpotList = new List<string>()
        {
            "MONACO",
            "MANILLA",
            "TOKYO",
            "BEJING",
            "SEOUL",
            "GOA",
            "SHANGHAI",
            "NEWDEHLI",
            "CAIRO",
            "NOVOSIBIRSK",
            "KUALALUMPUR",
            "BANGKOK",
            "CHENGDU",
        };

        var clusterFiveSpotList = new List<string>()
        {
            "MACAU",
            "ANCHORAGE",
            "PAPUANEWGUINEA",
            "BRISBANE",
            "AUCKLAND",
            "WELLINGTON",
            "JAKARTA",
            "DARWIN",
            "PERTH",
            "ADELAIDE",
            "SYDNEY",
        };

        var clusterSixSpotList = new List<string>()
        {
            "MELBOURNE",
            "CAPETOWN",
            "VANCOUVER",
            "SEATTLE",
            "CALGARY",
            "MINNEAPOLIS",
            "SALTLAKECITY",
            "DENVER",
            "MEXICOCITY",
            "PHOENIX",
            "SANFRANCISCO",
            "PORTLAND",
            "LOSANGELES",
            "DUBAI",
        };

        // The list order sets the play order, and region indexes into it.
        List<List<string>> clusters = new List<List<string>>()
        {
            clusterOneSpotList,
            clusterTwoSpotList,
            clusterThreeSpotList,
            clusterFourSpotList,
            clusterFiveSpotList,
            clusterSixSpotList,
        };


        for (int i = 0; i <= region; i++)
        {
            for (int j = 0; j < clusters[i].Count; j++)
            {
                Spot spot = WorldManager.Instance.GetSpot(clusters[i][j]);
                
                // finishedAtPosition 0 means the spot has no result yet, so only an earlier
                // winning result lets the spot be skipped.
                if (spot.data.finishedAtPosition != 0 && Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
                {
                    continue;
                }   

                Debug.Log($"-----------{spot.spotId}-----------");

                Debug.Log("UserChips:" + PlayerManager.Instance.UserChips + ", UserTickets:" + PlayerManager.Instance.UserTickets + ", UserLevel:" + Singleton<LevelManager>.Instance.GetUserLevel() + ", UserReputation:" + PlayerManager.Instance.UserReputation);

                
                // With a fixed placement that wins, this runs once; with random placements each
                // losing roll charges another buy-in before the next try.
                while (spot.data.finishedAtPosition == 0 ||
                       !Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
                {
                    bool didWin = DebugPlaySpot(spot, placement);
                    if (didWin == false)
                    {
                        Debug.Log("----------- exit -----------");
                        Singleton<GameProgressInfo>.Instance.UpdateProgress();
                        SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
                        return;
                    }
                }

                
            }
        }
        Singleton<GameProgressInfo>.Instance.UpdateProgress();
        SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
        
    }
    
    
    /// <summary>
    /// Plays one simulated tournament at place, or at a random place when place is -1. It returns
    /// false without charging anything when the level lock, chip buy-in or ticket buy-in is not
    /// met. Otherwise it pays the buy-in, adds the prizes for that place, stores the place in
    /// spot.data and saves it under spotId. A winning place also fires the tournament event and may
    /// buy status symbols.
    /// </summary>
    private bool DebugPlaySpot(Spot spot, int place)
    {
        
        int wonPlace = place;
        
        if (place == -1)
        {
            wonPlace = GetRandomPlacement(spot);
        }
        
        
        // The Completed state is set from the chosen place before any of the entry checks below.
        if (Singleton<MatchManager>.Instance.CheckMatchWon(spot, wonPlace)) {
            spot.state = SpotState.Completed;
            
        }
        
        //check if they have enough rep/chips
        if (spot.matchInfo.userLevelLock > Singleton<LevelManager>.Instance.GetUserLevel())
        {
            Debug.Log(spot.spotId + " NOT ENOUGH REPUTATION FOR TOURNAMENT; lock:" + spot.matchInfo.userLevelLock + ", user level:" + Singleton<LevelManager>.Instance.GetUserLevel());
            return false;
        }
        
        // A spot costs either chips or tickets: a ticket buy-in of 0 means the chip buy-in
        // applies, and any positive ticket buy-in replaces it.
        if (spot.matchInfo.buyinTickets == 0 && spot.matchInfo.buyinChips > PlayerManager.Instance.UserChips)
        {
            Debug.Log(spot.spotId + " NOT ENOUGH CHIPS FOR TOURNAMENT; buyin:" + spot.matchInfo.buyinChips + ", user chips:" + PlayerManager.Instance.UserChips);
            return false;
        }

        if (spot.matchInfo.buyinTickets > 0 && spot.matchInfo.buyinTickets > PlayerManager.Instance.UserTickets)
        {
            Debug.Log(spot.spotId + " NOT ENOUGH TICKETS FOR TOURNAMENT; buyin:" + spot.matchInfo.buyinTickets + ", user tickets:" + PlayerManager.Instance.UserTickets);
            return false;
        }
        
        if (spot.matchInfo.buyinTickets == 0)
        {
            PlayerManager.Instance.UserChips -= spot.matchInfo.buyinChips;
        }
        else
        {
            PlayerManager.Instance.UserTickets -= spot.matchInfo.buyinTickets;
        }

        var repWon = Singleton<MatchManager>.Instance.GetReputationPrize(spot, wonPlace);
        var chipsWon = Singleton<MatchManager>.Instance.GetChipsPrize(spot, wonPlace);
        var ticketsWon = Singleton<MatchManager>.Instance.GetTicketPrize(spot, wonPlace);

        Debug.Log($"buyinChips:{spot.matchInfo.buyinChips}, levelLock:{spot.matchInfo.userLevelLock}, finishedAtPosition:{wonPlace}, chips won:{chipsWon}, tickets won:{ticketsWon}, rep won:{repWon}");

        PlayerManager.Instance.UserChips += chipsWon;
        PlayerManager.Instance.UserReputation += repWon;
        PlayerManager.Instance.UserTickets += ticketsWon;

        spot.data.finishedAtPosition = wonPlace;

        if (Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition))
        {
            // The event carries MatchManager's CurrentMatchInfo, not data taken from this spot.
            GameEvents.OnTournamentCompleted.Invoke(Singleton<MatchManager>.Instance.CurrentMatchInfo, spot.data.finishedAtPosition);
            CheckToBuyStatusSymbol(spot.name);
        }

        
        if (spot.spotType == SpotType.NotoriousSpot && Singleton<MatchManager>.Instance.CheckMatchWon(spot, spot.data.finishedAtPosition)) {
            // A lower notorious position number is higher in the list, so a win subtracts one.
            NotoriousList.Instance.UserNotoriousPosition = NotoriousList.Instance.UserNotoriousPosition - 1; //Move the player up one position
        }

        // Stored as JSON of spot.data under the spot's id; ResetVegas uses the same key.
        Singleton<SaveAndLoadProxy>.Instance.Save(spot.spotId, JsonUtility.ToJson(spot.data));

        return true;
    }

    /// <summary>
    /// Buys the status symbols tied to a few spot names when those spots are won; other names do
    /// nothing.
    /// </summary>
    private void CheckToBuyStatusSymbol(string spotName)
    {
        switch (spotName)
        {
            case "BUENOSAIRES":
                BuyStatusSymbol("1_0");
                BuyStatusSymbol("1_1");
                break;

            case "AMSTERDAM":
                BuyStatusSymbol("2_0");
                break;

            case "NEWDEHLI":
                BuyStatusSymbol("3_0");
                break;

            case "PORTLAND":
                BuyStatusSymbol("4_0");
                BuyStatusSymbol("4_1");
                BuyStatusSymbol("4_2");
                BuyStatusSymbol("4_3");
                break;
        }
    }

    /// <summary>
    /// Walks the status symbol menu two levels deep, type panels and then their items, and clicks
    /// every item whose info.id matches. Children without a StatusSymbolMenuItem are skipped.
    /// </summary>
    private void BuyStatusSymbol(string statusSymbol)
    {
        WorldBottomMenuContent worldBottomMenu = MenuManager.Instance.GetBottomMenu<StatusSymbolMenu>();

        Transform statusContent = worldBottomMenu.GetComponent<StatusSymbolMenu>().contentHolder;

        //Check the whole group of statusObjects and buy the matching one
        for (int i = 0; i < statusContent.childCount; i++)
        {
            Transform symbolContent = statusContent.GetChild(i).GetComponent<StatusSymbolMenuTypePanel>().contentHolder;
            
            for (int j = 0; j < symbolContent.childCount; j++)
            {
                StatusSymbolMenuItem statusSymbolMenuItem = symbolContent.GetChild(j).GetComponent<StatusSymbolMenuItem>();

                if (statusSymbolMenuItem != null && statusSymbolMenuItem.info.id == statusSymbol)
                {
                    statusSymbolMenuItem.Click();
                }
            }    
        }        
    }

    /// <summary>
    /// Picks a finishing place from a roll between 0 and 98 against cumulative thresholds. With the
    /// default table a roll of 45 is not below 30 but is below 60, so it returns 2. For notorious
    /// and main spots the second threshold is 100, which every roll is below, so those spots only
    /// ever get place 1 or 2.
    /// </summary>
    private int GetRandomPlacement(Spot spot)
    {
        int[] reqWin = { 30, 60,80,100 };

        if (spot.spotType == SpotType.NotoriousSpot)
        {
            reqWin = new[] { 50, 100, 100, 100 };
        } else if (spot.spotType == SpotType.MainSpot)
        {
            reqWin = new[] { 30, 100, 100, 100 };
        }
        
        var roll = UnityEngine.Random.Range(0, 99);

        if (roll < reqWin[0])
        {
            return 1;
        }
        
        if (roll < reqWin[1])
        {
            return 2;
        }

        if (roll < reqWin[2])
        {
            return 3;
        }
        
        return 4;

    }


    /// <summary>
    /// Clears the result of the main spot of CLUSTER6 back to 0, saves it and reloads the world
    /// scene.
    /// </summary>
    public void ResetVegas()
    {
        var vegas = WorldManager.Instance.GetMainSpotOfCluster(ClusterID.CLUSTER6);
        vegas.data.finishedAtPosition = 0;
        Singleton<SaveAndLoadProxy>.Instance.Save(vegas.spotId, JsonUtility.ToJson(vegas.data));
        SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
    }



    public void IncreaseObjectiveProgress()
    {
        Singleton<ObjectivesManager>.Instance.DebugIncreaseProgress();
    }

    public void SendFriendRequest()
    {
        // Sends the text of the first InputField found in the scene as the friend request target.
        Singleton<FriendRequestManager>.Instance.BackendSendFriendRequest(FindObjectOfType<InputField>().text);
    }
    public void SendFriendRequestByCode()
    {
        // Hides the cheats panel before the add-friend menu is shown.
        Hide();
        MenuManager.Instance.Show<AddFriendByCodeMenu>();
    }

    /// <summary>
    /// Reports the "rateUsPopup" action to APIManager along with the newPopup flag.
    /// </summary>
    public void ShowiOSReviewPopup(bool newPopup)
    {
        Singleton<APIManager>.Instance.ReportAPIAction("rateUsPopup", newPopup);
    }
}
