/*
 * Builds a fixed catalog of 29 timed objectives once and exposes it through one static list. Each
 * entry pairs an objective type and group with a target amount, a chip reward and a time limit in
 * seconds. Every entry counts incrementally, starts with zero progress and pays out in chips.
 * Within each pair that shares an objectiveType, the entry with the higher target also has the
 * longer duration and the larger reward. Other code reads entries from
 * ObjectivesConfig.objectDataList, which the static constructor fills before that field is first
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has no instance members, so it acts only as a holder for the static objective catalog. Adding or
/// changing an objective means editing the initializer blocks in the static constructor. Keep each
/// id string unique, because the ids are the only field that tells two entries of the same type
/// apart.
/// </summary>
public class ObjectivesConfig
{
    /// <summary>
    /// Holds the complete catalog in the order the entries are added below, not in id order. The
    /// ids are strings with gaps (there is no "2", "4" or "21" to "24"), so list index and id do
    /// not match: the entry with id "25" sits at index 18. Consumers that need a specific objective
    /// should match on id rather than on position. The field is public and writable, so any
    /// reassignment replaces the catalog for the rest of the process.
    /// </summary>
    public static List<ObjectiveData> objectDataList;
    
    
    /// <summary>
    /// Because this is an explicit static constructor, C# runs it exactly once, before the first
    /// access to objectDataList or the first instance of the class. Each initializer sets duration
    /// in seconds: 1 * 60 * 60 gives 3600 for one hour, and 24 * 60 * 60 gives 86400 for a day.
    /// Across all entries, durations run from 3600 to 86400. rewardAmount is a chip count, and
    /// targetAmount is in the unit of the objective: hands, actions, players, or chips for
    /// WIN_CHIPS, where id "37" needs 8000 chips for a 1000 chip reward. objectiveDesciptionKey is
    /// a separate string from the enum name. Pairs of entries share one key, so the key is not
    /// unique. Two keys also drop the enum prefix: POKER_STATE_BIG_STACK_BULLY uses
    /// "BIG_STACK_BULLY" and POKER_STATE_ONFIRE uses "ONFIRE".
    /// </summary>
    static ObjectivesConfig()
    {
        // Entries are collected in a local list and only published at the end of the constructor,
        // so the public field never points at a list that is still being filled here. Order of the
        // Add calls sets the order consumers see. Within a same-type pair the easier entry comes
        // first, for example ids "5" and "6" for all-in actions with targets 30 and 60 over one
        // and two hours.
        List<ObjectiveData> dataList = new List<ObjectiveData>();
        
        
        //B-0045:  Win 3 Trophies
        dataList.Add( new ObjectiveData(){
            id = "1",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.WIN_TROPHIES,
            objectiveGroup = ObjectiveGroup.WIN_TROPHIES,
            objectiveDesciptionKey = "WIN_TROPHIES",
            targetAmount = 3,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0046:  Win 3 Golden Trophies
        dataList.Add( new ObjectiveData(){
            id = "3",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.WIN_GOLDEN_TROPHIES,
            objectiveGroup = ObjectiveGroup.WIN_TROPHIES,
            objectiveDesciptionKey = "WIN_GOLDEN_TROPHIES",
            targetAmount = 3,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 4 * 60 * 60 /*4hrs*/
        } );


        //B-0047:  Have 30 All In Actions
        dataList.Add( new ObjectiveData(){
            id = "5",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.POKERACTION_ALLIN,
            objectiveGroup = ObjectiveGroup.POKERACTION,
            objectiveDesciptionKey = "POKERACTION_ALLIN",
            targetAmount = 30,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0048:  Have 60 All In Actions
        dataList.Add( new ObjectiveData(){
            id = "6",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.POKERACTION_ALLIN,
            objectiveGroup = ObjectiveGroup.POKERACTION,
            objectiveDesciptionKey = "POKERACTION_ALLIN",
            targetAmount = 60,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 3000,
            duration = 2 * 60 * 60/*2hrs*/
        } );


        //B-0049:  Bust 20 Players
        dataList.Add( new ObjectiveData(){
            id = "7",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.POKERACTION_BUST,
            objectiveGroup = ObjectiveGroup.POKERACTION,
            objectiveDesciptionKey = "POKERACTION_BUST",
            targetAmount = 20,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1 * 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0050:  Bust 80 Players
        dataList.Add( new ObjectiveData(){
            id = "8",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.POKERACTION_BUST,
            objectiveGroup = ObjectiveGroup.POKERACTION,
            objectiveDesciptionKey = "POKERACTION_BUST",
            targetAmount = 80,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 3000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0051:  Own 3 Buy Statuses
        dataList.Add( new ObjectiveData(){
            id = "9",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.BUY_STATUS_SYMBOL,
            objectiveGroup = ObjectiveGroup.STATUS_SYMBOL,
            objectiveDesciptionKey = "BUY_STATUS_SYMBOL",
            targetAmount = 3,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0052:  Own 4 Statuses
        dataList.Add( new ObjectiveData(){
            id = "10",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.BUY_STATUS_SYMBOL,
            objectiveGroup = ObjectiveGroup.STATUS_SYMBOL,
            objectiveDesciptionKey = "BUY_STATUS_SYMBOL",
            targetAmount = 4,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 3000,
            duration = 2 * 60 * 60/*2hrs*/
        } );


        //B-0053:  Have 4 Three of a Kind
        dataList.Add( new ObjectiveData(){
            id = "11",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_THREE_OF_KIND,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_THREE_OF_KIND",
            targetAmount = 4,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 500,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0054:  Have 10 Three of a Kind
        dataList.Add( new ObjectiveData(){
            id = "12",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_THREE_OF_KIND,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_THREE_OF_KIND",
            targetAmount = 10,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0055:  Have 4 Straights
        dataList.Add( new ObjectiveData(){
            id = "13",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_STRAIGHT,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_STRAIGHT",
            targetAmount = 4,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 500,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0056:  Have 10 Straights
        dataList.Add( new ObjectiveData(){
            id = "14",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_STRAIGHT,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_STRAIGHT",
            targetAmount = 10,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0057:  Win 2 Flushes
        dataList.Add( new ObjectiveData(){
            id = "15",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_FLUSH,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_FLUSH",
            targetAmount = 2,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0058:  Win 7 Flushes
        dataList.Add( new ObjectiveData(){
            id = "16",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_FLUSH,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_FLUSH",
            targetAmount = 7,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0059:  Win 2 Full Houses
        dataList.Add( new ObjectiveData(){
            id = "17",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_FULL_HOUSE,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_FULL_HOUSE",
            targetAmount = 2,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0060:  Win 5 Full Houses
        dataList.Add( new ObjectiveData(){
            id = "18",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_FULL_HOUSE,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_FULL_HOUSE",
            targetAmount = 5,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0061:  Win 2 Four Of A Kinds
        dataList.Add( new ObjectiveData(){
            id = "19",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_FOUR_OF_A_KIND,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_FOUR_OF_A_KIND",
            targetAmount = 2,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 2 * 60 * 60/*2hrs*/
        } );


        //B-0062:  Win 5 Four Of A Kinds
        dataList.Add( new ObjectiveData(){
            id = "20",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.HAND_FOUR_OF_A_KIND,
            objectiveGroup = ObjectiveGroup.WIN_HAND,
            objectiveDesciptionKey = "HAND_FOUR_OF_A_KIND",
            targetAmount = 5,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0065:  Defeat 2 Three Of A Kinds
        dataList.Add( new ObjectiveData(){
            id = "25",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_THREE_OF_KIND,
            objectiveGroup = ObjectiveGroup.DEFEAT_HAND,
            objectiveDesciptionKey = "DEFEAT_THREE_OF_KIND",
            targetAmount = 2,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 500,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0066:  Defeat 5 Three Of A Kinds
        dataList.Add( new ObjectiveData(){
            id = "26",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_THREE_OF_KIND,
            objectiveGroup = ObjectiveGroup.DEFEAT_HAND,
            objectiveDesciptionKey = "DEFEAT_THREE_OF_KIND",
            targetAmount = 5,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 12 * 60 * 60/*12hrs*/
        } );


        //B-0067:  Defeat 1 Straight
        dataList.Add( new ObjectiveData(){
            id = "27",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_STRAIGHT,
            objectiveGroup = ObjectiveGroup.DEFEAT_HAND,
            objectiveDesciptionKey = "DEFEAT_STRAIGHT",
            targetAmount = 1,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 1 * 60 * 60/*1hr*/
        } );

        //B-0068:  Defeat 6 Straights
        dataList.Add( new ObjectiveData(){
            id = "28",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_STRAIGHT,
            objectiveGroup = ObjectiveGroup.DEFEAT_HAND,
            objectiveDesciptionKey = "DEFEAT_STRAIGHT",
            targetAmount = 6,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0069:  Defeat 2 Flushes
        dataList.Add( new ObjectiveData(){
            id = "29",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_FLUSH,
            objectiveGroup = ObjectiveGroup.DEFEAT_HAND,
            objectiveDesciptionKey = "DEFEAT_FLUSH",
            targetAmount = 2,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 2 * 60 * 60/*2hrs*/
        } );


        //B-0070:  Defeat 5 Flushes
        dataList.Add( new ObjectiveData(){
            id = "30",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_FLUSH,
            objectiveGroup = ObjectiveGroup.DEFEAT_HAND,
            objectiveDesciptionKey = "DEFEAT_FLUSH",
            targetAmount = 5,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        //B-0071:  Triumph over 8 players as the Big Stack Bully
        dataList.Add( new ObjectiveData(){
            id = "31",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.POKER_STATE_BIG_STACK_BULLY,
            objectiveGroup = ObjectiveGroup.POKER_STATE,
            objectiveDesciptionKey = "BIG_STACK_BULLY",
            targetAmount = 8,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 3000,
            duration = 2 * 60 * 60/*2hrs*/
        } );


        //B-0073:  Play a match where you are on fire
        dataList.Add( new ObjectiveData(){
            id = "33",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.POKER_STATE_ONFIRE,
            objectiveGroup = ObjectiveGroup.POKER_STATE,
            objectiveDesciptionKey = "ONFIRE",
            targetAmount = 6,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 2000,
            duration = 1 * 60 * 60/*1hr*/
        } );


        //B-0075:  Play a match and win it against 2 worldtop players
        dataList.Add( new ObjectiveData(){
            id = "35",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.DEFEAT_WORLDTOP_PLAYERS,
            objectiveGroup = ObjectiveGroup.WORLDTOP_PLAYERS,
            objectiveDesciptionKey = "DEFEAT_WORLDTOP_PLAYERS",
            targetAmount = 2,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 5000,
            duration = 12 * 60 * 60/*12hrs*/
        } );


        //B-0076:  Win an accumulated 8K Chips in the current match
        dataList.Add( new ObjectiveData(){
            id = "37",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.WIN_CHIPS,
            objectiveGroup = ObjectiveGroup.WIN_CHIPS,
            objectiveDesciptionKey = "WIN_CHIPS",
            targetAmount = 8000,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 1000,
            duration = 2 * 60 * 60/*2hrs*/
        } );


        //B-0077:  Win an accumulated 20K Chips in the current match
        dataList.Add( new ObjectiveData(){
            id = "38",
            countType = ObjectiveCountType.INCREMENTAL,
            objectiveType = ObjectiveType.WIN_CHIPS,
            objectiveGroup = ObjectiveGroup.WIN_CHIPS,
            objectiveDesciptionKey = "WIN_CHIPS",
            targetAmount = 20000,
            currentAmount = 0,
            rewardType = ShopProductCurrencyType.CHIPS,
            rewardAmount = 3000,
            duration = 24 * 60 * 60/*24hrs*/
        } );


        // Assigning the finished list is the last step, so objectDataList is null until this line
        // runs and then holds all 29 entries. Nothing here removes duplicates or checks ids, so a
        // new entry that reuses an existing id string will sit alongside the old one.
        objectDataList = dataList;
    }
}
