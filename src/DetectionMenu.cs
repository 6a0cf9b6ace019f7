/*
 * Menu that adds nothing to BaseMenu's show behaviour; Show only forwards its arguments.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetectionMenu : BaseMenu
{
    public override void Show(params object[] args)
    {
        base.Show(args);
    }
}
