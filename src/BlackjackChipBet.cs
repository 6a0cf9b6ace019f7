/*
 * Shows a chip bet amount with its fiche stack, building on ChipBet. UpdateAmount sets the label
 * and spawns or refreshes the stack. SetAllValues starts an animated count that Update drives
 * frame by frame through CountChips. GetCardValuePosition lays out stack positions for one to four
 * hands.
 */
using DG.Tweening;
using GameSparks.Core;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackChipBet : ChipBet
{
    long chipsShown;
    long chipsTargetAmount;
    float chipsTimer;
    float chipsCountDuration;
    long currentChipAmount;
    bool countUp;

    public List<Vector3> m_PresetPositions;
    public bool IsTotal = false; //IsTotal is set true only on total chip stack

    private int m_StandardY = -260;
    /// <summary>
    /// Count-down mode runs while chipsShown is above zero, and count-up mode while a target above
    /// zero is pending.
    /// </summary>
    void Update()
    {
        if (chipsShown > 0 && countUp == false)
        {
            CountChips();
        }

        if (chipsTargetAmount > 0 && countUp == true)
        {
            CountChips();
        }
    }

    /// <summary>
    /// Lerps from chipsShown to chipsTargetAmount over chipsCountDuration seconds; counting from
    /// 1000 to 2000 over 2 s, after 0.5 s the progress is 0.25 and the label shows 1250. On
    /// finishing, chipsShown takes the target and the target and timer reset to zero.
    /// </summary>
    private void CountChips()
    {
        chipsTimer += Time.deltaTime;
        float progress = chipsTimer / chipsCountDuration;
        if (progress > 1)
            progress = 1;


        currentChipAmount = (long)Mathf.Lerp(chipsShown, chipsTargetAmount, progress);

        text.text = currentChipAmount.ShortFormatNumber(true);

        if (progress == 1) //done with lerping
        {
            chipsShown = chipsTargetAmount;
            text.text = chipsTargetAmount.ShortFormatNumber(true);
            currentChipAmount = 0;
            chipsTargetAmount = 0;
            chipsTimer = 0;
        }
    }

    public void SetAllValues(long chipsShown, long chipsTargetAmount, float chipsCountDuration, Color32 color, bool countUp = false)
    {
        this.chipsShown = chipsShown;
        this.chipsTargetAmount = chipsTargetAmount;
        this.chipsCountDuration = chipsCountDuration;
        text.color = color;
        this.countUp = countUp;

        // Recording the target as chipAmount makes a later UpdateAmount with the same value return
        // early.
        chipAmount = chipsTargetAmount;
    }

    /// <summary>
    /// Positions are 340 apart like the card value labels but shifted 80 to the left, so one hand
    /// sits at x -80; other counts leave the list unchanged.
    /// </summary>
    public void GetCardValuePosition(int hands)
    {
        switch (hands)
        {
            case 1:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-80, m_StandardY, 0));
                break;
            case 2:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-250, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(90, m_StandardY, 0));
                break;
            case 3:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-420, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(-80, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(260, m_StandardY, 0));
                break;
            case 4:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-590, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(-250, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(90, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(430, m_StandardY, 0));
                break;
        }
    }

    public void UpdateAmount(List<List<Sprite>> sprites, long amount, bool endGame = false)
    {
        // Skips all work, including the stack refresh, when the amount is unchanged.
        if (amount == chipAmount)
            return;

        chipAmount = amount;

        text.text = amount.ShortFormatNumber(true);
        text.color = Color.white;

        // Per-hand stacks move their holder further left as they widen: -68 for one column, -93
        // for two or three, and -133 for four.
        if (!IsTotal)
        {
            int xOffset = -68;

            if(sprites.Count == 2){
                xOffset -= 25;
            }
            if(sprites.Count == 3){
                xOffset -= 25;
            }
            if(sprites.Count == 4){
                xOffset -= 65;
            }
            chipStackHolder.anchoredPosition = new Vector2(xOffset, -12);
        }

        if (amount > 0)
        {
            gameObject.SetActive(true);
        }
        else if (!_isPot && !endGame)
        {
            // A zero amount hides the object unless it is a pot or endGame is set.
            gameObject.SetActive(false);
        }

        // Outside endGame, a zero amount clears any existing stack and stops before spawning one.
        if (amount == 0 && !endGame)
        {
            if (ficheStack != null)
            {
                ficheStack.ClearStack();
            }

            return;
        }

        // The stack is spawned once and then updated in place.
        if (ficheStack == null)
        {
            ficheStack = FicheManager.Instance.SpawnFicheStack(sprites, chipStackHolder).GetComponent<FicheStack>();
        }
        else
        {
            ficheStack.SetStackValue(sprites);
        }

        ficheStack.transform.localScale = getScale;
    }
}
