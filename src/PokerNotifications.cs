/*
 * Shows one notice at a time over the poker table. ShowNotification stops any running notice and
 * starts a coroutine that sets the localized text, scales it in, waits m_ShowSeconds, scales it
 * out and hides it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short notices over the poker table, such as the hand being skipped.
/// </summary>
public class PokerNotifications : MonoBehaviour
{
    public static PokerNotifications Instance;

    [SerializeField] private Text m_Text;
    [SerializeField] private float m_ShowSeconds = 1.5f;

    private Coroutine _routine;

    private void Awake()
    {
        Instance = this;
        m_Text.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Clears the static only if it still points here, so a newer instance is not cleared.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ShowNotification(PokerNotificationType type)
    {
        // A new notice cuts the running one short.
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }
        _routine = StartCoroutine(Show(type));
    }

    private IEnumerator Show(PokerNotificationType type)
    {
        m_Text.gameObject.SetActive(true);
        // SkipRound uses the key "SKIP_ROUND"; any other type uses its enum name as the key.
        m_Text.text = LanguageManager.GetText(type == PokerNotificationType.SkipRound ? "SKIP_ROUND" : type.ToString()).ToUpper();
        m_Text.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(m_ShowSeconds);
        m_Text.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.3f);
        m_Text.gameObject.SetActive(false);
        _routine = null;
    }
}
