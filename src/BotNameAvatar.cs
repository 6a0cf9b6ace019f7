/*
 * Serializable record pairing a bot name with an avatar sprite and a selectable flag.
 */
using System;
using UnityEngine;

[Serializable]
public class BotNameAvatar
{
    public string name;
    public Sprite avatar;
    public bool selectable;
}
