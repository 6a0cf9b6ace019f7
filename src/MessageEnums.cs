/// <summary>
/// What a button of a personal message does; PersonalMessageManager maps each to its action.
/// </summary>
public enum PersonalMessageButtonAction
{
    CloseMessage,
    CloseMessageWithAnimation,
    OpenShopOnChips,
    OpenShopOnTickets,
    OpenNotoriousMenu,
    OpenObjectivesMenu,
    OpenStatusSymbolMenu
}

/// <summary>
/// One local notification per type; the value is also the notification's id, so a new type is
/// added at the end.
/// </summary>
public enum LocalNotificationType
{
    BONUS_SPIN,
    OBJECTIVES_AVAILABLE,
    CALENDAR_PLAY_NEXT_DAY,
    CALENDAR_CLAIM_REWARD,
    CALENDAR_CLAIM_END_REWARD
}

/// <summary>
/// The buddy's tips; the name is also the tip's save key.
/// </summary>
public enum BuddyTipId
{
    INTRO,
    LOST_FIRST_MATCH,
    NOT_ENOUGH_REPUTATION,
    NOT_ENOUGH_REPUTATION_2,
    CAN_AFFORD_MULTIPLE_STATUS_SYMBOLS,
    CLICKED_SPOT_REQUIRES_TICKET,
    CLICKED_SPOT_HAS_REPUTATIONLOCK,
    REPLAY_BRONZE_AND_SILVER,
    BOUGHT_STATUSSYMBOLS,
    WON_TOURNAMENT_1,
    WON_TOURNAMENT_2,
    WON_TOURNAMENT_3,
    LOST_TOURNAMENT,
    UNLOCK_CITY_RIODEJANEIRO,
    UNLOCK_CITY_SAOPAULO,
    UNLOCK_CITY_LONDON,
    UNLOCK_CITY_MONACO,
    UNLOCK_CITY_MACAU,
    UNLOCK_CITY_PERTH,
    UNLOCK_CITY_SYDNEY,
    UNLOCK_CITY_LOSANGELES,
    UNLOCK_CITY_LASVEGAS
}

/// <summary>
/// The HUD buttons that can carry a tip bubble.
/// </summary>
public enum ButtonTipType
{
    Ticket,
    StatusSymbol,
    Notorious
}
