/*
 * Groups one CalendarTranslation per language so that a single JSON object with one field per
 * language fills all of them.
 */
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Items;
using System;

[System.Serializable]
public class CalendarTranslations{
	
	//CALENDAR
	public CalendarTranslation english;
	public CalendarTranslation german;
	public CalendarTranslation spanish;
	public CalendarTranslation french;
	public CalendarTranslation italian;
	public CalendarTranslation portuguese;
	public CalendarTranslation russian;
}
