/*
 * Drives the visual side of a slot machine from static Events: it lays out and animates the reels
 * at start-up, spins them to server-given indexes, then shows wins by highlighting paylines,
 * symbols, swooshes, text and particles. Each long animation runs as a coroutine bracketed by
 * Events.Hold before it and Events.Continue in its completion callback, so the event-driven game
 * flow waits for the visuals. The current SpinResponseModel and the list of line payouts being
 * shown are kept in fields and read by the win, skip and particle methods. Spin must arrive before
 * ShowWinnings, because the win logic reads bet and total win from the stored spin data.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using IxdeTo.PokerWorld.Slots.Spines;
using IxdeTo.PokerWorld.Slots.Reels;
using IxdeTo.PokerWorld.Slots.Responses;
using DG.Tweening;

namespace IxdeTo.PokerWorld.Slots
{
    public class View : MonoBehaviour
    {
        /// <summary>
        /// Gates every Events.Hold and Events.Continue call; it is read again inside completion
        /// callbacks, so if the engine stops mid-animation the finished animation does not resume
        /// the state flow.
        /// </summary>
        bool m_EngineStarted;
        [SerializeField] RectTransform m_MainHolder;
        [Space, SerializeField] RectTransform m_SlotsHolder;
        /// <summary>
        /// Anchored X position the slots holder slides to on small screens while the pay table is
        /// open.
        /// </summary>
        [SerializeField] float m_SlotsXOffsetSmallScreen;
        [Space, SerializeField] HorizontalLayoutGroup m_ReelsLayoutGroup;
        [SerializeField] List<Reel> m_Reels;
        [SerializeField] List<HighlightReel> m_HighlightReels;
        [SerializeField] List<Swoosh> m_Swooshes;
        [Space, SerializeField] Paylines m_Paylines;
        /// <summary>
        /// Last spin result, set by Spin and read by the win animations for bet, total win,
        /// auto-spin and bankruptcy flags.
        /// </summary>
        SpinResponseModel m_SpinData;
        State m_EngineState;
        /// <summary>
        /// Seconds between successive reels starting, also added per reel to each reel's spin
        /// duration so they stop left to right.
        /// </summary>
        float m_IntervalBetweenReels = 0.25f;
        /// <summary>
        /// Payout lines of the current win; replaced at the start of each WinningsAnimation and
        /// read by SkipWinningsAnimation and GetLinePayoutInfoByIndex.
        /// </summary>
        List<LinePayoutInfo> m_LinePayoutInfosToShow = new List<LinePayoutInfo>();
        /// <summary>
        /// While true, the per-line payout highlight repeats until something stops it; auto-spin
        /// turns it off.
        /// </summary>
        bool m_LoopPayouts = true;
        float m_LoopPayoutsInterval = 0.1f;

        void Awake()
        {
            // Subscriptions are to static events, so each one must be removed in OnDestroy or the
            // static delegates would keep calling into this destroyed view.
            Events.OnEngineStart += EngineStarted;
            Events.OnEngineStop += EngineStopped;
            Events.OnSpin += Spin;
            Events.OnShowWinnings += ShowWinnings;
            Events.OnPlayerCantAffordSpin += OnPlayerCantAffordSpin;
            Events.OnShowPayTable += PayTableOpened; 
            Events.OnHidePayTable += PayTableClosed;
            Events.OnUserSkipWinningsAnimation += SkipWinningsAnimation;
            Events.OnBounceView += BounceView;
            Events.OnUserPressedSpin += OnUserPressedSpin;
            Events.OnAutoSpinStateChanged += OnAutoSpinStateChanged;
            Events.OnStateChanged += OnStateChanged;
        }

        void OnDestroy()
        {
            Events.OnEngineStart -= EngineStarted;
            Events.OnEngineStop -= EngineStopped;
            Events.OnSpin -= Spin;
            Events.OnShowWinnings -= ShowWinnings;
            Events.OnPlayerCantAffordSpin -= OnPlayerCantAffordSpin;
            Events.OnShowPayTable -= PayTableOpened;
            Events.OnHidePayTable -= PayTableClosed;
            Events.OnUserSkipWinningsAnimation -= SkipWinningsAnimation;
            Events.OnBounceView -= BounceView;
            Events.OnUserPressedSpin -= OnUserPressedSpin;
            Events.OnAutoSpinStateChanged -= OnAutoSpinStateChanged;
            Events.OnStateChanged -= OnStateChanged;

            StopAllCoroutines();
            // Kills every active DOTween tween, not only the ones this view started.
            DG.Tweening.DOTween.KillAll();
        }

        /// <summary>
        /// Initialises each reel to its starting slot index from the init data, then plays the
        /// intro animation while the state flow is held.
        /// </summary>
        void EngineStarted(InitResponseModel data)
        {
            m_EngineStarted = true;

            if (m_EngineStarted)
                Events.Hold(); // Hold the state

            // Init reels
            for (int i = 0; i < m_Reels.Count; i++)
                m_Reels[i].InitByReelIndex(i, data.slotIndexes[i]);

            StartCoroutine(StartUpAnimation(() => {
                if (m_EngineStarted)
                    Events.Continue(); // Continue the state
            }));
        }

        /// <summary>
        /// Stopping the engine fades out the spin loop sound and clears the flag, so any animation
        /// still running will not call Events.Continue when it ends.
        /// </summary>
        void EngineStopped()
        {
            SoundManager.Instance.StopFading("SlotsSpinning");
            m_EngineStarted = false;
        }

        /// <summary>
        /// Stores the spin result for the later win animation, prints it in non-release builds, and
        /// holds the state flow until every reel has stopped.
        /// </summary>
        void Spin(SpinResponseModel data)
        {
            m_SpinData = data;
            if (!GameManager.Instance.releaseBuild)
                m_SpinData.PrintData();

            if (m_EngineStarted)
                Events.Hold();

            // Start spinning
            StartCoroutine(SpinAnimation(m_SpinData, () => {               
                if (m_EngineStarted)
                    Events.Continue();
            }));                   
        }

        /// <summary>
        /// An empty payout list starts nothing and does not hold the state flow.
        /// </summary>
        void ShowWinnings(List<LinePayoutInfo> lineInfos)
        {
            if (lineInfos.Count > 0)
            {
                if (m_EngineStarted)
                    Events.Hold();
                            
                StartCoroutine(WinningsAnimation(lineInfos, () => {
                    if (m_EngineStarted)
                        Events.Continue();
                }));                
            }          
        }

        /// <summary>
        /// StopAllCoroutines also stops the winnings coroutine before its completion callback can
        /// run, so Continue is called here instead; lines still marked canSpawnParticles get their
        /// particles now, so a skipped win still gives the chip effect once per line that has not
        /// yet had it.
        /// </summary>
        void SkipWinningsAnimation()
        {
            StopAllCoroutines();

            HideAllToDefault();
            for (int i = 0; i < m_LinePayoutInfosToShow.Count; i++)
                if (m_LinePayoutInfosToShow[i].canSpawnParticles)
                    SpawnParticlesOnLine(m_LinePayoutInfosToShow[i].lineIndex, m_SpinData.totalWinAmount);

            if (m_EngineStarted)
                Events.Continue();
        }

        void OnPlayerCantAffordSpin()
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_SLOTS);          
        }

        void OnStateChanged(State state)
        {
            m_EngineState = state;
        }

        void OnAutoSpinStateChanged(bool state)
        {
            // Auto-spin on disables payout looping; the while loop in WinningsAnimation checks
            // this each pass, so enabling auto-spin ends the loop after the current pass.
            m_LoopPayouts = !state;
        }

        void PayTableOpened()
        {
            // Only small screens shift the slots sideways; a 5:4 aspect ratio moves them 30 units
            // further left than the configured offset.
            if (GameManager.Instance.IsSmallScreen())
            {
                var slotsXOffset = m_SlotsXOffsetSmallScreen;
                if (GameManager.Instance.IsAspectRatio(5, 4))
                    slotsXOffset -= 30.0f;

                // Killing earlier tweens first keeps an open and close in quick succession from
                // fighting over the same position.
                m_SlotsHolder.DOKill();
                m_SlotsHolder.DOAnchorPosX(slotsXOffset, 0.33f).SetEase(Ease.OutExpo);
            }
        }

        void PayTableClosed()
        {
            // Also runs when the holder is still offset, for example if the screen-size check
            // changed while the pay table was open, so the slots always end back at X 0.
            if (GameManager.Instance.IsSmallScreen() || m_SlotsHolder.anchoredPosition.x != 0.0f)
            {
                m_SlotsHolder.DOKill();
                m_SlotsHolder.DOAnchorPosX(0.0f, 0.33f).SetEase(Ease.OutExpo);
            }
        }

        /// <summary>
        /// Intro sequence: reels start 30 units left and invisible, then slide in and fade up from
        /// the last reel to the first, after which the five paylines appear with their own moves
        /// and the reel overlays clear.
        /// </summary>
        IEnumerator StartUpAnimation(System.Action onComplete = null)
        {
            // The layout group is disabled so it does not override the manual localPosition
            // changes; the wait lets the current frame finish before positions are set.
            m_ReelsLayoutGroup.enabled = false;
            yield return new WaitForEndOfFrame();

            float step = 30.0f;
            for (int i = 0; i < m_Reels.Count; i++)
            {
                m_Reels[i].transform.localPosition = new Vector2(m_Reels[i].defaultPosition.x - step, m_Reels[i].defaultPosition.y);
                m_Reels[i].FadeReel(0.0f, 0.0f);
                m_Reels[i].FadeOverlay(true, 0.0f);
            }

            // Paylines are faded out instantly; the code below addresses paylines 0 to 4 by fixed
            // index, so the Paylines array needs at least five entries.
            for (int i = 0; i < m_Paylines.paylines.Length; i++)
                m_Paylines.paylines[i].FadePayline(0.0f, 0.0f);

            yield return new WaitForSeconds(0.5f);

            // Reverse order with 0.1 s between reels makes the rightmost reel arrive first.
            for (int i = m_Reels.Count - 1; i >= 0; i--)
            {
                m_Reels[i].transform.DOLocalMoveX(m_Reels[i].defaultPosition.x, 0.33f).SetEase(Ease.OutCubic);
                m_Reels[i].FadeReel(1.0f, 0.2f);
                yield return new WaitForSeconds(0.1f);
            }

            // Re-enabled only after every reel has started its tween back to its default position.
            m_ReelsLayoutGroup.enabled = true;            

            // Mid payline
            m_Paylines.paylines[0].FadePayline(1.0f, 0.2f);
            yield return new WaitForSeconds(0.1f);

            // Top payline
            m_Paylines.paylines[1].transform.localPosition = new Vector2(m_Paylines.paylines[1].defaultPosition.x, m_Paylines.paylines[1].defaultPosition.y + step);
            m_Paylines.paylines[1].transform.DOLocalMoveY(m_Paylines.paylines[1].defaultPosition.y, 0.33f).SetEase(Ease.OutCubic);
            m_Paylines.paylines[1].FadePayline(1.0f, 0.2f);

            // Bot payline
            m_Paylines.paylines[2].FadePayline(1.0f, 0.2f);
            m_Paylines.paylines[2].transform.localPosition = new Vector2(m_Paylines.paylines[2].defaultPosition.x, m_Paylines.paylines[2].defaultPosition.y - step);
            m_Paylines.paylines[2].transform.DOLocalMoveY(m_Paylines.paylines[2].defaultPosition.y, 0.33f).SetEase(Ease.OutCubic);
            yield return new WaitForSeconds(0.15f);

            // Left payline
            m_Paylines.paylines[3].transform.localScale = new Vector2(1.0f, 1.05f);
            m_Paylines.paylines[3].transform.DOScale(1.0f, 0.33f).SetEase(Ease.OutCubic);
            m_Paylines.paylines[3].FadePayline(1.0f, 0.2f);
            
            // Right payline
            m_Paylines.paylines[4].transform.localScale = new Vector2(1.0f, 1.05f);
            m_Paylines.paylines[4].transform.DOScale(1.0f, 0.33f).SetEase(Ease.OutCubic);
            m_Paylines.paylines[4].FadePayline(1.0f, 0.2f);
            
            for (int i = 0; i < m_Reels.Count; i++)
                m_Reels[i].FadeOverlay(false, 0.2f);

            yield return new WaitForSeconds(0.33f);
            // Forces a layout rebuild so positions are settled before the state flow continues.
            Canvas.ForceUpdateCanvases();

            onComplete?.Invoke();
        }

        void OnUserPressedSpin()
        {
            // Stop "bundle sounds" when pressing spin
            if (m_EngineState == State.SHOW_WINNINGS)
                SoundManager.Instance.StopFading("SlotsSpinning");
        }

        /// <summary>
        /// Each reel is told to spin to its new index with its own duration; reel i takes 1.5 s
        /// plus i times the interval, so with the 0.25 s interval reel 0 takes 1.5 s, reel 1 1.75 s
        /// and reel 3 2.25 s.
        /// </summary>
        IEnumerator SpinAnimation(SpinResponseModel data, System.Action onComplete = null)
        {
            // Counted up by each reel's stop callback; the coroutine waits until it equals the
            // reel count.
            int reelsDone = 0;

            // Sounds
            SoundManager.Instance.StopFading("SlotsSpinning");

            yield return new WaitForEndOfFrame();
            SoundManager.Instance.FadeIn("SlotsSpinning", fadeTime: 0.2f);

            for (int i = 0; i < m_Reels.Count; i++)
            {
                // Extra spin for middle reel if there might be 4 in the middle
                m_Reels[i].SpinToIndex(Direction.DOWNWARDS, data.newSlotIndexes[i], i == 2 && IsAnyWinLengthLongerThan(data.winLengths, 1) ? 2.5f + i * m_IntervalBetweenReels : 1.5f + i * m_IntervalBetweenReels, () => {                          
                    reelsDone++;
                    SoundManager.Instance.PlaySound("ReelStopped");
                });
                yield return new WaitForSeconds(m_IntervalBetweenReels);
            }

            // Starting reels is staggered, but all must report done before completion is
            // signalled.
            yield return new WaitUntil(() => reelsDone == m_Reels.Count);
                      
            // reel spin completed event
            Events.OnReelsCompletedSpinning?.Invoke();

            // Completion runs before the sound fade, so the state flow is released as soon as the
            // reels stop.
            onComplete?.Invoke();

            SoundManager.Instance.FadeOut("SlotsSpinning");
        }

        /// <summary>
        /// Shows a win in one of three ways depending on auto-spin and win size, then always clears
        /// overlays and paylines, fires the completion event and fades out the highlighted symbols
        /// before calling onComplete.
        /// </summary>
        IEnumerator WinningsAnimation(List<LinePayoutInfo> infos, System.Action onComplete = null)
        {
            m_LinePayoutInfosToShow = infos;

            // autospin
            if (m_SpinData.autoSpin)
            {
                // In auto-spin all lines flash together for one second; particles spawn here only
                // when the win is normal.
                if (m_LinePayoutInfosToShow.Count > 0)
                {
                    yield return new WaitForSeconds(0.2f);
                    SetOverlayStates(true);
                    WinState condition = GetWinState();

                    yield return StartCoroutine(HighlightAllLinesForAutoSpin(m_LinePayoutInfosToShow, 1.0f, condition == WinState.NORMAL));

                    // autospin with big win
                    if (condition != WinState.NORMAL)
                    {
                        // A big win in auto-spin clears the symbols, raises the big-win event and
                        // waits 2.3 s, with no per-line payout display.
                        yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));
                        Events.OnShowBigWin?.Invoke(condition, m_SpinData.totalWinAmount);
                        yield return new WaitForSeconds(2.3f);
                    }
                }
            }
            else if (m_LinePayoutInfosToShow.Count > 0)
            {
                yield return new WaitForSeconds(0.2f);
                SetOverlayStates(true);

                // win condition
                WinState condition = GetWinState();

                // big win
                if (condition != WinState.NORMAL)
                {
                    // For a big win, particles are disabled on every line so neither the highlight
                    // nor a later skip spawns them.
                    foreach (var linePayout in m_LinePayoutInfosToShow)
                        linePayout.canSpawnParticles = false;

                    // highlight all payouts without text
                    yield return StartCoroutine(HighlightAllLines(m_LinePayoutInfosToShow));

                    // Paylines are reset and symbols animated out before the big-win text and
                    // event, giving the big-win display a clear reel area.
                    m_Paylines.ResetPaylines();
                    yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));

                    SetWinText(LanguageManager.GetText("YOU_WIN").ToUpper()); // first special text

                    Events.OnShowBigWin?.Invoke(condition, m_SpinData.totalWinAmount);
                    yield return new WaitForSeconds(2.3f);
                }

                // normal win
                else if (m_LinePayoutInfosToShow.Count == 1)
                    StartCoroutine(WaitForSeconds(0.2f, () =>
                    {
                        SpawnParticlesOnLine(m_LinePayoutInfosToShow[0].lineIndex, m_SpinData.totalWinAmount);
                        m_LinePayoutInfosToShow[0].canSpawnParticles = false;
                    }));

                // multiple wins but not big
                else
                    yield return StartCoroutine(HighlightAllLines(m_LinePayoutInfosToShow, true));
                
                // get ascending info from lines
                List<LinePayoutInfo> sortedLinePayouts = m_LinePayoutInfosToShow.OrderBy(x => x.lineIndex).ToList();

                // show each payout will be first highlighted with some text
                yield return StartCoroutine(HighlightPayoutLoop(sortedLinePayouts, true));

                // loop through payouts and highlight one by one till your not in autospin or when user is bankrupt
                while (m_LoopPayouts && !m_SpinData.userWentBankrupt)
                {
                    // The loop ends when auto-spin turns looping off or the player went bankrupt;
                    // otherwise it runs until SkipWinningsAnimation stops all coroutines.
                    yield return StartCoroutine(HighlightPayoutLoop(sortedLinePayouts, false));
                    yield return new WaitForSeconds(m_LoopPayoutsInterval);
                }
            }

            SetOverlayStates(false);
            m_Paylines.ResetPaylines();
            Events.OnWinningAnimationCompleted?.Invoke();
            yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));
            onComplete?.Invoke();
        }

        IEnumerator HighlightPayoutLoop(List<LinePayoutInfo> infos, bool showPayoutValueOnLine)
        {
            for (int i = 0; i < infos.Count; i++)
                yield return StartCoroutine(HighlightPayoutRoutine(infos[i], showPayoutValueOnLine));
        }

        /// <summary>
        /// Each line starts from a clean board: paylines reset and previous highlights fade out
        /// over 0.2 s before this line is shown.
        /// </summary>
        IEnumerator HighlightPayoutRoutine(LinePayoutInfo info, bool showPayoutValueOnLine)
        {
            m_Paylines.ResetPaylines();
            yield return StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));
            yield return StartCoroutine(HighlightPayout(info, showPayoutValueOnLine));
        }

        /// <summary>
        /// The fade-out coroutine is started but not awaited, so paylines and overlays reset in the
        /// same frame.
        /// </summary>
        void HideAllToDefault()
        {
            // restore all to default
            StartCoroutine(AnimateOutRemainingHighlightedSymbols(0.2f));
            m_Paylines.ResetPaylines();
            SetOverlayStates(false);
        }

        /// <summary>
        /// Highlights every winning line and its symbols at once without animating the symbols in,
        /// holds for timeToShow seconds, then resets the paylines.
        /// </summary>
        IEnumerator HighlightAllLinesForAutoSpin(List<LinePayoutInfo> lineInfosToShow, float timeToShow, bool spawnParticles)
        {
            SetWinText(LanguageManager.GetText("YOU_WIN").ToUpper());
            SoundManager.Instance.PlaySound("Line6");
            SoundManager.Instance.PlaySound("Cheering");
            m_Paylines.ResetPaylines();

            // highlight all lines
            for (int i = 0; i < lineInfosToShow.Count; i++)
            {
                if (spawnParticles) SpawnParticlesOnLine(lineInfosToShow[i].lineIndex, m_SpinData.totalWinAmount);

                m_Paylines.HighlightPayline(lineInfosToShow[i].lineIndex);
                ShowWinningSymbols(lineInfosToShow[i], false);
            }
            
            // wait few seconds and reset paylines
            yield return new WaitForSeconds(timeToShow);
            m_Paylines.ResetPaylines();
        }

        /// <summary>
        /// Starts one HighlightPayoutFirst per line, all in parallel, then waits a fixed 3 s; each
        /// of those takes about 1.9 s (1 s plus two 0.45 s bounces), so all finish inside the wait.
        /// </summary>
        IEnumerator HighlightAllLines(List<LinePayoutInfo> lineInfosToShow, bool spawnParticles = false)
        {
            SetWinText(LanguageManager.GetText("YOU_WIN").ToUpper());
            SoundManager.Instance.PlaySound("Line6");
            SoundManager.Instance.PlaySound("Cheering");

            // highlight all lines
            for (int i = 0; i < lineInfosToShow.Count; i++)
                StartCoroutine(HighlightPayoutFirst(lineInfosToShow[i], spawnParticles));

            yield return new WaitForSeconds(3.0f);
        }

        /// <summary>
        /// Symbols animate out for the given time, then every highlight reel is reset so the next
        /// highlight starts from empty.
        /// </summary>
        IEnumerator AnimateOutRemainingHighlightedSymbols(float time)
        {
            for (int i = 0; i < m_HighlightReels.Count; i++)
                m_HighlightReels[i].AnimateOutHighlightedSymbols(time);

            yield return new WaitForSeconds(time);
            for (int i = 0; i < m_HighlightReels.Count; i++)
                m_HighlightReels[i].ResetHighlightedSymbols();
        }

        /// <summary>
        /// Particles spawn at most once per line because canSpawnParticles is cleared when they do.
        /// </summary>
        IEnumerator HighlightPayoutFirst(LinePayoutInfo info, bool spawnParticles = false)
        {
            if (spawnParticles)
            {
                SpawnParticlesOnLine(info.lineIndex, m_SpinData.totalWinAmount);
                info.canSpawnParticles = false;
            }

            ShowWinningSymbols(info, true);
            m_Paylines.HighlightPayline(info.lineIndex);
            yield return new WaitForSeconds(1.0f);

            // The text flicker is not awaited; it and the symbol bounce both use 0.25 s off and
            // 0.2 s on per cycle, so they stay in step.
            StartCoroutine(FlickerWinText(LanguageManager.GetText("YOU_WIN").ToUpper(), 2));
            yield return StartCoroutine(BounceHightlightPayoutSymbols(info, 2));
        }

        /// <summary>
        /// Per-line display: line text, payline, swoosh and sound, then symbols light up one reel
        /// every 0.05 s, a 1 s hold, two bounces and a 0.2 s gap; a three-symbol line takes about
        /// 0.15 + 1 + 0.9 + 0.2 = 2.25 s.
        /// </summary>
        IEnumerator HighlightPayout(LinePayoutInfo info, bool showPayoutValueOnLine)
        {
            // update text and highlight current payline
            string languageFormattedLinePayoutText = "<color=#" + ColorUtility.ToHtmlStringRGBA(Controller.Instance.LineColors[info.lineIndex]) + ">" + LanguageManager.GetText("LINE_X_WINS_Y").Replace("{index}", (info.lineIndex + 1) + "</color>").Replace("{amount}", UITools.StringFormatCurrency(info.winAmount));
            SetWinText(languageFormattedLinePayoutText);
            m_Paylines.HighlightPayline(info.lineIndex);

            // swoosh
            PlaySwooshOnLine(info.lineIndex, GetSymbolValueFromLineIndex(info.lineIndex), showPayoutValueOnLine);
            // Wins no larger than the bet play the "Line1" sound, bigger ones "Line2".
            if (info.winAmount <= m_SpinData.betAmount)
                SoundManager.Instance.PlaySound("Line1");
            else
                SoundManager.Instance.PlaySound("Line2");

            // HIGHLIGHT ALL WINNING REELS ONE BY ONE IN LINE
            for (int i = 0; i < info.lineLength; i++)
            {
                ShowWinningSymbolByIndex(info, i, true);
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(1.0f);

            // text bounce
            StartCoroutine(FlickerWinText(languageFormattedLinePayoutText, 2));

            // Reel bounce animation
            yield return StartCoroutine(BounceHightlightPayoutSymbols(info, 2));
            yield return new WaitForSeconds(0.2f);
        }

        /// <summary>
        /// Each bounce dims the payline and re-shows the symbols without the in-animation, then
        /// re-highlights the payline: 0.45 s per bounce.
        /// </summary>
        IEnumerator BounceHightlightPayoutSymbols(LinePayoutInfo info, int bounceAmount)
        {
            for (int i = 0; i < bounceAmount; i++)
            {
                m_Paylines.ResetPayline(info.lineIndex);
                ShowWinningSymbols(info, false);
                yield return new WaitForSeconds(0.25f);

                m_Paylines.HighlightPayline(info.lineIndex);
                yield return new WaitForSeconds(0.2f);
            }
        }

        IEnumerator FlickerWinText(string text, int flickerAmount)
        {
            for (int i = 0; i < flickerAmount; i++)
            {
                SetWinText(string.Empty);
                yield return new WaitForSeconds(0.25f);

                SetWinText(text);
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Symbol values not listed, including -1 from GetSymbolValueFromLineIndex, keep the Yellow
        /// default.
        /// </summary>
        void PlaySwooshOnLine(int lineIndex, int symbolValue, bool showPayoutValueOnLine)
        {
            SwooshColor randomColor = SwooshColor.Yellow;
            switch (symbolValue)
            {
                case 1: randomColor = SwooshColor.Red; break;
                case 2: case 6: case 8: randomColor = SwooshColor.Yellow; break;
                case 5: case 7: randomColor = SwooshColor.Blue; break;
                case 3: case 4: randomColor = SwooshColor.Green; break;
                default: break;
            }
            // Expects a swoosh for each line index and, when the payout value is shown, an entry
            // for lineIndex in m_LinePayoutInfosToShow.
            m_Swooshes[lineIndex].PlayAnimation(randomColor, showPayoutValueOnLine ? GetLinePayoutInfoByIndex(lineIndex).winAmount : 0);
        }

        LinePayoutInfo GetLinePayoutInfoByIndex(int lineIndex)
        {
            // List.Find returns null when no payout matches the line index.
            return m_LinePayoutInfosToShow.Find(x => x.lineIndex == lineIndex);
        }

        /// <summary>
        /// Win text is not set on a component here; it is sent as an event for whatever displays
        /// it.
        /// </summary>
        void SetWinText(string text)
        {
            Events.OnLinePayoutInfoChanged?.Invoke(text);
        }

        void ShowWinningSymbols(LinePayoutInfo info, bool animateIn)
        {
            for (int i = 0; i < info.lineLength; i++)
                ShowWinningSymbolByIndex(info, i, animateIn);
        }

        void HideWinningSymbols()
        {
            for (int i = 0; i < m_HighlightReels.Count; i++)
                m_HighlightReels[i].ResetHighlightedSymbols();
        }

        /// <summary>
        /// Maps a line and reel to a highlight row and a visible symbol slot: row r shows
        /// visibleReelIndexes[r + 1]. The left line goes down diagonally (reel 0 row 0, reel 1 row
        /// 1, reel 2 row 2) and the right line goes up (reel 0 row 2, reel 1 row 1, reel 2 row 0).
        /// </summary>
        void ShowWinningSymbolByIndex(LinePayoutInfo info, int index, bool animateIn)
        {
            switch (info.lineIndex)
            {
                case 0: // center
                    m_HighlightReels[index].Highlight(1, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[2]), animateIn);
                    break;
                case 1: // top
                    m_HighlightReels[index].Highlight(0, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[1]), animateIn);
                    break;
                case 2: // bot
                    m_HighlightReels[index].Highlight(2, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[3]), animateIn);
                    break;
                case 3: // left 
                    m_HighlightReels[index].Highlight(index, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[index + 1]), animateIn);
                    break;
                case 4: // right
                    m_HighlightReels[index].Highlight(2 - index, m_Reels[index].reelConfig.GetValueByIndex(m_Reels[index].visibleReelIndexes[3 - index]), animateIn);
                    break;
            }
        }

        void BounceView()
        {
            // Earlier scale tweens are killed so repeated bounces restart from the current scale
            // instead of stacking.
            m_MainHolder.DOKill();
            m_MainHolder.DOScale(1.03f, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                m_MainHolder.DOScale(1.0f, 0.33f).SetEase(Ease.InOutCubic);
            });
        }

        /// <summary>
        /// Reads the symbol on reel 0 only, using the same visible slot that line's first symbol
        /// uses in ShowWinningSymbolByIndex.
        /// </summary>
        int GetSymbolValueFromLineIndex(int lineIndex)
        {
            switch (lineIndex)
            {
                case 0: // MID
                    return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[2]);
                case 1: // TOP
                    return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[1]);
                case 2: // BOT
                    return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[3]);
                case 3: // LEFT
                    return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[1]);
                case 4: // RIGHT
                    return m_Reels[0].reelConfig.GetValueByIndex(m_Reels[0].visibleReelIndexes[3]);
                default: return -1;
            }
        }

        /// <summary>
        /// Classifies the win by total win divided by bet and logs a matching game action: under 2
        /// is NORMAL, under 10 SUPER, under 100 MEGA, otherwise ULTRA. A 500 win on a 100 bet gives
        /// 5.0, which is SUPER.
        /// </summary>
        WinState GetWinState()
        {
            float ratio = (float)m_SpinData.totalWinAmount / m_SpinData.betAmount;
            if (ratio < 2.0f)
            {
                GameEvents.GameActionDone("SlotsWinState_Normal");
                return WinState.NORMAL;
            }
            else if (ratio < 10.0f)
            {
                GameEvents.GameActionDone("SlotsWinState_Super");
                return WinState.SUPER;
            }
            else if (ratio < 100.0f)
            {
                GameEvents.GameActionDone("SlotsWinState_Mega");
                return WinState.MEGA;
            }
            else if (ratio >= 100.0f)
            {
                GameEvents.GameActionDone("SlotsWinState_Ultra");
                return WinState.ULTRA;
            }

            GameEvents.GameActionDone("SlotsWinState_Normal");
            return WinState.NORMAL;
        }

        void SpawnParticlesOnLine(int index, long lineAmount)
        {
            switch (index)
            {
                case 0: case 3: case 4:
                    MenuParticleManager.Instance.SpawnParticles(m_SlotsHolder.anchoredPosition, ParticleTarget.Chips, lineAmount);
                    break;
                case 1:
                    MenuParticleManager.Instance.SpawnParticles(new Vector2(m_SlotsHolder.anchoredPosition.x, 170), ParticleTarget.Chips, lineAmount);
                    break;
                case 2:
                    MenuParticleManager.Instance.SpawnParticles(new Vector2(m_SlotsHolder.anchoredPosition.x, -170), ParticleTarget.Chips, lineAmount);
                    break;
            }
        }

        /// <summary>
        /// Small helper that runs a callback after a delay without blocking the coroutine that
        /// started it.
        /// </summary>
        IEnumerator WaitForSeconds(float seconds, System.Action onComplete)
        {
            yield return new WaitForSeconds(seconds);
            onComplete?.Invoke();
        }

        void SetOverlayStates(bool enabled)
        {
            for (int i = 0; i < m_Reels.Count; i++)
                m_Reels[i].SetOverlayState(enabled);
        }

        /// <summary>
        /// Returns true on the first length above amount; an empty list returns false.
        /// </summary>
        bool IsAnyWinLengthLongerThan(List<int> winLengths, int amount)
        {
            for (int i = 0; i < winLengths.Count; i++)
                if (winLengths[i] > amount)
                    return true;
            return false;
        }
    }
}
