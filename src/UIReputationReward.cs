/*
 * Counts a reputation value up on a label, and later counts it down to zero and fades the label
 * and icon out. Show starts the count up. Hide either starts the count down with a particle burst
 * or only stores a new duration. Both phases share timer, duration and currentAmount, and Update
 * runs whichever flags are set.
 */
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UIReputationReward : MonoBehaviour
{
    public Image image;
    public Text textField;

    bool show;
    bool countDown;

    float timer;
    float duration;

    float currentAmount;
    float targetAmount;
    
    public void Show(float amount, float duration = 0)
    {
        targetAmount = amount;
        // With the default duration 0, timer/0 becomes infinite on the first frame, so the full
        // value shows at once.
        this.duration = duration;

        show = true;
    }

    void Update()
    {
        if (show)
            CountUp();

        if (countDown)
            CountDown();
    }

    void CountUp()
    {
        timer += Time.deltaTime;
        float p = (float)timer / (float)duration;

        if (p > 1)
            p = 1;

        // Interpolates from 0 each frame; for example, a target of 50 over 2 s shows 25 at 1 s.
        currentAmount = Mathf.Lerp(0, targetAmount, p);
        textField.text = ((int)currentAmount).ToString() + " " + LanguageManager.GetText("REPUTATION");
        if(currentAmount == targetAmount)
        {
            timer = 0;
            show = false;
        }
    }

    void CountDown()
    {
        timer += Time.deltaTime;
        float p = (float)timer / (float)duration;

        if (p > 1)
            p = 1;

        // Interpolates from the current value rather than a fixed start, so the value drops faster
        // than linearly and reaches 0 once p hits 1.
        currentAmount = Mathf.Lerp(currentAmount, targetAmount, p);
        textField.text = ((int)currentAmount).ToString() + " " + LanguageManager.GetText("REPUTATION");
        if (currentAmount == targetAmount)
        {
            // At zero, the text and icon fade out over half a second.
            textField.DOFade(0, 0.5f);
            image.DOFade(0, 0.5f);

            timer = 0;
            countDown = false;
        }
    }

    public void Hide(float duration = 1f, bool countDown = true)
    {
        if(countDown)
        {
            // The count down reuses timer and currentAmount, starting from whatever value the
            // count up last showed.
            targetAmount = 0;
            timer = 0;

            this.duration = duration;
            this.countDown = true;

            MenuParticleManager.Instance.SpawnParticles(new Vector2(0, -200), ParticleTarget.Reputation, 0, 0.5f, LevelUI.LevelParticlesID);
        }
        else
        {
            // Without a count down, only the duration changes and nothing starts.
            this.duration = duration;
        }
    }
}
