/*
 * Keeps one persistent manager that builds chip stack UI objects, fills them with chips, and tears
 * them down. Every stack made through the CreateChipStack or CreateBetChipStack overloads is
 * registered in a list, and the scene-load reset walks that list to destroy them all. The fill
 * methods ask ChipManager to split a total value into per-row chip types. They then either add the
 * chips at once or schedule timed coroutines that add them later. Coroutines started by
 * UpdateAmount are tracked per stack, so a new update can stop the previous batch before
 * refilling.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChipStackManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static ChipStackManager Instance;

    public GameObject chipStackContainer;
    public List<ChipRowPosHolder> chipRowPositions;

    [Space]
    [Header("Preload")]
    [SerializeField] private int _chipsToPreload = 0;

    /// <summary>
    /// Registry of live stacks; RemoveChipStack is the only place that takes entries out, and Reset
    /// goes through it.
    /// </summary>
    private List<ChipStack> chipStacks = new List<ChipStack>();

    /// <summary>
    /// Coroutines scheduled by UpdateAmount, per stack; the list object for a stack is kept and
    /// reused across updates rather than replaced.
    /// </summary>
    private Dictionary<ChipStack, List<Coroutine>> _pendingChipRoutines = new Dictionary<ChipStack, List<Coroutine>>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Because the manager persists across scenes, stacks are cleared through Reset each
            // time a scene loads.
            SceneLoader.OnLoadScene += Reset;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        PreloadChips("Chip_ChipStack", _chipsToPreload);
    }

    private void OnDestroy()
    {
        SceneLoader.OnLoadScene -= Reset;
    }

    /// <summary>
    /// Warms the pool by spawning amount instances of path and then despawning them all. Spawning
    /// every instance before despawning any means none is handed back while the loop still asks for
    /// more. Logs an error and does nothing when ResourcePool has no instance.
    /// </summary>
    public void PreloadChips(string path, int amount)
    {
        List<GameObject> chipsToPreload = new List<GameObject>();

        if (ResourcePool.Instance == null)
        {
            Debug.LogError("[ChipStackManager.cs] ResourcePool.Instance == null");
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            chipsToPreload.Add(ResourcePool.Instance.Spawn(path));
        }

        for (int i = 0; i < chipsToPreload.Count; i++)
        {
            ResourcePool.Instance.Despawn(chipsToPreload[i]);
        }
    }

    private void Reset()
    {
        if (chipStacks == null)
            return;

        // Walks backward because RemoveChipStack deletes from chipStacks as it goes.
        for (int i = chipStacks.Count - 1; i >= 0; i--)
        {
            RemoveChipStack(chipStacks[i]);
        }
    }

    public void CreateBasicChipStack(int rows)
    {
        // Not dynamic, 20 chips per row, no sorting by chip type and no x offsets.
        CreateChipStack((uint) rows, false, 20,false,false);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Rebuilds an existing stack for a new total. It stops the stack's still-pending chip
    /// coroutines, empties the stack, then re-adds the chips one by one with growing delays.
    /// </summary>
    public void UpdateAmount(ChipStack stack, long chipValueTotal, List<int> chipValues, int maxRows, int rowMaxHeight = 10)
    {
        List<ChipManager.ChipType> neededChips = ChipManager.Instance.GetChipRows(ChipManager.Instance.GetChipTypes(chipValueTotal, chipValues), rowMaxHeight, maxRows);
        int neededChipsLen = neededChips.Count;


        // The delay accumulates: each chip adds a random 0.005 to 0.03 seconds. The first chip
        // lands after about 0.205 to 0.23 s, and a 10-chip fill finishes between 0.25 and 0.5 s.
        float count = 0.2f;

        List<Coroutine> routines;
        if (_pendingChipRoutines.TryGetValue(stack, out routines))
        {
            foreach (Coroutine routine in routines)
            {
                if (routine != null) StopCoroutine(routine);
            }
            // Clearing rather than removing keeps the dictionary entry, so the new batch is stored
            // in the same list.
            routines.Clear();
        }
        else
        {
            routines = new List<Coroutine>();
            _pendingChipRoutines[stack] = routines;
        }

        // Emptied before any coroutine runs; the new chips appear only as their delays elapse.
        stack.RemoveAllChips();

        for (int i = 0; i < neededChipsLen; i++)
        {
            // Null row entries are skipped.
            if (neededChips[i] == null) continue;

            int len = neededChips[i].amount;

            for (int j = 0; j < len; j++)
            {
                count = count + Random.Range(0.005f, 0.03f);
                // Each handle is stored so the next UpdateAmount on this stack can stop it.
                routines.Add(StartCoroutine(AddChipDelayed(count, stack, ChipManager.Instance.chipValues[neededChips[i].chipValueIndex], neededChips[i].rowIndex)));
            }
        }
    }

    /// <summary>
    /// Builds a new stack sized to the highest row index needed, fills it immediately, and returns
    /// it.
    /// </summary>
    public ChipStack InitChipStack(long chipValueTotal, List<int> chipValues, int maxRows, int rowMaxHeight = 10)
    {
        List<ChipManager.ChipType> neededChips = ChipManager.Instance.GetChipRows(ChipManager.Instance.GetChipTypes(chipValueTotal, chipValues), rowMaxHeight, maxRows);
        int maxStackHeight = 0;

        int neededChipsLen = neededChips.Count;
        int i;

        for (i = 0; i < neededChips.Count; i++)
        {
            if (neededChips[i].rowIndex > maxStackHeight)
            {
                maxStackHeight = neededChips[i].rowIndex;
            }
        }

        // Row indices are zero-based, so the row count is the largest index plus one: indices 0, 1
        // and 3 give 4 rows.
        maxStackHeight++;
        
        // Allows up to 100 chips per row.
        ChipStack stack = CreateChipStack((uint) maxStackHeight, false,100,false,false);

        for (i = 0; i < neededChipsLen; i++)
        {
            if (neededChips[i] == null) continue;

            int len = neededChips[i].amount;

            for (int j = 0; j < len; j++)
            {
                // Added straight away, passing false where the delayed path passes true.
                stack.AddChipToStack(ChipManager.Instance.SpawnChip(ChipManager.Instance.chipValues[neededChips[i].chipValueIndex]),false,neededChips[i].rowIndex);
            }
        }

        return stack;
    }

    /// <summary>
    /// Uses the same sizing as InitChipStack, but each chip is added by a coroutine. These
    /// coroutines are not recorded in _pendingChipRoutines, so UpdateAmount on this stack does not
    /// stop them.
    /// </summary>
    public ChipStack InitChipStackWithAnimation(float duration, long chipValueTotal, List<int> chipValues, int maxRows, int rowMaxHeight = 10) {
        List<ChipManager.ChipType> neededChips = ChipManager.Instance.GetChipRows(ChipManager.Instance.GetChipTypes(chipValueTotal, chipValues), rowMaxHeight, maxRows);
        int maxStackHeight = 0;

        int neededChipsLen = neededChips.Count;
        int i;

        for (i = 0; i < neededChips.Count; i++) {
            if (neededChips[i].rowIndex > maxStackHeight) {
                maxStackHeight = neededChips[i].rowIndex;
            }
        }

        maxStackHeight++;

        ChipStack stack = CreateChipStack((uint)maxStackHeight, false, 100, false, false);

        float delay = 0f;
        for (i = 0; i < neededChipsLen; i++)
        {
            if (neededChips[i] == null) continue;

            int len = neededChips[i].amount;

            // Spacing within one row entry is duration divided by its chip count, minus one
            // second, and chip j waits spacing times j. With duration 3 and 2 chips the spacing is
            // 0.5, so the chips wait 0 and 0.5 s. Each row entry starts again from zero, so the
            // rows fill in parallel.
            delay = (duration / (len)) - 1f ;

            for (int j = 0; j < len; j++)
            {
                StartCoroutine(AddChipDelayed(delay * j, stack, ChipManager.Instance.chipValues[neededChips[i].chipValueIndex], neededChips[i].rowIndex));
            }
        }

        return stack;
    }

    /// <summary>
    /// Waits delay seconds, then spawns a chip of that value and adds it to the given row.
    /// </summary>
    private System.Collections.IEnumerator AddChipDelayed(float delay, ChipStack stack, int value, int row) {
        yield return new WaitForSeconds(delay);
        stack.AddChipToStack(ChipManager.Instance.SpawnChip(value), true, row);
    }

    /// <summary>
    /// Full overload: initialises the stack, parents it under chipStackContainer when one is set,
    /// then calls Create. Parenting uses worldPositionStays false and the scale is reset to one, so
    /// the stack takes its placement from the container.
    /// </summary>
    public ChipStack CreateChipStack(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInRow, bool stackIsSortedByChipTypes, bool useXOffsets, bool stackHasParticleEffects, uint amountOfPrespawnedChips, bool animatePrespawnedChips)
    {
        GameObject go = new GameObject("ChipStack_", typeof(RectTransform));
        ChipStack cs = go.AddComponent<ChipStack>();

        Debug.Log("<color=cyan> @@@@@@ CreateChipStack </color>");

        cs.Init(startAmountOfChipRows, dynamicChipRows, maxChipsInRow, stackIsSortedByChipTypes, useXOffsets, stackHasParticleEffects, amountOfPrespawnedChips, animatePrespawnedChips);

        if (chipStackContainer != null)
        {
            cs.transform.SetParent(chipStackContainer.transform, false);
        }

        cs.Create(false);

        cs.transform.localScale = Vector3.one;

        chipStacks.Add(cs);

        // The suffix is the stack's registry index at creation. After removals, a later stack can
        // get a name already in use: make _0 and _1, remove _0, and the next one is also _1.
        go.name += (chipStacks.Count - 1).ToString();

        return cs;
    }

    /// <summary>
    /// Calls Create before parenting and, unlike the full overload, needs chipStackContainer to be
    /// set.
    /// </summary>
    public ChipStack CreateChipStack(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInRow, bool stackIsSortedByChipTypes, bool useXOffsets, bool stackHasParticleEffects)
    {
        GameObject go = new GameObject("ChipStack_", typeof(RectTransform));
        ChipStack cs = go.AddComponent<ChipStack>();

        Debug.Log("<color=cyan> @@@@@@ CreateChipStack </color>");

        cs.Init(startAmountOfChipRows, dynamicChipRows, maxChipsInRow, stackIsSortedByChipTypes, useXOffsets, stackHasParticleEffects);
        cs.Create(false);

        cs.transform.SetParent(chipStackContainer.transform, false);
        cs.transform.localScale = Vector3.one;

        chipStacks.Add(cs);

        go.name += (chipStacks.Count - 1).ToString();

        return cs;
    }

    /// <summary>
    /// Uses the shortest Init overload; otherwise built like the six-argument version.
    /// </summary>
    public ChipStack CreateChipStack(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInRow, bool stackIsSortedByChipTypes, bool useXOffsets)
    {
        GameObject go = new GameObject("ChipStack_", typeof(RectTransform));
        ChipStack cs = go.AddComponent<ChipStack>();

        cs.Init(startAmountOfChipRows, dynamicChipRows, maxChipsInRow, stackIsSortedByChipTypes, useXOffsets);
        cs.Create(false);

        cs.transform.SetParent(chipStackContainer.transform, false);
        cs.transform.localScale = Vector3.one;

        chipStacks.Add(cs);

        go.name += (chipStacks.Count - 1).ToString();

        return cs;
    }

    /// <summary>
    /// Identical to the five-argument CreateChipStack except that Create receives true.
    /// </summary>
    public ChipStack CreateBetChipStack(uint startAmountOfChipRows, bool dynamicChipRows, uint maxChipsInRow, bool stackIsSortedByChipTypes, bool useXOffsets)
    {
        GameObject go = new GameObject("ChipStack_", typeof(RectTransform));
        ChipStack cs = go.AddComponent<ChipStack>();

        cs.Init(startAmountOfChipRows, dynamicChipRows, maxChipsInRow, stackIsSortedByChipTypes, useXOffsets);
        cs.Create(true);

        cs.transform.SetParent(chipStackContainer.transform, false);
        cs.transform.localScale = Vector3.one;

        chipStacks.Add(cs);

        go.name += (chipStacks.Count - 1).ToString();

        return cs;
    }

    /// <summary>
    /// Ignores null. Otherwise it empties the stack, drops it from the registry and from the
    /// routine table, then destroys its GameObject, which Unity does at the end of the frame.
    /// </summary>
    public void RemoveChipStack(ChipStack chipstack)
    {
        if (chipstack == null)
        {
            return;
        }

        chipstack.RemoveAllChips();

        chipStacks.Remove(chipstack);
        _pendingChipRoutines.Remove(chipstack);
        Destroy(chipstack.gameObject);
    }
}
