/*
 * Shows offer art for one spin token: ShowSpin hides all three spin objects, then activates the
 * one whose token id matches spinName, leaving all hidden for any other name.
 */
using UnityEngine;

public class SpinnersOfferHandler : MonoBehaviour
{
    [SerializeField]
    GameObject m_SuperSpin;
    [SerializeField]
    GameObject m_MegaSpin;
    [SerializeField]
    GameObject m_UltraSpin;

    public void ShowSpin(string spinName)
    {
        HideSpins();
        switch (spinName)
        {
            case "superSpinToken":
                m_SuperSpin.SetActive(true);
                break;
            case "megaSpinToken":
                m_MegaSpin.SetActive(true);
                break;
            case "ultraSpinToken":
                m_UltraSpin.SetActive(true);
                break;
        }
    }

    void HideSpins()
    {
        m_SuperSpin.SetActive(false);
        m_MegaSpin.SetActive(false);
        m_UltraSpin.SetActive(false);
    }
}
