/*
 * Shows one row per call in a ListView, with date and time, duration and command columns, and each
 * row's text colour set by the caller. AppendList tags each row with an increasing counter, so
 * OldestItem can find the first-appended row even after a column-click sort has reordered the
 * list. The copy methods build text from all rows, from the selected rows or from just the command
 * column, and the clipboard variants put that text on the clipboard. Initialize has to be called
 * before header clicks will sort the list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace CallMonitor
{
    class CCallMonitor : ListView
    {
        /// <summary>
        /// These indexes match the order AppendList builds each row: the item text, then two
        /// subitems. The copy loops rely on COLUMN_COUNT, so every row must have at least three
        /// cells.
        /// </summary>
        const int DATE_TIME = 0;
        const int DURATION = 1;
        const int COMMAND_DATA = 2;
        const int COLUMN_COUNT = 3;

        string m_strDateTime;
        string m_strDuration;
        string m_strCommandData;
        internal CCallMonitor()
        { }

        internal void SetDateTime(string strDateTime)
        {
            m_strDateTime = strDateTime;
        }

        internal void SetDuration(string strDuration)
        {
            m_strDuration = strDuration;
        }

        internal void SetCommandData(string strCommandData)
        {
            m_strCommandData = strCommandData;
        }
        /// <summary>
        /// Numbers the rows in the order they are appended.
        /// </summary>
        long m_nRowNumber;

        internal bool AppendList(string strDateTime, string strDuration, string strCommand, Color DisplayColor)
        {
            ListViewItem item = new ListViewItem(strDateTime);
            // The tag is stored as a boxed long, and OldestItem casts it back to long, so every
            // row in this list needs a long tag. The postfix increment gives the first row 0, the
            // next 1, and so on.
            item.Tag = m_nRowNumber++;
            item.ForeColor = DisplayColor;
            item.UseItemStyleForSubItems = true;
            item.SubItems.Add(strDuration);
            item.SubItems.Add(strCommand);
            this.Items.Add(item);

            // This scrolls the list so the newest row added is shown, wherever a sort put it.
            item.EnsureVisible();
            
            // Refresh repaints the control right away instead of waiting for the next paint
            // message.
            this.Refresh();
            return true;
        }
        /// <summary>
        /// The row appended first among those still listed.
        /// </summary>
        internal ListViewItem OldestItem()
        {
            // Starting from Items[0] means the list must hold at least one row. Example: after a
            // sort leaves tags in the order 2, 0, 1, the loop ends holding the row tagged 0.
            ListViewItem oldest = this.Items[0];
            foreach (ListViewItem item in this.Items)
            {
                if ((long)item.Tag < (long)oldest.Tag)
                {
                    oldest = item;
                }
            }
            return oldest;
        }

        internal void CopyAll2Clipboard()
        {
            string strCallMonitorData = "";
            if (CopyAll(out strCallMonitorData))
            {
                Clipboard.SetDataObject(strCallMonitorData, true);
            }
        }


        /// <summary>
        /// Returns false with an empty string when there are no rows. Every cell is followed by "
        /// \t ", including the last one, and each row ends with CRLF, so the cells "a", "b", "c"
        /// give "a \t b \t c \t \r\n".
        /// </summary>
        internal bool CopyAll(out string strCallMonitorData)
        {
            strCallMonitorData = "";

            int nTotalItemCount = this.Items.Count;
            if (nTotalItemCount == 0)
            {
                return false;
            }

            for (int j = 0; j < nTotalItemCount; j++)
            {
                for (int i = 0; i < COLUMN_COUNT; i++)
                {
                    strCallMonitorData = strCallMonitorData + this.Items[j].SubItems[i].Text + " \t ";
                }
                strCallMonitorData = strCallMonitorData + "\r\n";
            }
            return true;
        }
        /// <summary>
        /// Every row adds at least "\r\n", so this returns false only when the list is empty, not
        /// when the command cells are blank.
        /// </summary>
        internal bool CopyCommandData(out string strCommandData)
        {
            strCommandData = "";

            int nTotalItemCount = this.Items.Count;

            for (int j = 0; j < nTotalItemCount; j++)
            {
                strCommandData = strCommandData + this.Items[j].SubItems[COMMAND_DATA].Text;
                strCommandData = strCommandData + "\r\n";
            }
            if (strCommandData.Equals(""))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the same text as CopyCommandData. Passing true to SetDataObject keeps the data on
        /// the clipboard after the application exits.
        /// </summary>
        internal bool CopyCommandData2Clipboard()
        {
            string strCommandData = "";
            int nTotalItemCount = this.Items.Count;

            for (int j = 0; j < nTotalItemCount; j++)
            {
                strCommandData = strCommandData + this.Items[j].SubItems[COMMAND_DATA].Text;
                strCommandData = strCommandData + "\r\n";
            }
            if (strCommandData.Equals(""))
            {
                return false;
            }
            else
            {
                Clipboard.SetDataObject(strCommandData, true);
                return true;
            }
        }

        internal void CopySelected2Clipboard()
        {
            string strCallMonitorData = "";
            if (CopySelected(out strCallMonitorData))
            {
                Clipboard.SetDataObject(strCallMonitorData, true);
            }
        }
        internal bool CopySelected(out string strCallMonitorData)
        {
            strCallMonitorData = "";

            int nTotalSelectedIndicesCount = this.SelectedIndices.Count;
            if (nTotalSelectedIndicesCount == 0)
            {
                return false;
            }

            for (int j = 0; j < nTotalSelectedIndicesCount; j++)
            {
                // SelectedIndices are positions in the current display order, so after a sort the
                // text follows the sorted order.
                int nIndex = this.SelectedIndices[j];
                for (int i = 0; i < COLUMN_COUNT; i++)
                {
                    strCallMonitorData = strCallMonitorData + this.Items[nIndex].SubItems[i].Text + " \t ";
                }
                strCallMonitorData = strCallMonitorData + "\r\n";
            }
            return true;
        }


        /// <summary>
        /// Needs a parent. Example: with a parent 800 wide and Left 10, the width becomes 770,
        /// which leaves a 20-pixel margin on the right and 100 pixels below the list.
        /// </summary>
        internal void ResizeList()
        {
            this.Width = (this.Parent.Width - this.Left) - 20;
            this.Height = (this.Parent.Height - this.Top) - 100;
        }
        internal void Initialize()
        {
            // Calling this more than once subscribes each handler again.
            this.ColumnClick += new ColumnClickEventHandler(listViewCallMonitor_ColumnClick);
            this.Resize += new EventHandler(listViewCallMonitor_Resize);
        }
        private void listViewCallMonitor_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Each click replaces the comparer with one for the clicked column, and String.Compare
            // orders the cells as text, so "10" sorts before "9".
            this.ListViewItemSorter = new ListViewItemComparer(e.Column);
            this.Sort();
        }
        private void listViewCallMonitor_Resize(object sender, EventArgs e)
        {
        }

        private void SizeLastColumn(ListView lv)
        {
            // A width of -2 sizes the column to its header, and for the last column it fills the
            // remaining width. This throws if the list has no columns.
            lv.Columns[lv.Columns.Count - 1].Width = -2;
        }
        /// <summary>
        /// The parameterless constructor sorts by the first column.
        /// </summary>
        class ListViewItemComparer : IComparer
        {
            private int m_nColumn;
            public ListViewItemComparer() 
            {
                m_nColumn = 0;
            }
            public ListViewItemComparer(int nColumn) 
            {
                m_nColumn = nColumn;
            }
            public int Compare(object x, object y) 
            {

                String strX = ((ListViewItem)x).SubItems[m_nColumn].Text;
                String strY = ((ListViewItem)y).SubItems[m_nColumn].Text;
                return String.Compare(strX, strY);
            }

            
        }

    }
}
