// Stand-in for AirFishLab's ScrollingList (AirFishLab.ScrollingList; no drawing, no dragging): a BaseListBank gives
// the contents, the CircularScrollingList hands them to its ListBoxes in a circle, the centred box (index
// boxes / 2) showing the selected content and each other box the content at its offset from it.
using System.Collections.Generic;
using UnityEngine;

namespace AirFishLab.ScrollingList
{
    /// <summary>The contents of a list: their number and each one by index.</summary>
    public abstract class BaseListBank : MonoBehaviour
    {
        public abstract object GetListContent(int index);
        public abstract int GetListLength();
    }

    /// <summary>One box of the list, showing the content of index <see cref="contentID"/>.</summary>
    public class ListBox : MonoBehaviour
    {
        [SerializeField] int m_ContentID;

        public int contentID => m_ContentID;

        internal void SetContent(int id, BaseListBank bank)
        {
            m_ContentID = id;
            UpdateDisplayContent(bank.GetListContent(id));
        }

        /// <summary>Shows the content (the list's own boxes override it; the plain box shows nothing).</summary>
        protected virtual void UpdateDisplayContent(object content) { }
    }

    public class CircularScrollingList : MonoBehaviour
    {
        /// <summary>The boxes, in the list's order.</summary>
        public List<ListBox> _listBoxes = new List<ListBox>();

        BaseListBank m_ListBank;
        int m_CenteredContentID;

        /// <summary>Takes the bank on this object and gives the boxes their contents around content 0.</summary>
        public void Initialize()
        {
            m_ListBank = GetComponent<BaseListBank>();
            m_CenteredContentID = 0;
            UpdateBoxes();
        }

        /// <summary>Moves the list so that the centred box shows that content.</summary>
        public void SelectContentID(int contentID, bool isInitializing = false)
        {
            if (m_ListBank == null) Initialize();
            int length = m_ListBank.GetListLength();
            if (contentID < 0 || contentID >= length)
            {
                Debug.LogWarning("The content ID " + contentID + " is out of the range of the list");
                return;
            }
            m_CenteredContentID = contentID;
            UpdateBoxes();
        }

        void UpdateBoxes()
        {
            int length = m_ListBank.GetListLength();
            if (length == 0) return;
            int center = _listBoxes.Count / 2;
            for (int i = 0; i < _listBoxes.Count; i++)
            {
                int id = ((m_CenteredContentID + i - center) % length + length) % length;
                _listBoxes[i].SetContent(id, m_ListBank);
            }
        }
    }
}
