/*
 * Pairs an upgrade type with its upgrade amount.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SponsorUpgrade
{
    public SponsorUpgradeType type;
    public float amount;
}
