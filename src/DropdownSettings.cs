/*
 * Builds a UI Dropdown's options from lists of strings and keeps its own list of every OptionData
 * it creates. ClearItems empties both the dropdown and that list, and pressing C in any frame
 * calls ClearItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DropdownSettings : MonoBehaviour
{
    [SerializeField] Dropdown m_Dropdown;
    public Dropdown dropdown
    {
        get
        {
            return m_Dropdown;
        }
        set
        {
            m_Dropdown = value;
        }
    }

    /// <summary>
    /// Grows with each AddItemsToDropdown call and is emptied by ClearItems, so its tail holds the
    /// newest batch of options.
    /// </summary>
    List<Dropdown.OptionData> m_OptionData = new List<Dropdown.OptionData>();
    public List<Dropdown.OptionData> optionData
    {
        get
        {
            return m_OptionData;
        }
        set
        {
            m_OptionData = value;
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            ClearItems();
        }
    }

    public void ClearItems()
    {
        m_Dropdown.ClearOptions();
        // Clearing the list as well keeps it matching what the dropdown shows.
        m_OptionData.Clear();
    }


    public void AddItemsToDropdown(List<string> itemNames)
    {
        // An empty itemNames list creates no options here.
        for (int i = 0; i < itemNames.Count; i++)
        {
            Dropdown.OptionData data = new Dropdown.OptionData()
            {
                text = itemNames[i]
            };

            m_OptionData.Add(data);
        }

        // Only the options created by this call are appended: adding ["A","B"] then ["C"] without
        // ClearItems shows A, B, C.
        m_Dropdown.AddOptions(m_OptionData.GetRange(m_OptionData.Count - itemNames.Count, itemNames.Count));
    }
}
