/*
 * Holds a list of items and a selected index. Setting SelectedIndex updates the caption, then
 * fires the item's own OnSelect before OnSelectionChanged. ClearItems empties the list and resets
 * the selection to -1 without raising either callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talmevia.uGUI
{
    /// <summary>
    /// Drop-down list of ComboBoxItems: shows the selected item's caption and reports the chosen
    /// index through OnSelectionChanged.
    /// </summary>
    public class ComboBox : MonoBehaviour
    {
        public UnityEngine.UI.Text CaptionText;

        public Action<int> OnSelectionChanged;

        private List<ComboBoxItem> m_Items = new List<ComboBoxItem>();
        /// <summary>
        /// The value -1 means nothing is selected, and the getter returns it until a valid index is
        /// set.
        /// </summary>
        private int m_SelectedIndex = -1;

        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                // Out-of-range or disabled indices are ignored silently and raise no callbacks.
                // Setting the current index again fires the callbacks again.
                if (value < 0 || value >= m_Items.Count || m_Items[value].IsDisabled)
                    return;
                m_SelectedIndex = value;
                ComboBoxItem item = m_Items[value];
                if (CaptionText != null)
                    CaptionText.text = item.Caption;
                if (item.OnSelect != null)
                    item.OnSelect();
                if (OnSelectionChanged != null)
                    OnSelectionChanged(value);
            }
        }

        /// <summary> Adds ComboBoxItems, or captions (strings) that become items. </summary>
        public void AddItems(params object[] _list)
        {
            for (int i = 0; i < _list.Length; i++)
            {
                ComboBoxItem item = _list[i] as ComboBoxItem;
                // A string becomes a new item captioned with that string. Anything else that is
                // not an item throws, and the items added before it stay in the list.
                if (item == null && _list[i] is string)
                    item = new ComboBoxItem((string)_list[i]);
                if (item == null)
                    throw new ArgumentException("ComboBox.AddItems: not an item or a caption: " + _list[i]);
                m_Items.Add(item);
            }
        }

        public void ClearItems()
        {
            m_Items.Clear();
            m_SelectedIndex = -1;
            if (CaptionText != null)
                CaptionText.text = string.Empty;
        }
    }
}
