/*
 * Each time the object is enabled, fills five text labels with short-formatted amounts read from
 * fixed slots of the PaidSpinner10 spinner data. The item list must hold at least nine entries,
 * since slot 8 feeds the main prize label.
 */
using UnityEngine;
using UnityEngine.UI;

public class MegaSpin : MonoBehaviour
{
    [SerializeField]
    private Text entryMegaFirst;
    [SerializeField]
    private Text entryMegaSecond;
    [SerializeField]
    private Text entryMegaFourth;

    [SerializeField]
    private Text entryMegaFifth;

    [SerializeField]
    private Text mainPrizeMega;

    void OnEnable()
    {
        SpinnerData spinData = SpinnerManager.Instance.GetSpinnerData(SpinnerType.PaidSpinner10, false);
        entryMegaFirst.text = spinData.itemDataList[2].amount.ShortFormatNumber(false, 1000000000, 3);
        entryMegaSecond.text = spinData.itemDataList[3].amount.ShortFormatNumber(false, 1000000000, 3);
        entryMegaFourth.text = spinData.itemDataList[0].amount.ShortFormatNumber(false, 1000000000, 3);
        // Slot 1 is shown with an "x" placed in front of the formatted amount.
        entryMegaFifth.text = "x" + spinData.itemDataList[1].amount.ShortFormatNumber(false, 1000000000, 3);

        mainPrizeMega.text = spinData.itemDataList[8].amount.ShortFormatNumber(true, 1000000000, 3);
    }
}
