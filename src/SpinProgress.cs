/*
 * Shows a row of spin progress entries tied to the shared spinner progress. When enabled, it sets
 * each entry's state from the progress index, then pops the entries in one by one with staggered
 * scale tweens. Disabling it kills the entries' tweens.
 */
using System.Collections ;
using System.Collections.Generic ;
using UnityEngine ;
using DG.Tweening ;

public class SpinProgress : MonoBehaviour
{
    public              SpinProgressEntry[]             progressEntries ;
    /// <summary>
    /// Shared progress taken from the SpinnerManager singleton; its index sets each entry's state.
    /// </summary>
    private             SpinnerProgressData             data ;

    public void Awake()
    {
        data = Singleton<SpinnerManager>.Instance.progressData ;
    }

    // Start is called before the first frame update
    void Start()
    {    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        UpdateProgress() ;
        StartCoroutine(Animate()) ;
    }

    void OnDisable()
    {
        KillTweens() ;
    }

    void KillTweens()
    {
        for(int i = 0 ; i < progressEntries.Length ; i++)
            progressEntries[i].DOKill() ;
    }

    IEnumerator Animate()
    {
        // Each entry starts at zero scale so it stays hidden until its own tween begins.
        for(int i = 0 ; i < progressEntries.Length ; i++)
            progressEntries[i].transform.localScale = Vector3.zero ;

        yield return new WaitForSeconds(0.1f) ;

        for(int i = 0 ; i < progressEntries.Length ; i++)
        {
            progressEntries[i].transform.DOScaleX(1, 0.5f).SetEase(Ease.OutBack) ;
            progressEntries[i].transform.DOScaleY(1, 0.5f).SetEase(Ease.OutBack) ;
            // Entry i starts growing about 0.1 + 0.1 × i seconds after enable, so entry 3 starts
            // at 0.4 s.
            yield return new WaitForSeconds(0.1f) ;
        }
    }

    IEnumerator AnimateBack()
    {
        yield return new WaitForSeconds(0.1f) ;

        for(int i = 0 ; i < progressEntries.Length ; i++)
        {
            progressEntries[i].transform.DOScaleX(0, 0.5f).SetEase(Ease.InBack) ;
            progressEntries[i].transform.DOScaleY(0, 0.5f).SetEase(Ease.InBack) ;
            yield return new WaitForSeconds(0.05f) ;
        }

        yield return new WaitForSeconds(0.5f) ;
        // The 0.5 s wait matches the shrink duration, so the last entry has fully shrunk before
        // the grow-in replays.
        StartCoroutine(Animate()) ;
    }

    void UpdateProgress()
    {
        for(int i = 0 ; i < progressEntries.Length ; i++)
        {
            // With index 2, entries 0 and 1 are Completed, entry 2 is Cooldown and later ones are
            // Active.
            if(i < data.index)
                progressEntries[i].State = SpinState.Completed ;
            else if(i == data.index)
                progressEntries[i].State = SpinState.Cooldown ;
            else 
                progressEntries[i].State = SpinState.Active ;

            progressEntries[i].SetState(progressEntries[i].State) ;
        }
    }
}
