/*
 * Shows a one-time tip bubble on the notorious button or the status symbols button, and remembers
 * which of the two was shown in a ButtonTipData saved as JSON under "ButtonTipData". Init or Reset
 * must run before ShowTip, because data stays null until Load fills it. ShowTip creates the
 * ButtonTip prefab, parents it to the button found by name, marks the tip shown and saves. A
 * coroutine then reveals the tip after a delay. RemoveTips cancels pending reveals and hides the
 * tips already in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Both flags start false, so new data lets each of the two tips appear once.
/// </summary>
public class ButtonTipData
{
    public bool shownNotorious;
    public bool shownStatus;
}

public class ButtonTips : Singleton<ButtonTips>
{
    private ButtonTipData data;
    public void Init()
    {
        Load();
    }
    public void Reset()
    {
        Load();
    }
    void Start()
    {

    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    public void RemoveTips()
    {
        // Stopping the coroutines first keeps a tip that is still waiting from being revealed
        // after the tips are removed.
        StopAllCoroutines();
        ButtonTip[] tips = FindObjectsOfType<ButtonTip>();
        foreach (ButtonTip tip in tips)
        {
            tip.Hide(false);
        }
    }
    /// <summary>
    /// The flag is set and saved when the tip is created, not when it appears, so a tip removed
    /// during its delay is never offered again.
    /// </summary>
    public void ShowTip(ButtonTipType tipType, float delay = 1)
    {
        if (tipType == ButtonTipType.Notorious && data.shownNotorious)
        {
            return;
        }
        if (tipType == ButtonTipType.StatusSymbol && data.shownStatus)
        {
            return;
        }

        GameObject obj = Instantiate(Resources.Load("ButtonTip")) as GameObject;
        ButtonTip tip = obj.GetComponent<ButtonTip>();

        if (tipType == ButtonTipType.Notorious)
        {
            // GameObject.Find returns null when no active object has this name, so that case
            // is checked. The instantiated tip is destroyed if the button is missing or inactive.
            GameObject rank = GameObject.Find("NotoriousButton");
            if (rank == null || !rank.activeInHierarchy)
            {
                Destroy(obj);
                return;
            }
            obj.transform.SetParent(rank.transform, false);
            tip.ShowTexts(LanguageManager.GetText("TIP_TITLE_NOTORIOUS").ToUpper(), LanguageManager.GetText("TIP_CONTENT_NOTORIOUS"));
            data.shownNotorious = true;
        }
        else if (tipType == ButtonTipType.StatusSymbol)
        {
            GameObject buddy = GameObject.Find("StatusSymbolsButton");
            if (buddy == null || !buddy.activeInHierarchy)
            {
                Destroy(obj);
                return;
            }
            obj.transform.SetParent(buddy.transform, false);
            tip.ShowTexts(LanguageManager.GetText("TIP_TITLE_STATUS").ToUpper(), LanguageManager.GetText("TIP_CONTENT_STATUS"));
            data.shownStatus = true;
        }

        tip.ShowImage(tipType);
        // The tip stays inactive until ShowTipDelayed enables it after delay seconds.
        tip.gameObject.SetActive(false);
        StartCoroutine(ShowTipDelayed(tip, delay));

        Save();
    }
    IEnumerator ShowTipDelayed(ButtonTip tip, float delay)
    {
        if (tip == null)
        {
            yield break;
        }
        yield return new WaitForSeconds(delay);
        tip.gameObject.SetActive(true);
        tip.Show();
    }

    private void Save()
    {
        Singleton<SaveAndLoadProxy>.Instance.Save("ButtonTipData", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// A missing or empty save gives fresh data, with no tip marked as shown.
    /// </summary>
    private void Load()
    {
        string save = Singleton<SaveAndLoadProxy>.Instance.Load("ButtonTipData");

        if (string.IsNullOrEmpty(save))
        {
            data = new ButtonTipData();
        }
        else
        {
            data = JsonUtility.FromJson<ButtonTipData>(save);
        }
    }

}
