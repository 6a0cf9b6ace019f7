/*
 * Lists each player's name and chip stack in two UI Text fields, one for the user's table and one
 * for the other table. The lists are refreshed at the end of every poker round. Start subscribes
 * both handlers. The new-round handler draws the tables once and then unsubscribes, so only the
 * first new round triggers it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMultiTableView : MonoBehaviour {

    public Text userTable;
    public Text otherTable;

	// Use this for initialization
	void Start () {
        PokerEventHandler.PokerRoomNewRoundEvent += NewRoundHandler;
        PokerEventHandler.PokerRoomEndRoundEvent += EndRoundHandler;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ToggleActive()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The first new-round event draws the tables before any round has ended. It then removes
    /// itself, so later rounds update only through EndRoundHandler.
    /// </summary>
    void NewRoundHandler(PokerGameData gameData)
    {
        EndRoundHandler(gameData);
        PokerEventHandler.PokerRoomNewRoundEvent -= NewRoundHandler;
    }

    void EndRoundHandler(PokerGameData gameData)
    {
        // Unity's overloaded bool conversion makes this true when either Text is unassigned or
        // destroyed, so nothing is written.
        if (!userTable || !otherTable)
        {
            return;
        }

        string playerStr = string.Empty;
        int numPlayers = gameData.Players.Count;
        for (int i = 0; i < numPlayers; ++i)
        {
            playerStr += (gameData.Players[i].Name + ", chips:" + gameData.Players[i].Stack + "\n");
        }
        userTable.text = playerStr;

        playerStr = string.Empty;
        numPlayers = gameData.OtherTablePlayers.Count;
        for (int i = 0; i < numPlayers; ++i)
        {
            playerStr += (gameData.OtherTablePlayers[i].Name + ", chips:" + gameData.OtherTablePlayers[i].Stack + "\n");
        }
        otherTable.text = playerStr;
    }
}
