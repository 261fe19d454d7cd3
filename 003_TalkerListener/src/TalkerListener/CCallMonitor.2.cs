/*
 * A ListView that logs calls as rows of five columns (date/time, duration, source, command/data,
 * command type) and offers copy and clear through a context menu and keyboard shortcuts. Callers
 * set the pending values with the Set* methods and then call UpdateData, which builds one row from
 * them; the values are not cleared, so any not set again repeat in the next row. Each row is
 * tagged with a rising number so that, at the parent form's MAX_ITEM_COUNT, the oldest row is
 * dropped even after a column sort has reordered rows. The copy routines walk Items to build tab-
 * and line-separated text for CUtility.CopyToClipboard, and clearing is refused while the parent's
 * command-history tree is looping. Init must run, through the parent-form constructor or
 * SetParent, before use: the parameterless constructor leaves m_parentForm null and the columns
 * and menu uncreated.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using LanteNor;

namespace TalkerListener
{
	/// <summary>
	/// Summary description for CCallMonitor.
	/// </summary>
	internal class CCallMonitor : ListView
	{
		/// <summary>
		/// class variables
		/// </summary>
		#region

		//Columns of the ListView
		private const int DATE_TIME_COLUMN		= 0;
		/// <summary>
		/// These constants are column indexes into each item's SubItems, despite the ROW names.
		/// Index 0 is the item's own text, so COMMAND_TYPE_COLUMN + 1 gives the 5 fields per row.
		/// </summary>
		private const int DURATION_COLUMN		= 1;
		/// <summary>
		/// These indexes must match the order columns are added in InitialiseUI and SubItems are
		/// added in UpdateData; the copy routines read row fields by them.
		/// </summary>
		private const int SOURCE_COLUMN		= 2;
		private const int COMMAND_DATA_COLUMN	= 3;
		/// <summary>
		/// The copy routines take this as the last field of a row, so a column added after it would
		/// need this constant moved too or copies would leave it out.
		/// </summary>
		private const int COMMAND_TYPE_COLUMN	= 4;

		/// <summary>
		/// Null until Init runs; UpdateData, both clear paths and SetMenuItemCallMonitorCopyClear
		/// dereference it.
		/// </summary>
		private TalkerListenerForm m_parentForm			= null;

		/// <summary>
		/// Pending values for the next row: the Set* methods fill them and UpdateData reads them
		/// without clearing, so each stays in effect for later rows until set again.
		/// </summary>
		private string				m_strDateTime;
		private string				m_strDuration;
		private string				m_strSource;
		private string				m_strCommandData;
		private string				m_strCommandType;
		/// <summary>
		/// Color.Empty until SetColor is called; UpdateData applies it to the whole row.
		/// </summary>
		private Color				m_objColor;
		// Numbers the rows in the order UpdateData adds them, so the oldest is known after a sort.
		private long				m_nRowNumber;

		private System.Windows.Forms.ColumnHeader DateTime;
		private System.Windows.Forms.ColumnHeader Duration;
		private System.Windows.Forms.ColumnHeader Source;
		/// <summary>
		/// Internal, unlike the other headers, so code elsewhere in the assembly can reach this
		/// column header.
		/// </summary>
		internal System.Windows.Forms.ColumnHeader CommandData;
		private System.Windows.Forms.ColumnHeader CommandType;
		private System.Windows.Forms.ContextMenu contextMenuCallMonitor;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopyAll;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopyCommandData;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopyCommands;
		private System.Windows.Forms.MenuItem menuItemCallMonitorCopySelected;
		private System.Windows.Forms.MenuItem menuItemCallMonitorClear;

		#endregion

		/// <summary>
		/// constructors
		/// </summary>
		#region

		/// <summary>
		/// constructor with no arguments, called from windows designer
		/// </summary>
		internal CCallMonitor()
		{
		}

		/// <summary>
		/// constructor called from the parent form
		/// contains initialization code
		/// </summary>
		internal CCallMonitor(TalkerListenerForm parentForm)
		{
			Init(parentForm);
		}

		/// <summary>
		/// Init must run once per instance: each call builds fresh headers and menu items and adds
		/// five more columns, so calling this after the parent-form constructor would double them.
		/// </summary>
		internal void SetParent(TalkerListenerForm parentForm)
		{
			Init(parentForm);
		}

		private void Init(TalkerListenerForm parentForm)
		{	
			m_parentForm = parentForm;
			// m_parentForm has to be set first, because InitialiseUI ends by calling
			// SetMenuItemCallMonitorCopyClear, which calls back into the parent.
			InitialiseUI();
		}
	
		#endregion

		/// <summary>
		/// Initialises the user interface 
		/// </summary>
		#region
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
			// DateTime
			// 
			this.DateTime.Text = "Date / Time";
			this.DateTime.Width = 109;
			// 
			// Duration
			// 
			this.Duration.Text = "Duration";
			this.Duration.Width = 78;
			// 
			// Source
			// 
			this.Source.Text = "Source";
			this.Source.Width = 68;
			// 
			// CommandData
			// 
			this.CommandData.Text = "Command / Data";
			this.CommandData.Width = 250;
			// 
			// CommandType
			// 
			this.CommandType.Text = "Command Type";
			this.CommandType.Width = 107;
			// 
			// menuItemCallMonitorCopyAll
			// 
			this.menuItemCallMonitorCopyAll.Index = 0;
			// The text after the tab only displays the shortcut; the keys themselves are handled
			// in ProcessCmdKey.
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
			// contextMenuCallMonitor
			// 
			this.contextMenuCallMonitor.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this.menuItemCallMonitorCopyAll,
																									this.menuItemCallMonitorCopyCommandData,
																									this.menuItemCallMonitorCopyCommands,
																									this.menuItemCallMonitorCopySelected,
																									this.menuItemCallMonitorClear});
			// 
			// CCallMonitor
			// 
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																			  this.DateTime,
																			  this.Duration,
																			  this.Source,
																			  this.CommandData,
																			  this.CommandType});
			this.ContextMenu = contextMenuCallMonitor;
			this.Font = new System.Drawing.Font("Arial", 10);
			this.ForeColor = Color.FromArgb(39, 78, 117);
			this.FullRowSelect = true;
			this.Name = "listViewCallMonitor";
			this.TabIndex = 0;
			this.View = System.Windows.Forms.View.Details;
			// Each header click installs a comparer on that column and sorts, after which rows no
			// longer run oldest-first; that is why UpdateData finds the oldest row by Tag and not
			// by position.
			this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewCallMonitor_ColumnClick);

			// Starts with copy and clear disabled for the empty list; new menu items start
			// enabled, so this call passes the state check and also informs the parent.
			SetMenuItemCallMonitorCopyClear(false);
		}//end InitialiseUI
		#endregion

		/// <summary>
		/// assignment operator to set the values of the query tags
		/// </summary>
		#region
		internal void SetDateTime(string strDateTime)
		{
			m_strDateTime		= strDateTime;
		}//end SetDateTime

		internal void SetDuration(string strDuration)
		{
			m_strDuration		= strDuration;
		}//end SetDuration

		internal void SetSource(string strSource)
		{
			m_strSource		= strSource;
		}//end SetSource

		internal void SetCommandData(string strCommandData)
		{
			m_strCommandData	= strCommandData;
		}//end SetCommandData

		internal void SetCommandType(string strCommandType)
		{
			m_strCommandType	= strCommandType;
		}//end SetCommandType

		internal void SetColor(Color color)
		{
			m_objColor			= color;
		}//end SetColor
		#endregion

		/// <summary>
		/// class functions
		/// </summary>
		/// 
		#region
		internal bool UpdateData()
		{
		
			// At the limit, the oldest row, wherever a sort put it, is dropped before the new one
			// goes in. For example, with a limit of 500 and 500 rows, the count is back to 500
			// after the add.
			if (Items.Count >= m_parentForm.MAX_ITEM_COUNT)
			{
				// Linear scan for the smallest Tag; Tags are longs boxed from m_nRowNumber, so the
				// casts unbox them, and Items[0] is only the starting guess.
				ListViewItem objOldestItem = Items[0];
				foreach (ListViewItem objItem in Items)
				{
					if ((long)objItem.Tag < (long)objOldestItem.Tag)
					{
						objOldestItem = objItem;
					}
				}
				// Only one row is dropped per call, so if the limit is lowered below the current
				// count the list keeps its size and does not shrink back to the limit.
				objOldestItem.Remove();
			}

			// The item's own text is the date/time column; the other four fields follow as
			// SubItems in column order.
			ListViewItem objListViewItem = new ListViewItem(m_strDateTime);

			// With this true, the ForeColor set below colours every column of the row, not only
			// the first.
			objListViewItem.UseItemStyleForSubItems 	= true;
			// Post-increment: the first row gets Tag 0, the next 1, and so on; ClearData does not
			// reset the counter, so Tags stay unique and rising for the life of the control.
			objListViewItem.Tag							= m_nRowNumber++;

			//Add the entries for the DURATION, SOURCE, COMMAND_DATA & COMMAND_TYPE
			objListViewItem.SubItems.Add(m_strDuration);
			objListViewItem.SubItems.Add(m_strSource);
			objListViewItem.SubItems.Add(m_strCommandData);
			objListViewItem.SubItems.Add(m_strCommandType);

			objListViewItem.ForeColor						= m_objColor;

			//Add listviewItem to the Items collection of listview control
			Items.Add(objListViewItem);
			// Scrolls the list so the new row is visible wherever it landed.
			objListViewItem.EnsureVisible();

			// Repaints at once instead of waiting for the next paint message.
			this.Refresh();

			// Enables copy and clear once there is a row; the state check inside makes later calls
			// do nothing.
			SetMenuItemCallMonitorCopyClear(true);

			return true;
		}//end UpdateData

		/// <summary>
		/// Orders rows by the text of one column with String.Compare, ascending only, so numbers
		/// sort as text, e.g. "10" before "9".
		/// </summary>
		private class ListViewItemComparer : IComparer
		{
			private int m_nColumn = 0; 
 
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
				// Every row built by UpdateData has all five fields, so any column index the
				// header click passes is present.
				string strListViewItemX = ((ListViewItem) x).SubItems[m_nColumn].Text; 
				string strListViewItemY = ((ListViewItem) y).SubItems[m_nColumn].Text; 

				return String.Compare(strListViewItemX, strListViewItemY);
			} 
		} 
		/// <summary>
		/// With no rows CopyAll returns false and the clipboard keeps its previous content.
		/// </summary>
		private void CopyAll2Clipboard()
		{
			string strCallMonitorData = "";
			if(CopyAll(out strCallMonitorData))
			{
				CUtility.CopyToClipboard(strCallMonitorData);
			}
		}
		/// <summary>
		/// Builds one line per row in current display order, each field followed by space-tab-space
		/// and each line ended with CRLF, e.g. "t \t d \t s \t c \t w \t \r\n"; returns false with
		/// an empty string when there are no rows.
		/// </summary>
		internal bool CopyAll(out string strCallMonitorData)
		{

			strCallMonitorData = "";

			int nListCount = Items.Count;
			if (nListCount == 0)
			{
				return false;
			}

			const int nSubItems = COMMAND_TYPE_COLUMN + 1;

			for (int nListIndex = 0; nListIndex < nListCount; nListIndex++)
			{
				for (int nItemsIndex = 0; nItemsIndex < nSubItems; nItemsIndex++)
				{
					strCallMonitorData += Items[nListIndex].SubItems[nItemsIndex].Text;
					strCallMonitorData += " \t ";
				}
				strCallMonitorData += "\r\n";
			}
			return true;
		}

		/// <summary>
		/// Collects only rows whose type column is exactly "Write", compared case-sensitively, one
		/// command per line; returns false without touching the clipboard if none match.
		/// </summary>
		private bool CopyCommands2Clipboard()
		{
			string strCallMonitorData = "";

			int nListCount = Items.Count;
			for (int nListIndex = 0; nListIndex < nListCount; nListIndex++)
			{
				string strOperation = Items[nListIndex].SubItems[COMMAND_TYPE_COLUMN].Text;
				if (strOperation.Equals("Write"))
				{
					strCallMonitorData += Items[nListIndex].SubItems[COMMAND_DATA_COLUMN].Text;
					strCallMonitorData += "\r\n";
				}
			}
			if (strCallMonitorData.Equals(""))
			{
				return false;
			}

			CUtility.CopyToClipboard(strCallMonitorData);

			return true;
		}

		/// <summary>
		/// Copies the command/data field of every row, one per line; each row adds at least a CRLF,
		/// so this returns false only when there are no rows.
		/// </summary>
		private bool CopyCommandData2Clipboard()
		{
			string strCallMonitorData = "";

			int nListCount = Items.Count;
			for (int nListIndex = 0; nListIndex < nListCount; nListIndex++)
			{
				strCallMonitorData += Items[nListIndex].SubItems[COMMAND_DATA_COLUMN].Text;
				strCallMonitorData += "\r\n";
			}
			if (strCallMonitorData.Equals(""))
			{
				return false;
			}

			CUtility.CopyToClipboard(strCallMonitorData);

			return true;
		}

		/// <summary>
		/// Like CopyAll2Clipboard, leaves the clipboard unchanged when nothing is selected.
		/// </summary>
		private void CopySelected2Clipboard()
		{
			string strCallMonitorData = "";
			if(CopySelected(out strCallMonitorData))
			{
				CUtility.CopyToClipboard(strCallMonitorData);
			}
		}

		/// <summary>
		/// Same line format as CopyAll, but only for selected rows, taken through SelectedIndices
		/// in its order and mapped back to their rows in Items.
		/// </summary>
		internal bool CopySelected(out string strCallMonitorData)
		{
			strCallMonitorData = "";

			int nSelectedCount = SelectedIndices.Count;
			if (nSelectedCount == 0)
			{
				return false;
			}

			const int nSubItems = COMMAND_TYPE_COLUMN + 1;

			for (int nSelectedListIndex = 0; nSelectedListIndex < nSelectedCount; nSelectedListIndex++)
			{
				int nListIndex = SelectedIndices[nSelectedListIndex];
				for (int nItemsIndex = 0; nItemsIndex < nSubItems; nItemsIndex++)
				{
					strCallMonitorData += Items[nListIndex].SubItems[nItemsIndex].Text;
					strCallMonitorData += " \t ";
				}
				strCallMonitorData += "\r\n";
			}
			return true;
		}

		/// <summary>
		/// Empties the list and disables copy and clear; m_nRowNumber keeps counting from where it
		/// was.
		/// </summary>
		private bool ClearData()
		{
			Items.Clear();

			SetMenuItemCallMonitorCopyClear(false);

			return true;
		}//end ClearData

		#endregion
		internal void menuItemCallMonitorClear_Click(object sender, System.EventArgs e)
		{
			// Clearing is refused while the parent's command-history tree has m_bLooping set; the
			// menu item stays enabled, so the click then does nothing.
			if(!m_parentForm.treeViewCommandHistory.m_bLooping)
			{
				ClearData();
			}
		}

		internal void menuItemCallMonitorCopy_Click(object sender, System.EventArgs e)
		{
			CopyAll2Clipboard();
		}//end menuItemCallMonitorCopy_Click

		internal void menuItemCallMonitorCopyCommandData_Click(object sender, System.EventArgs e)
		{
			CopyCommandData2Clipboard();
		}//end menuItemCallMonitorCopyCommandData_Click

		internal void menuItemCallMonitorCopyCommands_Click(object sender, System.EventArgs e)
		{
			CopyCommands2Clipboard();
		}//end menuItemCallMonitorCopyCommands_Click

		internal void menuItemCallMonitorCopySelected_Click(object sender, System.EventArgs e)
		{
			CopySelected2Clipboard();
		}//end menuItemCallMonitorCopySelected_Click

		private void SetMenuItemCallMonitorCopyClear(bool bState)
		{
			// Acts only when the Clear item's state differs from bState, so that item records the
			// current state and the parent is told only on a change.
			if (menuItemCallMonitorClear.Enabled != bState)
			{
				menuItemCallMonitorCopyAll.Enabled = bState;
				menuItemCallMonitorCopyCommandData.Enabled = bState;
				menuItemCallMonitorCopyCommands.Enabled = bState;
				// Copy Selected follows the selection instead of bState, but is only updated here
				// when the state flips; otherwise SetMenuItemCallMonitorCopySelected sets it.
				if (0 < SelectedItems.Count)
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
		}//end SetMenuItemCallMonitorCopyClear

		/// <summary>
		/// Sets the Copy Selected item alone, without touching the other items or informing the
		/// parent.
		/// </summary>
		public void SetMenuItemCallMonitorCopySelected(bool bState)
		{
			menuItemCallMonitorCopySelected.Enabled = bState;
		}//end SetMenuItemCallMonitorCopySelected

		/// <summary>
		/// A new comparer is made on every click, so clicking the same column again gives the same
		/// ascending order and never reverses it.
		/// </summary>
		private void listViewCallMonitor_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{  
			//Set the ListViewItemSorter property to a new ListViewItemComparer
			//object.
			ListViewItemSorter = new ListViewItemComparer(e.Column); 

			//Call the sort method to manually sort.
			Sort();  
		}

		/// <summary>
		/// Handles the shortcuts before the ListView does; returning true marks a key as used, so
		/// these keys skip default ListView handling. Keys are matched exactly, so Ctrl+Shift+C,
		/// for example, falls through to the base.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(keyData == (Keys.Control|Keys.A))
			{
				CopyAll2Clipboard();
			}
			else if(keyData == (Keys.Control|Keys.D))
			{
				CopyCommandData2Clipboard();
			}
			else if(keyData == (Keys.Control|Keys.C))
			{
				// Ctrl+C copies only the Write commands, not the selected rows.
				CopyCommands2Clipboard();
			}
			else if(keyData == (Keys.Control|Keys.S))
			{
				CopySelected2Clipboard();
			}
			else if(keyData == (Keys.Delete))
			{
				// The Delete key is still reported as handled when clearing is refused because of
				// looping.
				if(!m_parentForm.treeViewCommandHistory.m_bLooping)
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
	
	}//end class
}//end namespace
