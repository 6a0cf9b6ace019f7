using System.Collections.Generic;

//BACKEND REMOTE SETTINGS READ

[System.Serializable]
public class CrossPromotionData {
    /// <summary>
    /// Read from remote settings by field name; if the key is missing, the list keeps its empty
    /// initializer.
    /// </summary>
    public EndGameCrossPromotion endGameCrossPromotion;
    public List<RegularCrossPromotion> regularCrossPromotionList = new List<RegularCrossPromotion>();
}

[System.Serializable]
public class EndGameCrossPromotion
{
    public bool enabled; //Activar o desactivar escena endGamePromotion
    public bool showAtStart; //Mostrar escena de endGame en Init o al terminar los spin
    /// <summary>
    /// Both bounds must hold, so a min above max excludes every player.
    /// </summary>
    public int minPayingSegment; //Player tiene que cumplir con el min value del segmento de jugador pagador
    public int maxPayingSegment; //Player tiene que cumplir con el max value del segmento de jugador pagador
}

[System.Serializable]
public class RegularCrossPromotion {
    public int region; //Pais de la promo en la lista de regiones
    public bool enabled; //Activar o desactivar promo del pais
    public int percentageShow; //porcentaje en el que mostrar el pop up de promo
    public int interval; //Intervalo de X SPINS en el que se puede mostrar el pop up
    public int minPayingSegment; //Player tiene que cumplir con el min value del segmento de jugador pagador
    public int maxPayingSegment; //Player tiene que cumplir con el max value del segmento de jugador pagador
}

//BACKEND SAVEDATA READ

[System.Serializable]
public class CrossPromotionSaveData {
    /// <summary>
    /// Persisted with the player save, so the cooldown and the show count survive restarts.
    /// </summary>
    public int cooldownEndTime = 0; //Guardar real time cuando se muestra para controlar si puede volver a mostrar o no
	public int amountShown = 0; //Guardar cantidad de veces que muestra el popUp
	public bool stopShowing = false; //Si estan mostradas las X veces que se esperaba que aparezcan dejar de mostrar el Popup
}
