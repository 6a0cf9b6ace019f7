/*
 * Shows a seat's or the pot's chip amount as short text plus a chip stack, and the last action as
 * a label. UpdateAmount creates the FicheStack through FicheManager on the first nonzero amount
 * and later refills it from FichesCalculator, applying the scale stored by SetScale. UpdateState
 * shows the action name with a pulse and remembers it, so a later CHECK can leave it alone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChipBet : MonoBehaviour
{
    public Text text;
    /// <summary>
    /// When true the object stays visible at a zero amount.
    /// </summary>
    public bool _isPot;

    [HideInInspector]
    public int seatIndex;
    public RectTransform chipStackHolder;

    private FicheStack m_FicheStack;
    public FicheStack ficheStack
    {
        get
        {
            return m_FicheStack;
        }
        set
        {
            m_FicheStack = value;
        }
    }

    public LanguageText actiontext;

    private PokerAction _previousAction;
    public long chipAmount;

    /// <summary>
    /// Scale applied to the stack on each nonzero UpdateAmount; SetScale only stores it, so it
    /// takes effect on the next update.
    /// </summary>
    private Vector3 setScale = Vector3.one;
    public Vector3 getScale
    {
        get
        {
            return setScale;
        }
    }

    public void UpdateAmount(long amount)
    {
        chipAmount = amount;
        text.text = UITools.ShortFormatNumber(amount);
        if (amount > 0)
        {
            gameObject.SetActive(true);
        }
        else if (!_isPot)
        {
            gameObject.SetActive(false);
        }
        // Zero empties any existing stack and returns before a stack could be spawned.
        if (amount == 0)
        {
            if (m_FicheStack != null)
                m_FicheStack.ClearStack();

            return;
        }


        if (m_FicheStack == null)
        {
            m_FicheStack = FicheManager.Instance.SpawnFicheStack(amount, chipStackHolder).GetComponent<FicheStack>();
        }
        else
        {
			
            m_FicheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount));
        }
        m_FicheStack.transform.localScale = setScale;
    }

    public void UpdateState(PokerAction action)
    {
        gameObject.SetActive(true);
        actiontext.ClearText();

        if (action == PokerAction.CHECK)
            if (_previousAction == PokerAction.FOLD || _previousAction == PokerAction.ALLIN)
                return;

        // Blinds and CHECK leave the label cleared and do not replace _previousAction.
        if (action == PokerAction.SMALLBLIND ||
            action == PokerAction.BIGBLIND || action == PokerAction.CHECK)
        {
            return;
        }
        actiontext.ShowText(action.ToString());
        _previousAction = action;

        // Scales up to 1.2 over 0.3s; the second tween waits 0.3s, then eases back to 1.0.
        actiontext.transform.DOScale(1.2f, 0.3f);
        actiontext.transform.DOScale(1.0f, 0.3f).SetEase(Ease.InOutSine).SetDelay(0.3f);

    }

    void LoadChipStacks()
    {
    }

    public Vector2 GetChipsPos()
    {
        return chipStackHolder.GetComponent<RectTransform>().anchoredPosition;
    }

    public void SetScale(Vector3 scale)
    {
        setScale = scale;
    }

    public void ClearFicheStacks()
    {
    }
}
