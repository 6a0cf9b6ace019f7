/*
 * Shows a chip reward as a chip stack plus a counting text. Show sets the target and starts the
 * count, and Update then calls CountUp each frame until the text reaches the target. The images
 * are reset when the object is disabled, and when a daily challenge starts in the world scene, so
 * the next Show redraws them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChipReward : MonoBehaviour
{
    public ChipRewardImages images;
    public Text value;

    long currentAmount;
    long targetAmount;
    float timer;
    public float duration;
    bool show;
    string _prefix = string.Empty;

    public void Show(long amount, string prefix = "")
    {
        if (gameObject.activeInHierarchy == false)
            return;

        targetAmount = amount;
        // With duration 0, a first frame with positive deltaTime makes timer/0 infinite, which is
        // clamped to 1, so the full amount shows at once.
        duration = 0;
        show = true;

        // A non-empty prefix is followed by one space before the number.
        _prefix = !string.IsNullOrEmpty(prefix) ? prefix + " " : string.Empty;

        images.Show(amount);
    }

    void OnEnable()
    {
        DailyChallengeManager.OnChallengeStarted += OnChallengeStarted;
    }

    void OnDisable()
    {
        images.Reset();
        DailyChallengeManager.OnChallengeStarted -= OnChallengeStarted;
    }

    void OnChallengeStarted()
    {
        if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE)
            images.Reset();
    }

    void Update()
    {
        if (show)
            CountUp();
    }

    void CountUp()
    {
        timer += Time.deltaTime;
        float p = (float)timer / (float)duration;

        if (p > 1)
            p = 1;

        // Below the end, the value is interpolated from 0 and truncated; for example, a target of
        // 1000 at p 0.25 shows 250.
        long diff = p >= 1 ? targetAmount : (long)Mathf.Lerp(0, targetAmount, p);
        value.text = _prefix + UITools.ShortFormatNumber(diff);

        if (diff == targetAmount)
        {
            show = false;
            timer = 0;
        }
    }
}
