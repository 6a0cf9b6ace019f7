/*
 * Drives one slot reel in Unity UI. It maps a position on the reel strip from ReelConfig to the
 * symbols shown, and animates spins with DOTween on a ScrollRect. InitByReelIndex must run first,
 * because it loads the config and sizes the visible-index array that every later step reads.
 * During a spin, each finished tween moves the current strip index by one, redraws the symbols and
 * snaps the scroll back to the middle, so the reel appears to run continuously. The spin settles
 * exactly on the requested strip index and then invokes the caller's callback.
 */
using System;
using DG.Tweening;
using IxdeTo.PokerWorld.Slots.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.Reels
{
    /// <summary>
    /// Expects a CanvasGroup on the same GameObject for FadeReel, and an m_Symbols array whose
    /// order is the order of visible strip positions.
    /// </summary>
    public class Reel : MonoBehaviour
    {
        [SerializeField] private ScrollRect m_ScrollRect;
        [SerializeField] private Image m_Overlay;
        [SerializeField] private AnimationCurve m_FixedOutBounce;

        [Space]
        [SerializeField] private Symbols.Symbol[] m_Symbols;

        private CanvasGroup m_CanvasGroup;
        private ReelConfig m_ReelConfig;
        /// <summary>
        /// Strip index shown by each symbol slot, parallel to m_Symbols and rewritten on every
        /// redraw.
        /// </summary>
        private int[] m_VisibleReelIndexes;

        private bool m_Initialized;
        /// <summary>
        /// Strip position the visible window is derived from; it is wrapped into 0..length-1 before
        /// each redraw.
        /// </summary>
        private int m_CurrentReelValueIndex;
        /// <summary>
        /// Target strip index of the running spin, applied by ForceSetEndResult once the settle
        /// tween finishes.
        /// </summary>
        private int m_SpinToIndex;

        /// <summary>
        /// The window starts this far below the current index and is incremented before the first
        /// slot, so slot 0 shows current - 3.
        /// </summary>
        private const int m_ReelIndexOffset = 4;
        /// <summary>
        /// Duration in seconds of one looping spin step, where each step advances the strip by one
        /// symbol.
        /// </summary>
        private const float m_ReelSpeed = 0.075f;

        private Direction m_MoveDirection = Direction.DOWNWARDS;

        public Symbols.Symbol[] symbols => this.m_Symbols;

        public Vector2 defaultPosition { get; private set; }
        public ReelConfig reelConfig => this.m_ReelConfig;
        public int[] visibleReelIndexes => this.m_VisibleReelIndexes;
        public bool spinning { get; private set; }

        private void Awake()
        {
            this.m_CanvasGroup = this.GetComponent<CanvasGroup>();
        }

        private void Start()
        {
            this.defaultPosition = this.transform.localPosition;
        }

        private void OnDestroy()
        {
            // Kills spin tweens so their callbacks cannot run against a destroyed reel.
            this.m_ScrollRect.DOKill();
        }

        public void InitByReelIndex(int reelIndex, int reelValueIndex)
        {
            // Without the controller there is no config to read, so the reel stays uninitialised
            // and the call has no effect.
            if (Controller.Instance == null)
                return;

            // Only the first successful call counts; later calls keep the original config and
            // start index.
            if (this.m_Initialized)
                return;

            this.m_ReelConfig = Controller.Instance.Config.GetReelConfig(reelIndex);
            // One entry per symbol slot, because UpdateReelIndexes fills this array in step with
            // m_Symbols.
            this.m_VisibleReelIndexes = new int[this.m_Symbols.Length];

            this.m_CurrentReelValueIndex = reelValueIndex;
            this.UpdateReelIndexes();

            this.ResetNormalizedPosition();
            this.m_Initialized = true;
        }

        /// <summary>
        /// Here we should update the symbols based on config, and their index.
        /// </summary>
        private void UpdateReelIndexes(Symbols.State state = Symbols.State.NORMAL)
        {
            // Wraps the current index first, because spin steps may have pushed it past either end
            // of the strip.
            this.m_CurrentReelValueIndex = this.GetIndexWithinBounds(this.m_CurrentReelValueIndex);

            // Example with current 5 and five slots: starts at 1, and the pre-increment yields 2,
            // 3, 4, 5, 6.
            var firstIndex = this.m_CurrentReelValueIndex - m_ReelIndexOffset;

            for (int i = 0; i < this.m_VisibleReelIndexes.Length; i++)
            {
                firstIndex += 1;

                // Only a single wrap is needed here, because the value moves by one per slot. With
                // length 20 and current 1, the slots read 18, 19, 0, 1, 2.
                if (firstIndex >= this.m_ReelConfig.GetReelLength())
                    firstIndex = 0;
                else if (firstIndex < 0)
                    firstIndex = this.m_ReelConfig.GetReelLength() + firstIndex;

                this.m_VisibleReelIndexes[i] = firstIndex;

                // Strip values are stored as integers and converted to the Symbols.Type enum value
                // with the same number.
                var symbolType = (Symbols.Type)Enum.ToObject(typeof(Symbols.Type), this.m_ReelConfig.GetValueByIndex(this.m_VisibleReelIndexes[i]));
                this.m_Symbols[i].SetSymbol(symbolType, state);
            }
        }


        /// <summary>
        /// index is the strip index to land on. minimumSpinTime is the number of seconds before the
        /// reel may start stopping. onComplete runs after the settle tween and the final redraw.
        /// </summary>
        public void SpinToIndex(Direction direction, int index, float minimumSpinTime, Action onComplete = null)
        {
            var spinsDone = 0;

            this.spinning = true;

            // Absolute deadline, compared against Time.time on every loop step.
            var timeToWait = Time.time + minimumSpinTime;
            var forceSkippedIndexes = false;
            this.m_SpinToIndex = index;

            this.ResetNormalizedPosition();
            // A wind-up tween with InBack easing runs first. Its completion counts as the first
            // step and starts the endless loop.
            this.m_ScrollRect.DOVerticalNormalizedPos((int)direction, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                this.SpinStepDone(direction);

                spinsDone += 1;
                // SetLoops(-1) repeats forever, and every repeat counts as one step. The loop ends
                // only when DOKill runs at the landing check or on destroy.
                m_ScrollRect.DOVerticalNormalizedPos((int)direction, m_ReelSpeed).SetEase(Ease.Linear).SetLoops(-1).OnStepComplete(() =>
                {
                    spinsDone += 1;

                    // From the sixth step until the jump, symbols use BLURRIER; all other loop
                    // steps use BLURRY.
                    if (spinsDone > 5 && !forceSkippedIndexes)
                        this.SpinStepDone(direction, Symbols.State.BLURRIER);
                    else
                        this.SpinStepDone(direction, Symbols.State.BLURRY);

                    if (Time.time >= timeToWait)
                    {
                        // The jump happens once: the index is placed ten past the target, so the
                        // remaining distance is the same however long the reel has spun.
                        if (!forceSkippedIndexes)
                        {
                            forceSkippedIndexes = true;
                            this.m_CurrentReelValueIndex = this.GetIndexWithinBounds(index + 10);
                            this.UpdateReelIndexes(state: Symbols.State.BLURRY);
                        }

                        // With DOWNWARDS, each step subtracts one, so index + 10 reaches index + 1
                        // after nine steps. The settle step then subtracts the last one.
                        if (this.m_CurrentReelValueIndex == this.GetIndexWithinBounds(index + 1))
                        {
                            this.m_ScrollRect.DOKill();
                            this.UpdateReelIndexes();
                            this.ResetNormalizedPosition();
                            // Short settle tween shaped by the serialized bounce curve, started
                            // from the middle position.
                            this.m_ScrollRect.DOVerticalNormalizedPos((int)direction, 0.2f).SetEase(this.m_FixedOutBounce).OnComplete(() =>
                            {
                                this.SpinStepDone(direction);
                                this.spinning = false;
                                // Sets the index to the exact target after the settle step has
                                // moved it.
                                this.ForceSetEndResult();

                                onComplete?.Invoke();
                            });
                        }
                    }
                });
            });
        }

        private void SpinStepDone(Direction direction, Symbols.State symbolState = Symbols.State.NORMAL)
        {
            // Order matters: the index moves first, the symbols are redrawn from it, and only then
            // does the scroll snap back to the middle.
            this.UpdateCurrentReelIndexByDirection(direction);
            this.UpdateReelIndexes(symbolState);
            this.ResetNormalizedPosition();
        }

        private void UpdateCurrentReelIndexByDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.DOWNWARDS:
                    m_CurrentReelValueIndex--;
                    break;
                case Direction.UPWARDS:
                    m_CurrentReelValueIndex++;
                    break;
            }
        }

        private void ForceSetEndResult()
        {
            this.m_CurrentReelValueIndex = this.m_SpinToIndex;
            this.UpdateReelIndexes();
        }

        public void SetOverlayState(bool enabled)
        {
            this.FadeOverlay(enabled, 0.2f);
        }

        private void ResetNormalizedPosition()
        {
            // Midpoint of the scroll range, so each step tweens half the range toward the end
            // given by the direction value.
            this.m_ScrollRect.verticalNormalizedPosition = 0.5f;
        }

        /// <summary>
        /// Returns a index within the bounds of the config.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetIndexWithinBounds(int index)
        {
            // Recursive wrap; with length 20, index 43 becomes 23 and then 3.
            if (index >= this.m_ReelConfig.GetReelLength())
            {
                var newValue = index - this.m_ReelConfig.GetReelLength();
                return this.GetIndexWithinBounds(newValue);
            }
            if (index < 0)
            {
                // With length 20, index -2 becomes 18; larger negatives keep recursing until the
                // value is in range.
                var newValue = this.m_ReelConfig.GetReelLength() - Math.Abs(index);
                return this.GetIndexWithinBounds(newValue);
            }

            return index;
        }

        public void FadeReel(float alpha, float time)
        {
            this.m_CanvasGroup.DOFade(alpha, time);
        }

        public void FadeOverlay(bool state, float time)
        {
            // Enabled means the overlay fades to 0.6 alpha; disabled means it fades to fully
            // transparent.
            var alpha = state ? 0.6f : 0f;

            this.m_Overlay.DOFade(alpha, time);
        }
    }
}
