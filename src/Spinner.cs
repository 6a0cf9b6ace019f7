/*
 * Runs a vertical prize reel: Init fills the scroll content with one SpinnerItem per entry in the
 * spinner data, then a click or a drag picks the winner, tweens the content several full loops
 * past it and eases it back onto it. The reveal sequence then plays effects and grants the reward.
 * Update and LateUpdate read the content's Y position each frame to time the tick sounds and to
 * tilt the flippers. RemoveSpinnerItems, called from OnDisable, resets all of this shared state so
 * that Init can run again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class Spinner : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    /// <summary>
    /// The main spin tween uses one of these curves, chosen by GetAnimationIndex from the scroll
    /// speed at the moment the spin starts, so it needs at least three entries.
    /// </summary>
    [Header("[0] = scrollRectVelocityY < 0.4")]
    [Header("[1] = scrollRectVelocityY >= 0.4 && <= 0.8")]
    [Header("[2] = scrollRectVelocityY > 0.8")]
    [SerializeField] AnimationCurve[] m_AnimationCurves;

    [Header("Components")]
    [SerializeField] ScrollRect m_ScrollRect;
    [SerializeField] RectTransform m_Content;
    [SerializeField] SpinnerItem m_Prefab;
    [SerializeField] ContentSizeFitter m_ContentSizeFitter;
    [SerializeField] VerticalLayoutGroup m_VerticalLayoutGroup;

    [Space]
    [SerializeField] SpinnerFlipper[] m_Flippers;
    [SerializeField] Image m_SpotlightWin;
    [SerializeField] Button m_Button;
    [SerializeField] CanvasGroup m_WellDoneText;
    [SerializeField] CanvasGroup m_Glow;
    CanvasGroup m_SpinnerAlpha;

    [Space]
    [SerializeField] SpinnerItem m_FakeWinnerItem;
    [SerializeField] Transform[] m_TransformsToScale;
    [SerializeField] Transform m_Fade;

    [Space]
    [SerializeField] Transform m_FireworksParent;
    List<ParticleSystem> m_Fireworks = new List<ParticleSystem>();

    List<SpinnerItem> m_SpinnerItems = new List<SpinnerItem>();

    /// <summary>
    /// SetWinner fills slot 0 with the upward target and slot 1 with the downward one, and the cast
    /// of the spin direction picks between them. The offset slot overshoots the real target by 15
    /// to 49 units, and ScrollToRealPosition settles back from there.
    /// </summary>
    float[] m_ScrollTo = new float[2];
    float[] m_ScrollToOffset = new float[2];

    /// <summary>
    /// A drag starts a spin once it has moved the content more than this far above or below the
    /// position SetWinner recorded.
    /// </summary>
    float m_DragMargin = 100;
    float m_SpinTime = 8f;

    /// <summary>
    /// Update keeps the fake tick sound on while spinTimer lies between these two values, strictly
    /// between 5.5 and 7.5. With m_SpinTime at 8, that is from 0.5 s to 2.5 s after the spin
    /// starts.
    /// </summary>
    float m_FakeTimerMax = 5.5f;
    float m_FakeTimerMin = 7.5f;

    bool m_IsSpinning;
    bool m_FirstSpinCompleted;
    bool m_CanSpin;
    bool m_PlayFakeSound;

    /// <summary>
    /// The content's Y position at the moment SetWinner ran. OnDrag measures the drag distance from
    /// this value.
    /// </summary>
    float m_ContentAnchorPosY;
    SpinDirection m_SavedSpinDirection;

    SpinnerItem m_Winner;
    SpinnerItem m_CurrentItem;
    SpinnerData m_SpinnerData;

    AudioSource m_SpikeHitSound; 

    void Awake() {
        m_SpinnerAlpha = GetComponent<CanvasGroup>();
        m_SpikeHitSound = SoundManager.Instance.GetSound("SpinClick");
        GetFireworks();
    }

    /// <summary>
    /// Every child of m_FireworksParent is expected to carry a ParticleSystem. A child without one
    /// adds a null entry, and Fireworks would then call Play on it.
    /// </summary>
    void GetFireworks() {
        for(int i = 0; i < m_FireworksParent.childCount; i++) {
            m_Fireworks.Add(m_FireworksParent.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    /// <summary>
    /// The zero-duration DOTween calls snap the fade panel and the winner copy straight back to
    /// their start state, undoing what the last reveal changed.
    /// </summary>
    void OnEnable() {
        m_WellDoneText.gameObject.SetActive(false);
        m_Glow.alpha = 0;
        m_SpinnerAlpha.alpha = 1f;
        m_FakeWinnerItem.gameObject.SetActive(false);
        m_Fade.DOLocalMoveY(-600f, 0);
        m_FakeWinnerItem.transform.DOScale(1f, 0);
    }

    void OnDisable() {
        RemoveSpinnerItems();
        CancelInvoke("OpenMenu");
    }

    /// <summary>
    /// Items appear over time through the coroutine, so spinning stays blocked until it finishes.
    /// Setting each flipper's SpinType switches its colour at once.
    /// </summary>
    public void Init(SpinnerData spinnerData) {
        m_SpinnerData = spinnerData;
        StartCoroutine(AddSpinnerItems());
        m_Prefab.gameObject.SetActive(false);
        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].SpinType = spinnerData.spinnerType;
        }
    }

    IEnumerator AddSpinnerItems() {
        for(int i = 0; i < m_SpinnerData.itemDataList.Count; i++) {
            // The prefab is deactivated after the coroutine starts, so each copy is activated
            // explicitly below.
            var item = Instantiate(m_Prefab, m_Content, false);
            item.data = m_SpinnerData.itemDataList[i];
            item.Init();
            item.SetColor(m_SpinnerData.spinnerType);
            m_SpinnerItems.Add(item);
            item.gameObject.SetActive(true);
            item.transform.localScale = Vector2.zero;
            // Each item's scale-in tween carries the shared "SpinnerTween" id, so
            // RemoveSpinnerItems can kill it along with the spin tweens.
            item.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetId("SpinnerTween");
            yield return new WaitForSeconds(0.03f);
        }
        // The starting item is taken as index 2, so the data needs at least three items.
        // GetDifferenceBetween measures the first spin from this item.
        m_CurrentItem = m_SpinnerItems[2];
        // The infinite-scroll component is added only after all items exist, and removed again in
        // RemoveSpinnerItems.
        gameObject.AddComponent<UI_InfiniteScroll>().Init();
        m_CanSpin = true;
    }

    /// <summary>
    /// Returns the reel to its state before Init. It kills the tagged tweens, destroys the items
    /// and the scroll component, stops particles, confetti and coroutines, and zeroes the flipper
    /// tracking state so the next LateUpdate starts level.
    /// </summary>
    void RemoveSpinnerItems() {
        DOTween.Kill("SpinnerTween", false);
        if(gameObject.GetComponent<UI_InfiniteScroll>() != null) {
            Destroy(gameObject.GetComponent<UI_InfiniteScroll>());
        }
        foreach(Transform child in m_Content) {
            Destroy(child.gameObject);
        }

        m_SpinnerItems = new List<SpinnerItem>();

        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].SetFlipperParticleState(false);
        }

        m_ContentSizeFitter.enabled = true;
        m_VerticalLayoutGroup.enabled = true;

        m_Content.anchoredPosition = Vector2.zero;
        m_ScrollRect.velocity = Vector2.zero;
        m_IsSpinning = false;
        m_ScrollRect.vertical = true;
        m_SpotlightWin.gameObject.SetActive(false);
        m_Button.interactable = true;
        CancelInvoke("StopParticles");

        if(ConfettiManager.Instance != null) {
            ConfettiManager.Instance.StopConfetti();
        }

        StopAllCoroutines();
        middlepoint = 0f;
        lastAnchoredPositionY = 0f;
        angle = 0f;
        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].Angle = angle;
        }
    }

    /// <summary>
    /// Button spins always go up. SetWinner must run first because SpinWheel reads the targets it
    /// stores.
    /// </summary>
    public void OnClick() {
        if(!m_CanSpin) return;
        if(m_IsSpinning) return;
        SetWinner();
        SpinWheel(SpinDirection.Up);
    }

    void SpinWheel(SpinDirection direction) {
        if(m_IsSpinning) return;
        m_IsSpinning = true;
        // The speed is read before DisableScrolling zeroes the velocity. Reversing these two lines
        // would always pick curve 0.
        var animationIndex = GetAnimationIndex(GetCalculatedScrollVelocity());
        DisableScrolling();
        m_CanSpin = false;
        StartCoroutine(PlayFakeSound());
        // Restarting spinTimer here starts the fake-sound window that Update checks.
        spinTimer = m_SpinTime;
        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].SetFlipperParticleState(true);
        }
        // The first tween runs m_SpinTime seconds to the overshoot position. Its completion starts
        // the settle tween and sets m_FirstSpinCompleted, which makes LateUpdate level the
        // flippers.
        m_Content.DOAnchorPosY(m_ScrollToOffset[(int)direction], m_SpinTime).SetEase(m_AnimationCurves[animationIndex]).OnComplete(() => {
            ScrollToRealPosition(m_ScrollTo[(int)direction], m_ScrollToOffset[(int)direction]);
            m_FirstSpinCompleted = true;
        }).SetId("SpinnerTween");
        m_CurrentItem = m_Winner;
        // Flipper particles stop one second before the main tween ends.
        Invoke("StopParticles", m_SpinTime - 1);
    }

    void StopParticles() {
        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].SetFlipperParticleState(false);
        }
    }

    void ScrollToRealPosition(float realPos, float offsetPos) {
        if(ConfettiManager.Instance != null) {
            ConfettiManager.Instance.ShowConfetti(ConfettiManager.Instance.confettiMaterial);
        }
        // The settle time scales with the overshoot distance: 2 seconds per 100 units. An
        // overshoot of 30 gives 30 * 2 / 100 = 0.6 s. The possible 15 to 49 units give 0.3 s to
        // 0.98 s.
        var actualTime = (Mathf.Abs(offsetPos - realPos) * 2) / 100f;
        m_Content.DOAnchorPosY(realPos, actualTime).SetEase(Ease.InQuad).SetId("SpinnerTween");
        StartCoroutine(DelayedShowPrize(actualTime));
    }

    /// <summary>
    /// Waits for the settle tween plus 0.2 s, then clears m_IsSpinning and shows the winner on a
    /// separate copy item while the reel fades out.
    /// </summary>
    IEnumerator DelayedShowPrize(float time) {
        yield return new WaitForSeconds(time + 0.2f);
        m_ScrollRect.velocity = Vector2.zero;
        m_IsSpinning = false;

        m_WellDoneText.alpha = 0f;
        m_WellDoneText.gameObject.SetActive(true);
        m_WellDoneText.DOFade(1f, 0.5f).SetId("SpinnerTween");

        m_SpotlightWin.gameObject.SetActive(true);
        m_SpinnerAlpha.DOFade(0, 0.25f);

        m_FakeWinnerItem.gameObject.SetActive(true);
        m_FakeWinnerItem.data = m_Winner.data;
        m_FakeWinnerItem.Init();
        m_FakeWinnerItem.SetColor(m_SpinnerData.spinnerType);

        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].FadeOut(0.5f);
        }
        for(int i = 0; i < m_TransformsToScale.Length; i++) {
            m_TransformsToScale[i].DOScale(1.3f, 0.5f).SetEase(Ease.InOutSine);
        }
        SoundManager.Instance.PlaySound("TrophyGold", 0f, 0.2f);
        SoundManager.Instance.PlaySound("Bust");
        SoundManager.Instance.PlaySound("NotoriousClimbing");
        // The second phase, with fireworks, glow and reward, starts after the 0.5 s fades and
        // scales have finished.
        yield return new WaitForSeconds(0.55f);
        StartCoroutine(Fireworks());
        SoundManager.Instance.PlaySound("Cheering");
        SoundManager.Instance.PlaySound("SponsorshipReward", 0f, 0.5f);
        SoundManager.Instance.PlaySound("Bust");
        m_Fade.DOLocalMoveY(400, 1.5f);
        m_FakeWinnerItem.SetAsWinner();
        m_Glow.DOFade(1f, 0.3f).SetId("SpinnerTween");
        GiveReward();
    }

    /// <summary>
    /// Fires every firework once in random order, 0.1 to 0.4 s apart. The sound name is "Fireworks"
    /// plus a number: i = 0..3 gives 1..4, and any later index uses 1.
    /// </summary>
    IEnumerator Fireworks() {
        m_Fireworks.Shuffle<ParticleSystem>();
        int fireworkIndex;
        string fireworksSound;
        for(int i = 0; i < m_Fireworks.Count; i++) {
            m_Fireworks[i].Play();
            fireworksSound = "Fireworks1".TrimEnd('1');
            fireworkIndex = i;
            if(fireworkIndex > 3) {
                fireworkIndex = 1;
            } else {
                fireworkIndex++;
            }
            fireworksSound += fireworkIndex;
            SoundManager.Instance.PlaySound(fireworksSound);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));
        }
    }

    /// <summary>
    /// Only chips, tickets and reputation spawn particles. Any other prize type spawns nothing, but
    /// the menu still opens 3 s later unless OnDisable cancels it.
    /// </summary>
    void GiveReward() {
        var position = new Vector2(0f, 50f);
        switch(m_Winner.data.type) {
            case SpinnerPrizeType.Chips:
                MenuParticleManager.Instance.SpawnParticles(position, ParticleTarget.Chips, m_Winner.data.amount);
                break;
            case SpinnerPrizeType.Tickets:
                MenuParticleManager.Instance.SpawnParticles(position, ParticleTarget.Tickets, m_Winner.data.amount);
                break;
            case SpinnerPrizeType.Reputation:
                MenuParticleManager.Instance.SpawnParticles(position, ParticleTarget.Reputation, m_Winner.data.amount);
                break;
        }
        Invoke("OpenMenu", 3f);
    }

    /// <summary>
    /// The three paid spinner types return to the spin shop, and every other type goes to the
    /// progress menu.
    /// </summary>
    void OpenMenu() {
        switch(m_SpinnerData.spinnerType) {
            case SpinnerType.PaidSpinner1:
            case SpinnerType.PaidSpinner10:
            case SpinnerType.PaidSpinner30:
                MenuManager.Instance.ShowWithTransition<SpinShopMenu>(MenuManager.Instance.GetBottomMenu<SpinMenu>());
                break;
            default:
                MenuManager.Instance.ShowWithTransition<SpinProgressMenu>(MenuManager.Instance.GetBottomMenu<SpinMenu>());
                break;
        }
    }

    /// <summary>
    /// Matches by amount alone, so two items with equal amounts resolve to the first one. With no
    /// match it returns null, and SetWinner would then fail on it.
    /// </summary>
    SpinnerItem GetSpinnerItemWinner(SpinnerItemData itemData) {
        for(int i = 0; i < m_SpinnerItems.Count; i++) {
            if(m_SpinnerItems[i].data.amount == itemData.amount) {
                return m_SpinnerItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Target = loops of the full content height, plus the current Y, plus the index distance from
    /// the current item in item heights. Example: height 1600, 6 spins, Y 0, current index 2,
    /// winner index 5, item height 160: 9600 + 0 + 3 * 160 = 10080. Down subtracts the loops
    /// instead.
    /// </summary>
    float GetNextScrollPosition(SpinDirection direction, SpinnerItem spinnerItem, int spins = 6) {
        switch(direction) {
            case SpinDirection.Up:
                return (m_Content.rect.height * spins) + m_Content.anchoredPosition.y + (GetDifferenceBetween(m_CurrentItem, spinnerItem) * spinnerItem.GetComponent<RectTransform>().rect.height);
            case SpinDirection.Down:
                return (-m_Content.rect.height * spins) + m_Content.anchoredPosition.y + (GetDifferenceBetween(m_CurrentItem, spinnerItem) * spinnerItem.GetComponent<RectTransform>().rect.height);
            default:
                return 0f;
        }
    }

    int GetDifferenceBetween(SpinnerItem a, SpinnerItem b) {
        return GetIndexOfList(b) - GetIndexOfList(a);
    }

    /// <summary>
    /// Also compares by amount. An item with no match counts as index 0.
    /// </summary>
    int GetIndexOfList(SpinnerItem spinnerItem) {
        for(int i = 0; i < m_SpinnerItems.Count; i++) {
            if(spinnerItem.data.amount == m_SpinnerItems[i].data.amount) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Clears m_FirstSpinCompleted so the flippers tilt again, hides the button, and computes both
    /// directions' targets ahead of time, because a drag may still go either way.
    /// </summary>
    void SetWinner() {
        if(m_IsSpinning) return;
        m_FirstSpinCompleted = false;
        m_Button.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        m_Button.interactable = false;
        m_Winner = GetSpinnerItemWinner(m_SpinnerData.itemDataPrize);
        m_ScrollTo[0] = GetNextScrollPosition(SpinDirection.Up, m_Winner);
        m_ScrollToOffset[0] = m_ScrollTo[0] + Random.Range(15f, 49f);
        m_ScrollTo[1] = GetNextScrollPosition(SpinDirection.Down, m_Winner);
        m_ScrollToOffset[1] = m_ScrollTo[1] + Random.Range(-49f, -15f);
        m_ContentAnchorPosY = m_Content.anchoredPosition.y;
    }

    /// <summary>
    /// Beginning a drag chooses the winner right away. The drag only sets the direction.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        if(!m_CanSpin) return;
        if(m_IsSpinning) return;
        SetWinner();
    }

    public void OnDrag(PointerEventData eventData) {
        if(!m_CanSpin) return;
        if(m_IsSpinning) return;
        // Crossing the 100-unit margin starts the spin mid-drag. After that, m_IsSpinning makes
        // the later handlers return early.
        if(m_Content.anchoredPosition.y > m_ContentAnchorPosY + m_DragMargin) {
            SpinWheel(SpinDirection.Up);
        } else if(m_Content.anchoredPosition.y < m_ContentAnchorPosY + -m_DragMargin) {
            SpinWheel(SpinDirection.Down);
        }
        // Remembers which side of the start position the content is on, so releasing short of the
        // margin still spins that way.
        if(m_Content.anchoredPosition.y > m_ContentAnchorPosY) {
            m_SavedSpinDirection = SpinDirection.Up;
        } else if(m_Content.anchoredPosition.y < m_ContentAnchorPosY) {
            m_SavedSpinDirection = SpinDirection.Down;
        }
    }

    /// <summary>
    /// A release before any movement keeps the previously saved direction.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        if(!m_CanSpin) return;
        if(m_IsSpinning) return;
        SpinWheel(m_SavedSpinDirection);
        m_ScrollRect.vertical = false;
    }

    /// <summary>
    /// Example: a speed of 0.65 falls in the middle band and returns 1.
    /// </summary>
    int GetAnimationIndex(float calculatedScrollVelocity) {
        if(calculatedScrollVelocity < 0.4f) {
            return 0;
        } else if(calculatedScrollVelocity >= 0.4f && calculatedScrollVelocity <= 0.8f) {
            return 1;
        } else if(calculatedScrollVelocity > 0.8f) {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Scroll velocity is divided by 1000 and clamped to ±1, then made positive. A velocity of -650
    /// gives 0.65.
    /// </summary>
    float GetCalculatedScrollVelocity() {
        var velocity = m_ScrollRect.velocity.y / 1000f;
        if(velocity > 1) {
            velocity = 1;
        } else if(velocity < -1) {
            velocity = -1;
        }
        return Mathf.Abs(velocity);
    }

    /// <summary>
    /// Outside the fake-sound window, a tick plays once each time the content Y enters a 30-unit
    /// band around 80 above or 80 below the current middlepoint. canPlaySpikeSound latches inside a
    /// band and clears when Y leaves both bands.
    /// </summary>
    void Update() {
        spinTimer -= Time.deltaTime;
        if(spinTimer < m_FakeTimerMin && spinTimer > m_FakeTimerMax) {
            // Setting the latch during the fake window stops a band the content is already inside
            // from ticking again when the window ends.
            m_PlayFakeSound = true;
            canPlaySpikeSound = true;
        } else {
            m_PlayFakeSound = false;
        }
        if(m_PlayFakeSound) return;
        if(m_Content.anchoredPosition.y >= (middlepoint + (80 - spikeTreshold)) && m_Content.anchoredPosition.y <= (middlepoint + (80 + spikeTreshold))) {
            if(canPlaySpikeSound) return;
            if(!canPlaySpikeSound) canPlaySpikeSound = true;
            SoundManager.Instance.PlaySound(m_SpikeHitSound);
        } else if(m_Content.anchoredPosition.y >= (middlepoint - (80 + spikeTreshold)) && m_Content.anchoredPosition.y <= (middlepoint - (80 - spikeTreshold))) {
            if(canPlaySpikeSound) return;
            if(!canPlaySpikeSound) canPlaySpikeSound = true;
            SoundManager.Instance.PlaySound(m_SpikeHitSound);
        } else {
            canPlaySpikeSound = false;
        }
    }

    /// <summary>
    /// After each spin it waits for the fake window, then ticks every 0.08 s until Update clears
    /// the flag, giving about 25 ticks over 2 s.
    /// </summary>
    IEnumerator PlayFakeSound() {
        yield return new WaitUntil(() => m_PlayFakeSound);
        while(m_PlayFakeSound) {
            yield return new WaitForSeconds(0.08f);
            SoundManager.Instance.PlaySound(m_SpikeHitSound);
        }
    }

    // FLIPPERS

    float middlepoint = 0f;
    float lastAnchoredPositionY = 0f;
    float threshold = 55f;
    float spikeTreshold = 30f;
    float angle = 0f;
    bool canPlaySpikeSound;
    float spinTimer;

    /// <summary>
    /// Tilts the flippers from the frame-to-frame content movement once the content is more than 55
    /// units from middlepoint, and eases them back to 0 inside that range or after the first spin
    /// completes.
    /// </summary>
    void LateUpdate() {
        if(m_FirstSpinCompleted) {
            SetAngle(0f);
        } else {
            if(Mathf.Abs(m_Content.anchoredPosition.y - middlepoint) > threshold) {
                var difference = m_Content.anchoredPosition.y - lastAnchoredPositionY;
                // Each frame adds at most ±30 degrees, and past ±65 the angle snaps to the limit
                // without easing.
                if(difference > 30) {
                    difference = 30;
                } else if(difference < -30) {
                    difference = -30;
                }
                angle += difference;
                if(angle > 65f) {
                    SetAngle(65f, false);
                } else if(angle < -65f) {
                    SetAngle(-65f, false);
                }
            } else {
                SetAngle(0f);
            }
        }
        // middlepoint follows the content in 160-unit steps, and each step starts a new tilt cycle
        // and a new pair of tick bands.
        if(m_Content.anchoredPosition.y > middlepoint + 160) {
            middlepoint += 160f;
            SetAngle(0f);
        } else if(m_Content.anchoredPosition.y < middlepoint - 160) {
            middlepoint -= 160f;
            SetAngle(0f);
        }
        for(int i = 0; i < m_Flippers.Length; i++) {
            m_Flippers[i].Angle = angle;
        }
        lastAnchoredPositionY = m_Content.anchoredPosition.y;
    }

    /// <summary>
    /// Lerping by 10 × deltaTime each frame closes most of the gap within a few frames.
    /// </summary>
    void SetAngle(float amount, bool lerp = true) {
        if(lerp) {
            angle = Mathf.Lerp(angle, amount, 10f * Time.deltaTime);
        } else {
            angle = amount;
        }
    }

    void EnableScrolling() {
        m_ScrollRect.vertical = true;
    }

    /// <summary>
    /// Zeroing the velocity stops any remaining inertia from moving the content while tweens drive
    /// it.
    /// </summary>
    void DisableScrolling() {
        m_ScrollRect.vertical = false;
        m_ScrollRect.velocity = Vector2.zero;
    }
}
