/*
 * Declares plain data holders for a discount item, a discount cooldown end time and per-language
 * title text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class DiscountItem
{
    public string id;
    public string imageUrl;
    
    public int percentage;
}

public class DiscountData
{
    public int cooldownEndTime;
}

[System.Serializable]
public class LanguageObj
{
    public string language;
    public string title, subtitle;
}
