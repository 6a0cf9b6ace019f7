/*
 * Displays the daily challenge cards and their timer, except in the Poker scene. OnEnable
 * subscribes to time updates and challenge changes, sets the timer text and card states, and pops
 * the cards in from zero scale. A challenge change shrinks the cards, refreshes them and pops them
 * back in. Card states come from the challenge index in the data fetched once in Awake: earlier
 * cards are completed, the current one is playable or in cooldown, and later ones are locked.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FreeChipsDailyChallenge : MonoBehaviour
{
    [Header("Daily Challenge Section")]
    public DailyChallenge[] challenges;
    [Space]
    public Text timerText;

    /// <summary>
    /// Fetched once in Awake and read again on every refresh for its cooldown end, challenge index
    /// and challenge end time.
    /// </summary>
    private DailyChallengeData data;

    void Awake()
    {
        data = Singleton<DailyChallengeManager>.Instance.GetDailyChallengeData();
    }

    void OnEnable()
    {
        // In the Poker scene nothing is subscribed or animated; removing handlers that were never
        // added in OnDisable has no effect.
        if (SceneManager.GetActiveScene().name == "Poker")
        {
            return;
        }

        TimeManager.OnTimeValueUpdated += SetTimer;
        DailyChallengeManager.OnChallengeChanged += OnChallengeChanged;
        Init();
        StartCoroutine(Animate());
    }

    void OnDisable()
    {
        DailyChallengeManager.OnChallengeChanged -= OnChallengeChanged;
        TimeManager.OnTimeValueUpdated -= SetTimer;
        KillTweens();
    }

    private void Init()
    {
        SetTimer();
        UpdateChallenges();
    }

    private void KillTweens()
    {
        for (int i = 0; i <challenges.Length; i++)
        {
            challenges[i].DOKill();
        }
    }

    /// <summary>
    /// Picks one of three texts. During cooldown it shows the time until the next match inside a
    /// color tag. With no cooldown and challenge index 0 it shows a plain prompt. Otherwise it puts
    /// the time left until the daily challenge ends in place of {0}.
    /// </summary>
    private void SetTimer()
    {
        if(TimeManager.Instance == null)
        {
            Debug.LogError("[FreeChipsDailyChallenge] TimeManager.Instance == null");
            return; 
        }
    
        if (TimeManager.Instance.RealTime <= data.cooldownEndTime)
        {
            int timeLeft = data.cooldownEndTime - TimeManager.Instance.RealTime;
            string displayTime = LanguageManager.GetText("PLAY_FREE_MATCH_IN") + " <color=#F5184B>" + UITools.FormatTimeSeconds(timeLeft) + "</color>";
            timerText.text = displayTime;
        }
        else if (data.challengeIndex == 0)
        {
            timerText.text = LanguageManager.GetText("PLAY_FREE_MATCH");
        }
        else
        {
            int timeLeft = data.dailyChallengeEndTime - TimeManager.Instance.RealTime;
            string displayTime = LanguageManager.GetText("X_TO_COMPLETE_CHALLENGE").Replace("{0}", UITools.FormatTimeSeconds(timeLeft));
            timerText.text = displayTime;
        }
    }

    private IEnumerator Animate()
    {
        Init();

        for (int i = 0; i < challenges.Length; i++)
        {
            // Cards start at zero scale so the tweens below grow them in.
            challenges[i].transform.localScale = Vector3.zero;
        }

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < challenges.Length; i++)
        {
            // X scales to 1, restoring each card to normal scale after the pop-in; cards
            // animate 0.05s apart.
            challenges[i].transform.DOScaleX(1, 0.5f).SetEase(Ease.OutBack);
            challenges[i].transform.DOScaleY(1, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Waits 0.1s, then shrinks each card 0.05s apart with InBack. After waiting 0.5s for the last
    /// shrink, it refreshes the cards and replays the pop-in.
    /// </summary>
    private IEnumerator AnimateBack()
    {
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i <challenges.Length; i++)
        {
            challenges[i].transform.DOScaleX(0, 0.5f).SetEase(Ease.InBack);
            challenges[i].transform.DOScaleY(0, 0.5f).SetEase(Ease.InBack);

            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.5f);

        Init();
        StartCoroutine(Animate());
    }

    private void OnChallengeChanged(DailyChallengeNotificationType arg1, DailyChallengeData arg2)
    {
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimateBack());
        }
    }

    private void ResetChallenges()
    {
        challenges[0].challengeState = ChallengeState.Playable;
        for (int i = 1; i < challenges.Length; i++)
        {
            challenges[i].challengeState = ChallengeState.Locked;   
        }
    }

    /// <summary>
    /// Loops over the manager's challenge list rather than the card array, so there must be at
    /// least as many cards as infos. Example: index 2 with playable data gives completed,
    /// completed, playable, then locked for the rest.
    /// </summary>
    private void UpdateChallenges()
    {
        if (Singleton<DailyChallengeManager>.Instance.GetChallenges() == null)
        {
            return;
        }

        var dailyChallengeInfos = Singleton<DailyChallengeManager>.Instance.GetChallenges();

        for (int i = 0; i < dailyChallengeInfos.Length; i++)
        {
            DailyChallengeInfo info = dailyChallengeInfos[i];

            if (i < data.challengeIndex)
            {
                challenges[i].challengeState = ChallengeState.Completed;
            }
            else if (i == data.challengeIndex)
            {
                if (data.IsPlayable)
                {
                    challenges[i].challengeState = ChallengeState.Playable;
                }
                else
                {
                    challenges[i].challengeState = ChallengeState.Cooldown;
                }
            }
            else
            {
                challenges[i].challengeState = ChallengeState.Locked;
            }

            challenges[i].UpdateChallengeSize();
            challenges[i].UpdateRewardInfo(info);
        }
    }
}
