using System;
using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
    /// <summary>
    /// The bots' odds engine. For the street being played and each street still to come it reports,
    /// on a 0..100 scale, how strong the bot's hand is (the share of possible opponent holdings it
    /// beats), how strong the best of its opponents' hands is, and how much of that comes from hands
    /// that beat the bot. The current street is exact for the bot's own hand; the opponents and the
    /// cards to come are dealt at random from a System.Random seeded by UnityEngine.Random, so a
    /// seeded game gives the same numbers.
    /// </summary>
    public class ChanceCalculator
    {
        private const int TRIALS = 150;
        private const int REFERENCE_HANDS = 6;

        /// <summary>Rank 2..14 of each card value name; index + 2 is the rank.</summary>
        private static readonly string[] RANK_NAMES =
        {
            "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King", "Ace"
        };

        private static ChanceCalculator _instance;

        public static ChanceCalculator Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ChanceCalculator();
                return _instance;
            }
        }

        private readonly Dictionary<int, int> _valueToRank = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _suitToIndex = new Dictionary<int, int>();
        private readonly int[] _rankCount = new int[15];
        private readonly int[] _suitCount = new int[4];
        private readonly int[] _suitMask = new int[4];
        private readonly int[] _cards = new int[7];
        private System.Random _random = new System.Random(0);

        public ChanceCalculator()
        {
            // Cards are read by their value names, so the deck's own numbering does not matter.
            foreach (object value in Enum.GetValues(typeof(PokerCardData.CardValue)))
            {
                int index = Array.IndexOf(RANK_NAMES, value.ToString());
                if (index >= 0)
                    _valueToRank[Convert.ToInt32(value)] = index + 2;
            }
            int suitIndex = 0;
            foreach (object suit in Enum.GetValues(typeof(PokerCardData.CardSuit)))
            {
                if (suitIndex < 4)
                    _suitToIndex[Convert.ToInt32(suit)] = suitIndex++;
            }
        }

        /// <summary>
        /// One InfoRO for the current street, then one for each street still to come up to the river;
        /// the first is how the hand stands now, the last what it may become. The street follows from
        /// the number of table cards. playersCount is the number of seats; the others are opponents.
        /// </summary>
        public List<InfoRO> getInfo(int seatIndex, int playersCount, string stateKind, IList<CardInfo> handCards, IList<CardInfo> tableCards, IList<CardInfo> excludedCards)
        {
            _random = new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

            List<int> hand = ToCodes(handCards);
            List<int> board = ToCodes(tableCards);
            HashSet<int> gone = new HashSet<int>(hand);
            gone.UnionWith(board);
            gone.UnionWith(ToCodes(excludedCards));
            List<int> deck = new List<int>();
            foreach (int rank in _valueToRank.Values)
            {
                for (int suit = 0; suit < _suitToIndex.Count; suit++)
                {
                    int code = rank * 4 + suit;
                    if (!gone.Contains(code) && !deck.Contains(code))
                        deck.Add(code);
                }
            }

            int opponents = Math.Max(1, playersCount - 1);
            List<InfoRO> result = new List<InfoRO>();
            result.Add(GetCurrentInfo(hand, board, deck, opponents));
            int[] streets = { 3, 4, 5 };
            for (int i = 0; i < streets.Length; i++)
            {
                if (streets[i] > board.Count)
                    result.Add(GetFutureInfo(hand, board, deck, opponents, streets[i] - board.Count));
            }
            return result;
        }

        /// <summary>
        /// The street as it is: the bot's strength is exact against every holding of the unseen
        /// cards; the opponents' holdings are dealt at random and ranked in the same list.
        /// </summary>
        private InfoRO GetCurrentInfo(List<int> hand, List<int> board, List<int> deck, int opponents)
        {
            int holdingCount = deck.Count * (deck.Count - 1) / 2;
            int[] holdingScores = new int[holdingCount];
            int n = 0;
            for (int i = 0; i < deck.Count; i++)
            {
                for (int j = i + 1; j < deck.Count; j++)
                    holdingScores[n++] = Evaluate(deck[i], deck[j], board, null, 0);
            }
            Array.Sort(holdingScores);

            int ownScore = Evaluate(hand, board, null, 0);
            double ownPerc = SortedShare(ownScore, holdingScores);
            int dealtOpponents = Math.Min(opponents, deck.Count / 2);
            if (dealtOpponents == 0)
                return MakeInfo(ownPerc, 50.0, 25.0);

            int[] pool = deck.ToArray();
            double other = 0.0;
            double otherHigh = 0.0;
            for (int t = 0; t < TRIALS; t++)
            {
                Deal(pool, dealtOpponents * 2);
                int best = int.MinValue;
                for (int o = 0; o < dealtOpponents; o++)
                {
                    int score = Evaluate(pool[o * 2], pool[o * 2 + 1], board, null, 0);
                    if (score > best)
                        best = score;
                }
                double bestPerc = SortedShare(best, holdingScores);
                other += bestPerc;
                otherHigh += bestPerc * LossShare(ownScore, best);
            }
            return MakeInfo(ownPerc, other / TRIALS, otherHigh / TRIALS);
        }

        /// <summary>
        /// A street to come: the board is completed at random, opponents and a few reference
        /// holdings are dealt, and each hand's strength is the share of reference holdings it beats.
        /// </summary>
        private InfoRO GetFutureInfo(List<int> hand, List<int> board, List<int> deck, int opponents, int cardsToCome)
        {
            int available = deck.Count - cardsToCome;
            int dealtOpponents = Math.Min(opponents, Math.Max(0, available / 2));
            if (dealtOpponents == 0)
                return MakeInfo(50.0, 50.0, 25.0);
            int references = Math.Min(REFERENCE_HANDS, (available - dealtOpponents * 2) / 2);

            int[] pool = deck.ToArray();
            int[] extra = new int[cardsToCome];
            int[] opponentScores = new int[dealtOpponents];
            int[] referenceScores = new int[Math.Max(references, dealtOpponents + 1)];
            double own = 0.0;
            double other = 0.0;
            double otherHigh = 0.0;
            for (int t = 0; t < TRIALS; t++)
            {
                Deal(pool, cardsToCome + dealtOpponents * 2 + references * 2);
                for (int c = 0; c < cardsToCome; c++)
                    extra[c] = pool[c];
                int next = cardsToCome;
                int ownScore = Evaluate(hand, board, extra, cardsToCome);
                int best = int.MinValue;
                for (int o = 0; o < dealtOpponents; o++)
                {
                    opponentScores[o] = Evaluate(pool[next], pool[next + 1], board, extra, cardsToCome);
                    next += 2;
                    if (opponentScores[o] > best)
                        best = opponentScores[o];
                }
                int referenceCount = references;
                for (int r = 0; r < references; r++)
                {
                    referenceScores[r] = Evaluate(pool[next], pool[next + 1], board, extra, cardsToCome);
                    next += 2;
                }
                // With too few cards left for reference holdings, the dealt hands rank each other.
                if (referenceCount == 0)
                {
                    for (int o = 0; o < dealtOpponents; o++)
                        referenceScores[o] = opponentScores[o];
                    referenceScores[dealtOpponents] = ownScore;
                    referenceCount = dealtOpponents + 1;
                }
                double bestPerc = Share(best, referenceScores, referenceCount);
                own += Share(ownScore, referenceScores, referenceCount);
                other += bestPerc;
                otherHigh += bestPerc * LossShare(ownScore, best);
            }
            return MakeInfo(own / TRIALS, other / TRIALS, otherHigh / TRIALS);
        }

        /// <summary>otherRanking is kept above 0 because the bot divides by it.</summary>
        private static InfoRO MakeInfo(double own, double other, double otherHigh)
        {
            return new InfoRO
            {
                ownRanking = own,
                otherRanking = Math.Max(other, 0.01),
                otherHigh = Math.Min(otherHigh, Math.Max(other, 0.01))
            };
        }

        /// <summary>1 when the best opponent beats the bot, a half on a split, else 0.</summary>
        private static double LossShare(int ownScore, int bestScore)
        {
            if (bestScore > ownScore)
                return 1.0;
            return bestScore == ownScore ? 0.5 : 0.0;
        }

        /// <summary>Percent of the sorted scores below the score, ties counted half.</summary>
        private static double SortedShare(int score, int[] sortedScores)
        {
            if (sortedScores.Length == 0)
                return 50.0;
            int below = LowerBound(sortedScores, score);
            int notAbove = LowerBound(sortedScores, score + 1);
            return (below + (notAbove - below) * 0.5) * 100.0 / sortedScores.Length;
        }

        private static int LowerBound(int[] sortedScores, int score)
        {
            int low = 0;
            int high = sortedScores.Length;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (sortedScores[middle] < score)
                    low = middle + 1;
                else
                    high = middle;
            }
            return low;
        }

        /// <summary>Percent of the first count scores below the score, ties counted half.</summary>
        private static double Share(int score, int[] scores, int count)
        {
            double beaten = 0.0;
            for (int i = 0; i < count; i++)
            {
                if (score > scores[i])
                    beaten += 1.0;
                else if (score == scores[i])
                    beaten += 0.5;
            }
            return beaten * 100.0 / count;
        }

        /// <summary>Moves count random cards of the pool to its front (a partial shuffle).</summary>
        private void Deal(int[] pool, int count)
        {
            for (int i = 0; i < count; i++)
            {
                int j = i + _random.Next(pool.Length - i);
                int card = pool[i];
                pool[i] = pool[j];
                pool[j] = card;
            }
        }

        /// <summary>Cards as rank * 4 + suit index; cards of unknown value are left out.</summary>
        private List<int> ToCodes(IList<CardInfo> cards)
        {
            List<int> codes = new List<int>();
            if (cards == null)
                return codes;
            for (int i = 0; i < cards.Count; i++)
            {
                int rank;
                int suit;
                if (cards[i] != null && _valueToRank.TryGetValue(cards[i].Value, out rank) && _suitToIndex.TryGetValue(cards[i].Suit, out suit))
                    codes.Add(rank * 4 + suit);
            }
            return codes;
        }

        private int Evaluate(List<int> hand, List<int> board, int[] extra, int extraCount)
        {
            int count = 0;
            for (int i = 0; i < hand.Count && count < 2; i++)
                _cards[count++] = hand[i];
            return EvaluateWith(count, board, extra, extraCount);
        }

        private int Evaluate(int first, int second, List<int> board, int[] extra, int extraCount)
        {
            _cards[0] = first;
            _cards[1] = second;
            return EvaluateWith(2, board, extra, extraCount);
        }

        private int EvaluateWith(int count, List<int> board, int[] extra, int extraCount)
        {
            for (int i = 0; i < board.Count && count < 7; i++)
                _cards[count++] = board[i];
            for (int i = 0; i < extraCount && count < 7; i++)
                _cards[count++] = extra[i];
            return EvaluateHand(_cards, count);
        }

        /// <summary>
        /// The value of the best five-card hand in up to seven cards: the category (0 high card ..
        /// 8 straight flush) in bits 20 and up, then five ranks of four bits, deciding ranks first.
        /// A higher value is a better hand; equal values split.
        /// </summary>
        private int EvaluateHand(int[] cards, int count)
        {
            Array.Clear(_rankCount, 0, _rankCount.Length);
            Array.Clear(_suitCount, 0, _suitCount.Length);
            Array.Clear(_suitMask, 0, _suitMask.Length);
            int rankMask = 0;
            for (int i = 0; i < count; i++)
            {
                int rank = cards[i] >> 2;
                int suit = cards[i] & 3;
                _rankCount[rank]++;
                _suitCount[suit]++;
                _suitMask[suit] |= 1 << rank;
                rankMask |= 1 << rank;
            }

            int flushSuit = -1;
            for (int suit = 0; suit < 4; suit++)
            {
                if (_suitCount[suit] >= 5)
                {
                    int straightFlushHigh = StraightHigh(_suitMask[suit]);
                    if (straightFlushHigh > 0)
                        return (8 << 20) | (straightFlushHigh << 16);
                    flushSuit = suit;
                }
            }

            int quads = 0, trips = 0, secondTrips = 0, pair = 0, secondPair = 0;
            for (int rank = 14; rank >= 2; rank--)
            {
                int n = _rankCount[rank];
                if (n == 4 && quads == 0)
                    quads = rank;
                else if (n == 3)
                {
                    if (trips == 0)
                        trips = rank;
                    else if (secondTrips == 0)
                        secondTrips = rank;
                }
                else if (n == 2)
                {
                    if (pair == 0)
                        pair = rank;
                    else if (secondPair == 0)
                        secondPair = rank;
                }
            }

            if (quads > 0)
                return (7 << 20) | (quads << 16) | (TopRanks(rankMask & ~(1 << quads), 1) << 12);
            if (trips > 0 && (secondTrips > 0 || pair > 0))
                return (6 << 20) | (trips << 16) | (Math.Max(secondTrips, pair) << 12);
            if (flushSuit >= 0)
                return (5 << 20) | TopRanks(_suitMask[flushSuit], 5);
            int straightHigh = StraightHigh(rankMask);
            if (straightHigh > 0)
                return (4 << 20) | (straightHigh << 16);
            if (trips > 0)
                return (3 << 20) | (trips << 16) | (TopRanks(rankMask & ~(1 << trips), 2) << 8);
            if (secondPair > 0)
                return (2 << 20) | (pair << 16) | (secondPair << 12) | (TopRanks(rankMask & ~(1 << pair) & ~(1 << secondPair), 1) << 8);
            if (pair > 0)
                return (1 << 20) | (pair << 16) | (TopRanks(rankMask & ~(1 << pair), 3) << 4);
            return TopRanks(rankMask, 5);
        }

        /// <summary>The top card of the highest straight in the rank bits (the ace also plays low), or 0.</summary>
        private static int StraightHigh(int rankMask)
        {
            if ((rankMask & (1 << 14)) != 0)
                rankMask |= 1 << 1;
            for (int high = 14; high >= 5; high--)
            {
                int run = 0x1F << (high - 4);
                if ((rankMask & run) == run)
                    return high;
            }
            return 0;
        }

        /// <summary>The n highest ranks in the bits, four bits each, highest first, padded with 0.</summary>
        private static int TopRanks(int rankMask, int n)
        {
            int packed = 0;
            int taken = 0;
            for (int rank = 14; rank >= 2 && taken < n; rank--)
            {
                if ((rankMask & (1 << rank)) != 0)
                {
                    packed = (packed << 4) | rank;
                    taken++;
                }
            }
            return packed << (4 * (n - taken));
        }
    }
}
