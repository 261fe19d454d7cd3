/*
 * A call-log list control: a details-view ListView with five columns (time, duration, source,
 * command/data, command type), plus a context menu and keyboard shortcuts for copying and
 * clearing. A caller stages values through the Set* methods and then calls UpdateData, which turns
 * them into one coloured row, removes a row once the parent's limit is reached, and enables the
 * copy and clear items. The copy methods build tab- and line-separated text from the rows and pass
 * it to CUtility.CopyToClipboard. Clearing empties the list and disables those items again. The
 * parent form supplies the row limit, the looping flag that blocks clearing, and its own menu
 * state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TalkerListener
{
	/// <summary>
	/// Init must run, through the parent-taking constructor or SetParent, before rows are added or
	/// the menu is used, because the columns, the menu items and m_parentForm are created or set
	/// only there.
	/// </summary>
	internal class CCallMonitor : System.Windows.Forms.ListView
	{
		// Sorter
		private class ListViewItemComparer : IComparer
		{
			/// <summary>
			/// Column whose sub-item text is compared; the parameterless constructor uses 0, the
			/// Date / Time column.
			/// </summary>
			private int m_nColumn;

			public ListViewItemComparer()
			{
				m_nColumn = 0;
			}
			public ListViewItemComparer(int nColumn)
			{
				m_nColumn = nColumn;
			}
			/// <summary>
			/// Compares the chosen column's text with String.Compare, a culture-aware text
			/// comparison. Sorting is therefore always ascending and textual, so a duration of "10"
			/// sorts before "9".
			/// </summary>
			public int Compare(object x, object y)
			{
				string strX = ((ListViewItem)x).SubItems[m_nColumn].Text;
				string strY = ((ListViewItem)y).SubItems[m_nColumn].Text;

				return String.Compare(strX, strY);
			}
		}

		/// <summary>
		/// Sub-item indices of the five columns, matching the order in which InitialiseUI adds the
		/// headers and UpdateData adds the sub-items.
		/// </summary>
		private const int DATE_TIME_COLUMN = 0;
		private const int DURATION_COLUMN = 1;
		private const int SOURCE_COLUMN = 2;
		private const int COMMAND_DATA_COLUMN = 3;
		private const int COMMAND_TYPE_COLUMN = 4;

		/// <summary>
		/// Staged values for the next row. They persist after UpdateData, so a field not set again
		/// before the next call repeats the previous row's value.
		/// </summary>
		private string m_strDateTime;
		private string m_strDuration;
		private string m_strSource;
		private string m_strCommandData;
		private string m_strCommandType;

		private Color m_objColor;		// ForeColor according to the response or the command or the query
		/// <summary>
		/// Numbers the rows in the order UpdateData adds them, so the oldest is known after a sort.
		/// </summary>
		private long m_nRowNumber;

		private System.Windows.Forms.ColumnHeader DateTime;
		private System.Windows.Forms.ColumnHeader Duration;
		private System.Windows.Forms.ColumnHeader Source;
		internal System.Windows.Forms.ColumnHeader CommandData;
		private System.Windows.Forms.ColumnHeader CommandType;
		private System.Windows.Forms.ContextMenu contextMenuCallMonitor;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopyAll;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopyCommandData;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopyCommands;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopySelected;
		private System.Windows.Forms.MenuItem menuItemCallMonitorClear;


		/// <summary>
		/// Set by Init. UpdateData, the clear handlers and SetMenuItemCallMonitorCopyClear all
		/// dereference it, so it stays null until Init runs.
		/// </summary>
		private TalkerListenerForm m_parentForm=null;

		#region Initialisation

		/// <summary>
		/// Creates the control without columns, menu or parent; SetParent has to be called
		/// afterwards.
		/// </summary>
		internal CCallMonitor()
		{
		}
		internal  CCallMonitor(TalkerListenerForm parentForm)
		{
			Init(parentForm);
		}

		/// <summary>
		/// Each call runs Init, which creates and adds a fresh set of column headers and menu
		/// items.
		/// </summary>
		internal void SetParent(TalkerListenerForm parentForm)
		{
			Init(parentForm);
		}
		/// <summary>
		/// Stores the parent before building the UI, because InitialiseUI ends by calling
		/// SetMenuItemCallMonitorCopyClear, which notifies the parent.
		/// </summary>
		private void Init(TalkerListenerForm parentForm)
		{
			m_parentForm = parentForm;
			InitialiseUI();
		}
		private void InitialiseUI()
		{
			this.DateTime = new System.Windows.Forms.ColumnHeader();
			this.Duration = new System.Windows.Forms.ColumnHeader();
			this.Source = new System.Windows.Forms.ColumnHeader();
			this.CommandData = new System.Windows.Forms.ColumnHeader();
			this.CommandType = new System.Windows.Forms.ColumnHeader();

			this.contextMenuCallMonitor = new System.Windows.Forms.ContextMenu();
			this.menuItemCallMonitorCopyAll = new System.Windows.Forms.MenuItem();
			this.menuItemCallMonitorCopyCommandData = new System.Windows.Forms.MenuItem();
			this.menuItemCallMonitorCopyCommands = new System.Windows.Forms.MenuItem();
			this.menuItemCallMonitorCopySelected = new System.Windows.Forms.MenuItem();
			this.menuItemCallMonitorClear = new System.Windows.Forms.MenuItem();



			// 
			// DateTime (Call Monitor)
			// 
			this.DateTime.Text = "Date / Time";
			this.DateTime.Width = 109;
			// 
			// Duration (Call Monitor)
			// 
			this.Duration.Text = "Duration";
			this.Duration.Width = 78;
			// 
			// Source (Call Monitor)
			// 
			this.Source.Text = "Source";
			this.Source.Width = 68;
			// 
			// Command / Data (Call Monitor)
			// 
			this.CommandData.Text = "Command / Data";
			this.CommandData.Width = 250;
			// 
			// Command Type (Call Monitor)
			// 
			this.CommandType.Text = "Command Type";
			this.CommandType.Width = 107;

			// 
			// contextMenuCallMonitor
			// 
			this.contextMenuCallMonitor.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.menuItemCallMonitorCopyAll,
																								   this.menuItemCallMonitorCopyCommandData,
																								   this.menuItemCallMonitorCopyCommands,
																								   this.menuItemCallMonitorCopySelected,
																								   this.menuItemCallMonitorClear});

			// 
			// menuItemCallMonitorCopyAll
			// 
			this.menuItemCallMonitorCopyAll.Index = 0;
			this.menuItemCallMonitorCopyAll.Text = "Copy All\tCtrl+A";
			this.menuItemCallMonitorCopyAll.Click += new System.EventHandler(this.menuItemCallMonitorCopy_Click);
			// 
			// menuItemCallMonitorCopyCommandData
			// 
			this.menuItemCallMonitorCopyCommandData.Index = 1;
			this.menuItemCallMonitorCopyCommandData.Text = "Copy Commands & Data\tCtrl+D";
			this.menuItemCallMonitorCopyCommandData.Click += new System.EventHandler(this.menuItemCallMonitorCopyCommandData_Click);
			// 
			// menuItemCallMonitorCopyCommands
			// 
			this.menuItemCallMonitorCopyCommands.Index = 2;
			this.menuItemCallMonitorCopyCommands.Text = "Copy Commands Only\tCtrl+C";
			this.menuItemCallMonitorCopyCommands.Click += new System.EventHandler(this.menuItemCallMonitorCopyCommands_Click);
			// 
			// menuItemCallMonitorCopySelected
			// 
			this.menuItemCallMonitorCopySelected.Index = 3;
			this.menuItemCallMonitorCopySelected.Text = "Copy Selected\tCtrl+S";
			this.menuItemCallMonitorCopySelected.Click += new System.EventHandler(this.menuItemCallMonitorCopySelected_Click);
			// 
			// menuItemCallMonitorClear
			// 
			this.menuItemCallMonitorClear.Index = 4;
			this.menuItemCallMonitorClear.Text = "Clear\tDel";
			this.menuItemCallMonitorClear.Click += new System.EventHandler(this.menuItemCallMonitorClear_Click);

			// 
			// listViewCallMonitor
			// 
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.DateTime,
																			  this.Duration,
																			  this.Source,
																			  this.CommandData,
																			  this.CommandType});

			// The menu texts show each shortcut after a tab, but the keys themselves are handled
			// in ProcessCmdKey, not by the menu.
			this.ContextMenu = this.contextMenuCallMonitor;
			this.Font = new System.Drawing.Font("Arial", 10);
			this.ForeColor = Color.FromArgb(0x27, 0x4E, 0x75);
			this.FullRowSelect = true;
			this.Name = "listViewCallMonitor";
			this.TabIndex = 0;
			this.View = System.Windows.Forms.View.Details;
			this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewCallMonitor_ColumnClick);

			// New menu items start enabled, so Clear.Enabled (true) differs from false. The call
			// therefore disables every item and tells the parent, leaving copy and clear
			// unavailable while the list is empty.
			SetMenuItemCallMonitorCopyClear(false);
		}
		#endregion

		internal void SetDateTime(string strDateTime)
		{
			m_strDateTime = strDateTime;
		}

		internal void SetDuration(string strDuration)
		{
			m_strDuration = strDuration;
		}

		internal void SetSource(string strSource)
		{
			m_strSource = strSource;
		}
		internal void SetCommandData(string strCommandData)
		{
			m_strCommandData = strCommandData;
		}
		internal void SetCommandType(string strCommandType)
		{
			m_strCommandType = strCommandType;
		}

		internal void SetColor(Color color)
		{
			m_objColor = color;
		}


		/// <summary>
		/// Appends one row built from the staged fields and always returns true. Once the row count
		/// has reached the parent's MAX_ITEM_COUNT, the oldest rows are removed first so the count
		/// stays at the limit. With a limit lowered to 10 and 100 rows, the 91 oldest rows are
		/// removed, wherever a sort put them, and adding the new row brings the count back to 10.
		/// </summary>
		internal bool UpdateData()
		{
			while(Items.Count >= m_parentForm.MAX_ITEM_COUNT)
			{	// To prevent the overflow.
				ListViewItem oldestItem = Items[0];
				foreach(ListViewItem item in Items)
				{
					if((long)item.Tag < (long)oldestItem.Tag)
					{
						oldestItem = item;
					}
				}
				oldestItem.Remove();
			}

			// Date / Time
			ListViewItem listViewItem = new ListViewItem(m_strDateTime);
			// Makes the item's ForeColor apply to every sub-item, so the whole row takes
			// m_objColor.
			listViewItem.UseItemStyleForSubItems = true;
			listViewItem.Tag = m_nRowNumber++;

			listViewItem.SubItems.Add(m_strDuration);
			listViewItem.SubItems.Add(m_strSource);
			listViewItem.SubItems.Add(m_strCommandData);
			listViewItem.SubItems.Add(m_strCommandType);
			listViewItem.ForeColor = m_objColor;
			Items.Add(listViewItem);

			// Scrolls the new item into view, wherever a sort put it, and repaints at once, so the
			// new row is shown immediately.
			listViewItem.EnsureVisible();
			this.Refresh();

			// Acts only when the menu state changes. It enables the items and notifies the parent
			// on the first row after an empty list and does nothing on later rows.
			SetMenuItemCallMonitorCopyClear(true);

			return true;
		}

		private void CopyAll2Clipboard()
		{
			string strCallMonitorData="";
			if(CopyAll(out strCallMonitorData))
			{
				CUtility.CopyToClipboard(strCallMonitorData);
			}
		}

		/// <summary>
		/// Builds text for every row: each of the five columns followed by " \t ", then "\r\n". A
		/// row with texts A to E yields "A \t B \t C \t D \t E \t " plus a line break. Returns
		/// false with an empty string when the list has no rows, so nothing reaches the clipboard.
		/// </summary>
		internal bool CopyAll(out string strCallMonitorData)
		{
			strCallMonitorData = "";

			int iSize = Items.Count;

			if(iSize == 0)
				return false;
	
			for(int i = 0; i < iSize; i++)
			{
				for(int j = 0; j < 5; j++)
				{
					strCallMonitorData += Items[i].SubItems[j].Text + " \t ";
				}
				strCallMonitorData += "\r\n";
			}

			return true;
		}

		/// <summary>
		/// Collects the Command / Data text of rows whose Command Type is exactly "Write" (a
		/// case-sensitive match), one per line. If no row matches, the clipboard is left untouched
		/// and false is returned.
		/// </summary>
		private bool CopyCommands2Clipboard()
		{
			string strCommands = "";
			int iSize = Items.Count;
			string strCommandType;

			
			for(int i = 0; i < iSize; i++)
			{
				strCommandType = Items[i].SubItems[COMMAND_TYPE_COLUMN].Text;
				if(strCommandType.Equals("Write"))
				{
					strCommands += Items[i].SubItems[COMMAND_DATA_COLUMN].Text;
					strCommands += "\r\n";
				}
			}
			if(strCommands.Equals(""))
				return false;

			CUtility.CopyToClipboard(strCommands);
			return true;
		}

		/// <summary>
		/// Copies the Command / Data text of every row, one per line. The result is empty only when
		/// there are no rows, because each row adds "\r\n" even when its text is empty.
		/// </summary>
		private bool CopyCommandData2Clipboard()
		{
			string strCommandData = "";
			int iSize = Items.Count;

			
			for(int i = 0; i < iSize; i++)
			{
				strCommandData += Items[i].SubItems[COMMAND_DATA_COLUMN].Text;
				strCommandData += "\r\n";
			}
			if(strCommandData.Equals(""))
				return false;

			CUtility.CopyToClipboard(strCommandData);
			return true;
		}
		private void CopySelected2Clipboard()
		{
			string strCallMonitorData="";
			if(CopySelected(out strCallMonitorData))
			{
				CUtility.CopyToClipboard(strCallMonitorData);
			}
		}

		/// <summary>
		/// Uses the same line format as CopyAll, but only for rows listed in SelectedIndices,
		/// visited in the order that collection returns them. Returns false with nothing built when
		/// no row is selected.
		/// </summary>
		internal bool CopySelected(out string strCallMonitorData)
		{
			strCallMonitorData = "";

			int iSize = SelectedIndices.Count;

			if(iSize == 0)
				return false;
	
			for(int i = 0; i < iSize; i++)
			{
				int iSelectedIndex = SelectedIndices[i];
				for(int j = 0; j < 5; j++)
				{
					strCallMonitorData += Items[iSelectedIndex].SubItems[j].Text + " \t ";
				}
				strCallMonitorData += "\r\n";
			}
			return true;
		}


		/// <summary>
		/// Has no access modifier, so it is private. Removes every row, disables the copy and clear
		/// items through SetMenuItemCallMonitorCopyClear, and always returns true.
		/// </summary>
		bool ClearData()
		{	
			Items.Clear();
			SetMenuItemCallMonitorCopyClear(false);

			return true;
		}

		#region Events
		internal void menuItemCallMonitorClear_Click(object sender, System.EventArgs e)
		{
			// Clearing is skipped while the parent's treeViewCommandHistory has m_bLooping set.
			if(!(m_parentForm.treeViewCommandHistory.m_bLooping))
			{
				ClearData();
			}
		}
		internal void menuItemCallMonitorCopy_Click(object sender, System.EventArgs e)
		{
			CopyAll2Clipboard();
		}
		internal void menuItemCallMonitorCopyCommandData_Click(object sender, System.EventArgs e)
		{
			CopyCommandData2Clipboard();
		}
		internal void menuItemCallMonitorCopyCommands_Click(object sender, System.EventArgs e)
		{
			CopyCommands2Clipboard();
		}
		internal void menuItemCallMonitorCopySelected_Click(object sender, System.EventArgs e)
		{
			CopySelected2Clipboard();
		} 


		/// <summary>
		/// Does nothing when the Clear item is already in the requested state, so the parent is
		/// notified only on a change. Copy Selected follows the current selection rather than
		/// bState.
		/// </summary>
		private void SetMenuItemCallMonitorCopyClear(bool bState)
		{
			if(!(menuItemCallMonitorClear.Enabled == bState))
			{
				menuItemCallMonitorCopyAll.Enabled = bState;
				menuItemCallMonitorCopyCommandData.Enabled = bState;
				menuItemCallMonitorCopyCommands.Enabled = bState;
				
				if(0 < SelectedItems.Count)
				{
					menuItemCallMonitorCopySelected.Enabled = true;
				} 
				else 
				{
					menuItemCallMonitorCopySelected.Enabled = false;
				} 
				menuItemCallMonitorClear.Enabled = bState;
				m_parentForm.SetMenuItemCallMonitorCopyClearPrint(bState);
			}
		}
		/// <summary>
		/// Sets only the Copy Selected item, regardless of how many rows the list holds.
		/// </summary>
		public void SetMenuItemCallMonitorCopySelected(bool bState)
		{
			menuItemCallMonitorCopySelected.Enabled = bState;
		}

		/// <summary>
		/// Each click assigns a new comparer for the clicked column and sorts ascending by its
		/// text; the sorter stays assigned afterwards.
		/// </summary>
		private void listViewCallMonitor_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
		// Sorting...
			ListViewItemSorter = new ListViewItemComparer(e.Column);
			Sort();
		}
		
		/// <summary>
		/// Matches the shortcuts by exact key value, so combinations such as Ctrl+Shift+A fall
		/// through to base processing. A matched key returns true even when nothing was copied, and
		/// it acts whether or not the menu items are enabled; the copy methods copy nothing when
		/// there is no data.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(((Keys.Control | Keys.A) == keyData))
			{
				CopyAll2Clipboard();
			}
			else if(((Keys.Control | Keys.D) == keyData))
			{
				CopyCommandData2Clipboard();
			}
			else if(((Keys.Control | Keys.C) == keyData))
			{
				CopyCommands2Clipboard();
			}
			else if(((Keys.Control | Keys.S) == keyData))
			{
				CopySelected2Clipboard();
			}
			else if((Keys.Delete == keyData))
			{
				// Delete uses the same m_bLooping check as the Clear menu item, and the key is
				// consumed even when clearing is skipped.
				if(!(m_parentForm.treeViewCommandHistory.m_bLooping))
				{
					ClearData();
				}
			}
			else
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}
			return true;
		}
		#endregion
	}
}
