using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
/// <summary>
/// This module contains the code for the Command History class.
/// </summary>

namespace TalkerListener
{
	/// <summary>
	/// Inherits the TreeView class (System.Windows.Forms.TreeView) to provide additional
	/// functionality in support of the Talker Listener.
	/// </summary>
	internal class CCommandHistory : TreeView
	{
		#region Command History class variable declarations
		private const bool HEX_AND_ASCII = false;
		private enum NodeType
		{
			SingleCommand,		// Single Command node
			CommandInScript,		// Command node in a script
			ScriptHeader,		// Script node
		};
		private enum CommandType
		{
			WriteCommand,		// Write command - Instrument control command.
			QueryCommand,		// Query command - command ending with '?'
		}
		private TalkerListenerForm m_parentForm;

		private CInstrument m_objInstrument;
		private Color m_objNodeColor;
		public Thread m_pollerThread = null;
		private bool m_bStopLoop = false;
		/// <summary>
		/// Static, so a pending query reply is shared by every command history instance, not
		/// tracked per tree.
		/// </summary>
		private static bool m_bPendingRead = false;
		private MenuItem menuItemCommandHistoryCut;
		private MenuItem menuItemCommandHistoryCopy;
		private MenuItem menuItemCommandHistoryPaste;
		private MenuItem menuItemCommandHistoryClear;
		private System.Windows.Forms.ContextMenu contextMenuCommandHistory;
		internal bool m_bExecuteScript = true;
		public bool m_bLooping = false;
		internal bool m_bWriteorQuery = false;
		#endregion Command History class variable declarations
		#region Constructor
		/// <summary>
		/// Constructor for CCommandHistory class.
		/// </summary>
		internal CCommandHistory()
		{
		}

		/// <summary>
		/// Constructor for CCommandHistory class by passing parent form in the parameter.
		/// </summary>
		/// <param name="parentForm"></param>
		internal CCommandHistory(TalkerListenerForm parentForm)
		{
			this.Init(parentForm);
		}

		/// <summary>
		/// Function to associate the Command History object with the parent form.
		/// </summary>
		/// <param name="parentForm">Pointer to parent form.</param>
		internal void SetParent(TalkerListenerForm parentForm)
		{
			this.Init(parentForm);
		}

		private void Init(TalkerListenerForm parentForm)
		{
			m_parentForm = parentForm;
			InitialiseUI();

			// For convenience, cache the objects.
  			m_objInstrument = m_parentForm.GetInstrument();
		}
#endregion

#region UI related functions
		/// <summary>
		/// This function performs initialisation of all the related user interface elements.
		/// </summary>
		private void InitialiseUI()
		{
			menuItemCommandHistoryCut = new MenuItem();
			menuItemCommandHistoryCopy = new MenuItem();
			menuItemCommandHistoryPaste = new MenuItem();
			menuItemCommandHistoryClear = new MenuItem();
			contextMenuCommandHistory = new System.Windows.Forms.ContextMenu();
			// 
			// menuCommandContextMenu
			// 
			this.contextMenuCommandHistory.MenuItems.AddRange(new MenuItem[] {
																				 this.menuItemCommandHistoryCut,
																				 this.menuItemCommandHistoryCopy,
																				 this.menuItemCommandHistoryPaste,
																				 this.menuItemCommandHistoryClear});
			// 
			// menuItemCommandHistoryCut
			// 
			this.menuItemCommandHistoryCut.Index = 0;
			this.menuItemCommandHistoryCut.Text = "Cut\tCtrl+X";
			this.menuItemCommandHistoryCut.Click += new System.EventHandler(this.menuItemCommandHistoryCut_Click);
			// 
			// menuItemCommandHistoryCopy
			// 
			this.menuItemCommandHistoryCopy.Index = 1;
			this.menuItemCommandHistoryCopy.Text = "Copy\tCtrl+C";
			this.menuItemCommandHistoryCopy.Click += new System.EventHandler(this.menuItemCommandHistoryCopy_Click);
			// 
			// menuItemCommandHistoryPaste
			// 
			this.menuItemCommandHistoryPaste.Index = 2;
			this.menuItemCommandHistoryPaste.Text = "Paste\tCtrl+V";
			this.menuItemCommandHistoryPaste.Click += new System.EventHandler(this.menuItemCommandHistoryPaste_Click);
			// 
			// menuItemCommandHistoryClear
			// 
			this.menuItemCommandHistoryClear.Index = 3;
			this.menuItemCommandHistoryClear.Text = "Clear\tDel";
			this.menuItemCommandHistoryClear.Click += new System.EventHandler(this.menuItemCommandHistoryClear_Click);
			this.ContextMenu = this.contextMenuCommandHistory;
			
			this.SetMenuItemCommandHistoryCutCopyClearSaveScript(false);
			this.SetMenuItemCommandHistoryPaste(false);
		}

		
		/// <summary>
		/// Function to set the Command History node color.
		/// </summary>
		/// <param name="nodeColor">Node color</param>
		internal void SetNodeColor(Color nodeColor)
		{
			m_objNodeColor = nodeColor;
		}


		/// <summary>
		/// This function add the command to the Command History list as TreeNode.
		/// </summary>
		/// <param name="newNode">TreeNode to be added to the command history.</param>
		/// <returns>TRUE on success. FALSE on failure.</returns>
		internal bool AddCommandToCommandHistory(TreeNode newNode)
		{
			bool bResult = false;
			newNode.ForeColor = m_parentForm.m_objASCIIColorOption;
			this.Nodes.Add(newNode);
			this.SetSelectedNode(newNode);
			newNode.Expand();
			this.UpdateUIAfterCommandHistoryAddition();
			bResult = true;
			return (bResult);
		}

		/// <summary>
		/// This funciton adds the command to the Command History list.
		/// </summary>
		/// <param name="strCommand">Commmand to be added.</param>
		/// <returns>TRUE on success. FALSE on failure.</returns>
		internal bool AddCommandToCommandHistory(string strCommand)
		{
			bool bResult = false;
			// Check if the Command is already present in the command history.
			int nAlreadyPresent = this.IsCommandInCommandHistory(strCommand);
			// Duplicates are never added. An existing match is selected instead and still reported
			// as success.
			if (nAlreadyPresent != -1) 
				return (true);
			this.Nodes.Add(strCommand);
			this.SetSelectedNode(this.Nodes.Count - 1);
			this.UpdateUIAfterCommandHistoryAddition();
			bResult = true;
			return (bResult);
		}

		/// <summary>
		/// This function add the command at the specified node in the Command History list.
		/// </summary>
		/// <param name="strCommand">Commmand to be added.</param>
		/// <param name="nIndex">The command should be added at.</param>
		/// <returns>TRUE on success. FALSE on failure.</returns>
		internal bool AddCommandToCommandHistory(int nIndex, string strCommand)
		{
			bool bResult = false;

			// Check if the Command is already present in the command history.
			int nAlreadyPresent = this.IsCommandInCommandHistory(strCommand);
			if (nAlreadyPresent != -1)
				return (true);
			TreeNode newNode = new TreeNode(strCommand);
			this.Nodes.Insert(nIndex, newNode);
			this.SetSelectedNode(nIndex);
			this.UpdateUIAfterCommandHistoryAddition();
			bResult = true;
			return (bResult);
		}
		
		private void UpdateUIAfterCommandHistoryAddition()
		{
			this.SetMenuItemCommandHistoryCutCopyClearSaveScript(true);
			m_parentForm.SetCommandHistoryButtons(true);
			m_parentForm.SetLoopCountText();
		}

		/// <summary>
		/// This function searches the command history for the given command and selects it.
		/// </summary>
		/// <returns>Index of the command if found. -1 otherwise.</returns>
		internal int IsCommandInCommandHistory(string strCommand)
		{
			int nNodeCount = this.Nodes.Count;
			int nIndex = -1;
			for (int i = 0; i < nNodeCount; i++)
			{
				string strNode = (this.Nodes[i]).Text;
				if (strCommand.Equals(strNode))
				{
					// Besides searching, this changes the selection and recolours the match as a
					// side effect.
					this.SetSelectedNode(i);
					nIndex = i;
					break;
				}
			}
			return (nIndex);
		}		
		
		internal bool IsCommandInCommandHistory(string strCommand, out int nParentIndex, out int nDestIndex)
		{
			bool bFound = false;
			nParentIndex = -1;
			nDestIndex = -1;

			// Top-level commands are checked first; children are searched only when no top-level
			// match exists. On several child matches the last script's match is kept, because only
			// the inner loop breaks.
			nDestIndex = this.IsCommandInCommandHistory(strCommand);
			if (nDestIndex != -1) 
			{
				bFound = true;
				return (bFound);
			}
			int nNodeCount = this.Nodes.Count;
			for (int i = 0; i < nNodeCount; i++)
			{
				int nTotalChildren = this.Nodes[i].GetNodeCount(false);
				if ( nTotalChildren != 0)
				{
					for (int j = 0; j < nTotalChildren; j++)
					{
						if (strCommand.Equals(this.Nodes[i].Nodes[j].Text))
						{
							nParentIndex = i;
							nDestIndex = j;
							bFound = true;
							break;
						}
					}
				}
			}
			return (bFound);
		}
		private void SetSelectedNode(int nIndex)
		{
			this.SetSelectedNode(this.Nodes[nIndex]);
			// In hex entry mode, text that validates as hex gets the hex colour; everything else
			// gets the ASCII colour.
			if (m_parentForm.m_bHexEntry)
			{
				if (CUtility.ValidateHexData(this.Nodes[nIndex].Text))
					m_objNodeColor = m_parentForm.m_objHexColorOption;
				else
					m_objNodeColor = m_parentForm.m_objASCIIColorOption;
			}
			else
				m_objNodeColor = m_parentForm.m_objASCIIColorOption;
			this.Nodes[nIndex].ForeColor = m_objNodeColor;
		}
		private void SetSelectedNode(TreeNode newNode)
		{
			this.SelectedNode = newNode;
		}


		/// <summary>
		/// This function validate if the command is selected, properly. 
		/// And also update the error code.
		/// </summary>
		/// <returns>TRUE if command selected. FALSE otherwise.</returns>
		private bool IsCommandSelected()
		{
			bool bResult = false;
			if (this.SelectedNode != null)
			{
				// Both outcomes set the shared error code and refresh the status, so a successful
				// selection clears any earlier error shown.
				CTalkerListenerDefines.s_nErrorCode = 0;
				bResult = true;
			}
			else
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E102;
			m_parentForm.DisplayStatus();
			return (bResult);
		}
#endregion

#region Command execution functions
		/// <summary>
		/// This function is called when Write operation is to be performed.
		/// </summary>
		/// <param name="strCommand">Command to be sent to the instrument.</param>
		internal bool Write(string strCommand)
		{
			bool bResult = false;

			// Open Communication Session
			bResult = this.OpenSession();
			if (bResult == false)
				return (bResult);

			CHighPerformanceTimer objTimer = new CHighPerformanceTimer();
			double nDuration = 0.0;

			objTimer.Start();
			bResult = m_objInstrument.Write(strCommand);
			objTimer.Stop();

			nDuration = objTimer.Duration;
			m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
			m_parentForm.listViewCallMonitor.SetDuration(nDuration.ToString("0.0000") + "s");

			string strData = "";
			// Fill in the source.
			m_parentForm.listViewCallMonitor.SetSource(SystemInformation.ComputerName);
			
			if (bResult == true)
			{
				m_parentForm.listViewCallMonitor.SetCommandType("Write");
				strData = strCommand;
				m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
			}
			else
			{
				m_parentForm.listViewCallMonitor.SetCommandType(CTalkerListenerDefines.GetErrorMessage((int)CTalkerListenerDefines.ErrorCodes.E110));
				m_objInstrument.GetVISAStatus(out strData);
				m_parentForm.listViewCallMonitor.SetColor(Color.Red);
			}

			m_parentForm.listViewCallMonitor.SetCommandData(strData);
			m_parentForm.listViewCallMonitor.UpdateData();

			// The row is logged once as text. When GetDisplayAs is false, it is logged a second
			// time converted to hex in the hex colour.
			bool bDisplayAs = m_parentForm.GetDisplayAs();
			if (bDisplayAs == false)
			{
				m_parentForm.listViewCallMonitor.SetCommandData(CUtility.ConvertASCIIToHEX(strData));
				m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objHexColorOption);
				m_parentForm.listViewCallMonitor.UpdateData();
			}

			return (bResult);
		}
	

		/// <summary>
		/// This function is called when Read operation is to be performed.
		/// </summary>
		internal bool Read()
		{
			bool bResult = false;

			// Open Communication Session
			bResult = this.OpenSession();
			if (bResult == false)
				return (bResult);

			CHighPerformanceTimer  objTimer= new CHighPerformanceTimer();
			double nDuration = 0.0;

			objTimer.Start();

			string strReply;
			bResult = m_objInstrument.Read(out strReply);

			objTimer.Stop();

			nDuration = objTimer.Duration;
			m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
			m_parentForm.listViewCallMonitor.SetDuration(nDuration.ToString("0.0000") + "s");

			// Fill in the source.
			// we already know that session has been opened
			// hence GetResourceName function shouldn't fail.
			string strSource = "";
			// The source is the open resource name for reads, while writes record the local
			// computer name.
			m_parentForm.listViewInstrumentList.GetResourceName(out strSource);
			m_parentForm.listViewCallMonitor.SetSource(strSource);
			
			string strData = "";
			if (bResult == true)
			{
				m_parentForm.listViewCallMonitor.SetCommandType("Read");
				strData = strReply;
				m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
			}
			else
			{
				m_parentForm.listViewCallMonitor.SetCommandType(CTalkerListenerDefines.GetErrorMessage((int)CTalkerListenerDefines.ErrorCodes.E111));
				m_objInstrument.GetVISAStatus(out strData);
				m_parentForm.listViewCallMonitor.SetColor(Color.Red);
			}

			m_parentForm.listViewCallMonitor.SetCommandData(strData);
			m_parentForm.listViewCallMonitor.UpdateData();

			bool bDisplayAs = m_parentForm.GetDisplayAs();
			if (bDisplayAs == false)
			{
				m_parentForm.listViewCallMonitor.SetCommandData(CUtility.ConvertASCIIToHEX(strData));
				m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objHexColorOption);
				m_parentForm.listViewCallMonitor.UpdateData();
			}

			return (bResult);
		}
#endregion

#region Script handling functions
		/// <summary>
		/// Moves from a script header onto its first command so that execution never sends the
		/// header text itself. Returns false only for an unknown node type.
		/// </summary>
		private bool TraverseToRightNode()
		{
			bool bResult = true;
			TreeNode curNode = this.GetSelectedNode();
			int nNodeType = CUtility.GetNodeType(curNode);
			switch (nNodeType)
			{
				case (int)NodeType.ScriptHeader:
				{
					// An empty script has nothing to execute, so the selection moves past it to
					// the next node.
					int nChildNodes = curNode.GetNodeCount(false);
					if (nChildNodes != 0)
						this.SetSelectedNode(curNode.Nodes[0]);
					else
						this.SelectNextNode();
				}
					break;
				case (int)NodeType.SingleCommand:
					break;
				case (int)NodeType.CommandInScript:
					break;
				default:
					bResult = false;
					break;
			}
			return (bResult);
		}

		/// <summary>
		/// This function runs the command in the Command History.
		/// </summary>
		internal void RunScript()
		{
			this.m_parentForm.SetLoopCountText();
			// Runs from the current selection until SelectNextNode reports the end. The first node
			// is executed before any advance, so an empty history would fail on the selected node
			// lookup.
			do
			{
				this.TraverseToRightNode();
				// Check if the command contains a delay.
				// If yes, delay execution for that many seconds; a delay line is not sent.
				if (this.CheckForDelay(this.GetSelectedNode().Text) == false)
					this.SendCommandWithCheckForAutoQuery(this.GetSelectedNode().Text);

			} while(this.SelectNextNode());
		}

		/// <summary>
		/// This function executes one step in the Command History.
		/// </summary>
		internal bool SingleStep()
		{
			this.m_parentForm.SetLoopCountText();
			bool bResult = false;

			// A query sent while auto-query is off leaves its reply unread; the next single step
			// performs that read instead of advancing, so each step is either one write or one
			// read.
			if (m_bPendingRead)
			{
				bResult = this.Read();
				m_bPendingRead = false;
				return (bResult);
			}

			// The selection is advanced before running, so a step executes the node after the
			// current one, not the selected one.
			this.SelectNextNode();
			this.TraverseToRightNode();
			string curCommand = this.GetSelectedNode().Text;

			// Check if the command contains a delay.
			// If yes, delay execution for that many seconds.
			bResult = this.CheckForDelay(curCommand);
			// A delay line counts as the whole step: it sleeps without writing anything to the
			// instrument, and the next step moves on from it.
			if (bResult == true)
			{
				return (bResult);
			}

			bResult = this.Write(curCommand);
			if (bResult == true)
			{
				int nCommandType = CUtility.GetCommandType(curCommand);
				if (nCommandType == (int)CommandType.QueryCommand)
				{
					if (m_parentForm.m_bAutoQueryOption)
						bResult = this.Read();
					else
					{
						m_bPendingRead = true;
						return (bResult);
					}
				}
			}

			return (bResult);
		}

		private void HandleLoopExecution()
		{
			// The tree, the instrument and the form belong to the form's thread, so this thread
			// only decides when to run: each part that touches them runs there through Invoke.
			int nNodeType = 0;
			this.m_parentForm.Invoke((MethodInvoker)delegate
			{
				this.m_parentForm.SetPictureBoxLoopToActive();
				this.m_bStopLoop = false;

				nNodeType = CUtility.GetNodeType(this.GetSelectedNode());
			});
			int nLoopCount = 0;
			this.m_bLooping = true;
			// The loop runs until m_bStopLoop is set from outside, through Loop or SetloopStatus;
			// the flag is only checked between passes, so a script pass always finishes first.
			while(true)
			{
				if (this.m_bStopLoop == true)
					break;

				this.m_parentForm.Invoke((MethodInvoker)delegate
				{
					if (nNodeType == (int)NodeType.ScriptHeader)
					{
						string strStartCommand = this.GetSelectedNode().Text;
						do
						{
							this.TraverseToRightNode();
							// Check if the command contains a delay.
							// If yes, delay execution for that many seconds; a delay line is not sent.
							if (this.CheckForDelay(this.GetSelectedNode().Text) == false)
								this.SendCommand(this.GetSelectedNode().Text);
							if (this.GetSelectedNode().NextNode != null)
								this.SetSelectedNode(this.GetSelectedNode().NextNode);
							else
							{
								if (this.GetSelectedNode().Parent != null)
								{
									this.SetSelectedNode(this.GetSelectedNode().Parent);
									// The loop count shown is incremented once per completed script
									// pass, when the selection climbs back to the header.
									this.m_parentForm.SetLoopCountText(nLoopCount + 1);
								}
							}

						} while(!(this.GetSelectedNode().Text.Equals(strStartCommand)));
					}
					else
					{
						// Check if the command contains a delay.
						// If yes, delay execution for that many seconds; a delay line is not sent.
						if (this.CheckForDelay(this.GetSelectedNode().Text) == false)
							this.SendCommand(this.GetSelectedNode().Text);
						this.m_parentForm.SetLoopCountText(nLoopCount + 1);
					}
				});
				nLoopCount += 1;
			}
			this.m_parentForm.Invoke((MethodInvoker)delegate
			{
				this.m_parentForm.SetPictureBoxLoopToIdle();
				this.m_bLooping = false;
			});
		}

		public bool GetLoopStatus()
		{
			return (this.m_bStopLoop);
		}

		

		/// <summary>
		/// This function executes the commands in the Command History repeatedly.
		/// </summary>
		internal bool Loop()
		{
			bool bResult = false;
			// A new worker is started when none is running; otherwise this call acts as the stop
			// toggle, and a second call before the pass ends lets the same worker go on. The
			// single-step and run buttons stay disabled while the worker loops.
			if (this.m_pollerThread == null || (this.m_pollerThread.IsAlive == false))
			{
				if (this.GetSelectedNode() == null)
					return (bResult);
				// The loop runs on a separate thread, which reaches the TreeView and the form
				// through the form's Invoke.
				m_pollerThread = new Thread(new ThreadStart(HandleLoopExecution));
				m_pollerThread.Start();
				m_parentForm.pictureBoxSingleStep.Enabled = false;
				m_parentForm.pictureBoxRun.Enabled = false;
				
			}
			else
			{
				m_bStopLoop = !m_bStopLoop;
				m_parentForm.pictureBoxSingleStep.Enabled = m_bStopLoop;
				m_parentForm.pictureBoxRun.Enabled = m_bStopLoop;
			}
			bResult = true;
			return (bResult);
		}
		
		/// <summary>
		/// Depth-first step: into the first child, else to the next sibling, else up to the
		/// parent's next sibling. It returns false at the end; a top-level last node wraps the
		/// selection back to the first node. Script nesting is assumed to be only one level deep.
		/// </summary>
		private bool SelectNextNode()
		{
			TreeNode curNode = this.GetSelectedNode();
			bool bResult = true;	
			if (curNode.GetNodeCount(false) != 0)
			{
				this.SetSelectedNode(curNode.Nodes[0]);
			}
			else if (curNode.NextNode != null)
			{
				this.SetSelectedNode(curNode.NextNode);
			}
			else if (curNode.Parent != null)
			{
				this.SetSelectedNode(curNode.Parent);
				curNode = this.GetSelectedNode();
				if (curNode.NextNode != null)
					this.SetSelectedNode(curNode.NextNode);
				else
					bResult = false;
			}
			else
			{
				bResult = false;
				// Wrapping to the first node lets a later Run or Step start again from the top.
				this.SetSelectedNode(this.Nodes[0]);
			}
			return (bResult);
		}
#endregion

#region Higher level Command History functions
		private void menuItemCommandHistoryClear_Click(object sender, System.EventArgs e)
		{
			this.Clear();
		}

		// Delete the selected command from the Command History.
		/// <summary>
		/// This function deletes the selected command.
		/// </summary>
		private void Clear()
		{
			// With nothing selected there is nothing to delete.
			if (this.SelectedNode == null)
				return;
			this.SelectedNode.Remove();
			if (this.GetNodeCount(false) == 0)
			{
				this.SetMenuItemCommandHistoryCutCopyClearSaveScript(false);
				m_parentForm.SetCommandHistoryButtons(false);
			}
		}
	
		private void menuItemCommandHistoryCut_Click(object sender, System.EventArgs e)
		{
			this.Cut();
		}
		
		/// <summary>
		/// This fucntion deletes the selected command, but keeps it in the Command History
		/// Clipboard so as to perform Paste functionality.
		/// </summary>
		private void Cut()
		{
			if (this.IsCommandSelected() == false)
				return;
			bool bItIsACommand = true;
			if (this.GetSelectedNode().GetNodeCount(false) != 0)
			{
				bItIsACommand = false;
			}

			CUtility.CopyToClipboard(this.GetNodeDataAsString(this.GetSelectedNode()));
			this.SelectedNode.Remove();
			// Paste is enabled only for a single command, so a cut script can't be pasted back as
			// a whole.
			SetMenuItemCommandHistoryPaste(bItIsACommand);
			if (this.GetNodeCount(false) == 0)
			{
				this.SetMenuItemCommandHistoryCutCopyClearSaveScript(false);
				m_parentForm.SetCommandHistoryButtons(false);
			}
		}

		private void menuItemCommandHistoryCopy_Click(object sender, System.EventArgs e)
		{
			this.Copy();
		}
		
		/// <summary>
		/// This function performs Copy functionality.
		/// i.e copies the selected commands in the Command History Clipboard
		/// so as to Paste at a different place.
		/// (This is basically a functionality of Copy & Paste type of operation)
		/// </summary>
		private void Copy()
		{
			if (this.IsCommandSelected() == false)
				return;

			CUtility.CopyToClipboard(this.GetNodeDataAsString(this.GetSelectedNode()));
			if (this.GetSelectedNode().GetNodeCount(false) == 0)
				SetMenuItemCommandHistoryPaste(true);
			else
				SetMenuItemCommandHistoryPaste(false);
		}
		internal TreeNode GetSelectedNode()
		{
			TreeNode objNode = null;
			if (this.SelectedNode != null)
			{
				CTalkerListenerDefines.s_nErrorCode = 0;
				objNode = this.SelectedNode;
			}
			else 
			{
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E102;
				objNode = null;
			}

			m_parentForm.DisplayStatus();
			return (objNode);
		}

		private void menuItemCommandHistoryPaste_Click(object sender, System.EventArgs e)
		{
			this.Paste();
		}

		/// <summary>
		/// This function checks if the command copied/cut into clipboard is 
		/// either a command or a script. It accordingly calls for AddOrInsert.
		/// </summary>
		private void Paste()
		{
			string strClipBoardData = "";
			strClipBoardData = CUtility.GetFromClipboard();
			if (strClipBoardData.Length == 0)
				return;
			this.AddOrInsertCommand(strClipBoardData);
		}

		/// <summary>
		/// This function Adds or Inserts the new command in the script.
		/// </summary>
		/// <param name="strNewCommand">Command to be added or inserted in the script.</param>
		internal bool AddOrInsertCommand(string strNewCommand)
		{
			TreeNode oldNode = this.SelectedNode;
			int nOldNodeType = CUtility.GetNodeType(oldNode);

			switch (nOldNodeType)
			{
				case -1:
					this.AddCommandToCommandHistory(strNewCommand);
					break;
				case (int)NodeType.SingleCommand:
				{
					int oldIndexNo = oldNode.Index;
					this.AddCommandToCommandHistory(oldIndexNo + 1, strNewCommand);
					break;
				}
				case (int)NodeType.CommandInScript:
				{
					if (this.IsCommandInScript(oldNode.Parent, strNewCommand) == false)
					{
						int oldIndexNo = oldNode.Index;
						TreeNode newNode = new TreeNode(strNewCommand);
						oldNode.Parent.Nodes.Insert(oldIndexNo + 1, newNode);
						this.SetSelectedNode(oldNode.Parent.Nodes[oldIndexNo + 1]);
					}
					break;
				}
				
				case (int)NodeType.ScriptHeader:
				{
					if (this.IsCommandInScript(oldNode, strNewCommand) == false)
					{
						TreeNode newNode = new TreeNode(strNewCommand);
						oldNode.Nodes.Add(newNode);
					}
					break;
				}
				default:
					break;
			}

			this.SetMenuItemCommandHistoryCutCopyClearSaveScript(true);
			m_parentForm.SetCommandHistoryButtons(true);
			return (true);
		}
		internal void SetMenuItemCommandHistoryCutCopyClearSaveScript(bool bState)
		{
			// All three items and the save-script menu change together, guarded by the Cut state
			// alone, so they must never be set separately.
			if (this.menuItemCommandHistoryCut.Enabled != bState)
			{
				this.menuItemCommandHistoryCut.Enabled = bState;
				this.menuItemCommandHistoryCopy.Enabled = bState;
				this.menuItemCommandHistoryClear.Enabled = bState;
				m_parentForm.SetMenuItemSaveScript(bState);
			}
		}

		private void SetMenuItemCommandHistoryPaste(bool state)
		{
			this.menuItemCommandHistoryPaste.Enabled = state;
		}

		/// <summary>
		/// This fucntion returns the data of the given node as an string.
		/// The text contained in command is returned as such.
		/// For script, the text along with all the underlying commands is
		/// returned as a string with Carriage Return and Line Feeds for each line.
		/// </summary>
		/// <param name="treeNode"></param>
		/// <returns></returns>
		internal string GetNodeDataAsString(TreeNode treeNode)
		{
			int nTreeNodeType = CUtility.GetNodeType(treeNode);
			string strNodeData = "";
			switch (nTreeNodeType)
			{
				case (int)NodeType.SingleCommand:
					strNodeData = treeNode.Text;
					break;
					
				case (int)NodeType.ScriptHeader:
				{
					int nTotalCommands = treeNode.GetNodeCount(false);
					if (nTotalCommands != 0)
					{
						// The header line is produced only when the script has commands, so an
						// empty script copies as an empty string, which Paste ignores.
						strNodeData = "Talker Listener Script:" + treeNode.Text + " \r\n";
						for(int i = 0; i < nTotalCommands; i++)
						{
							strNodeData += treeNode.Nodes[i].Text;
							strNodeData += "\r\n";
						}
					}
					break;
				}

				case (int)NodeType.CommandInScript:
					strNodeData = treeNode.Text;
					break;
				default:
					break;
			}
			return (strNodeData);
		}

		/// <summary>
		/// This function checks if the newly entered command already exists in the cuttent Script.
		/// It selects the command if it exists.
		/// This function is called before trying to add a command to be added to the particular script.
		/// </summary>
		/// <param name="parentNode">Pointer to the script where the command is to be checked.</param>
		/// <param name="strCommand">Command to be searched.</param>
		/// <returns>TRUE if command exists. FALSE otherwise.</returns>
		private bool IsCommandInScript(TreeNode parentNode, string strCommand)
		{
			int nTotalCommands = parentNode.GetNodeCount(false);
			bool bResult = false;
			for (int i = 0; i < nTotalCommands; i++)
			{
				if (strCommand.Equals(parentNode.Nodes[i].Text))
				{
					bResult = true;
					this.SetSelectedNode(parentNode.Nodes[i]);
					break;
				}
			}
			return (bResult);
		}
		
		internal string CopyCommandHistoryData()
		{
			string strCommandhistory = "";
			TreeNode curNode = this.GetSelectedNode();
			int nTotalCommands = curNode.GetNodeCount(false);
			if (nTotalCommands != 0)
			{
				strCommandhistory += this.GetNodeDataAsString(curNode);
			}
			else
			{
				// A selection without children is exported as a new auto-numbered script made of
				// it and the following top-level commands. The export stops at the next script
				// header or the end, and the shared counter is incremented on every such export.
				int nScriptCount = TalkerListenerForm.s_nScriptCount;
				strCommandhistory = "Talker Listener Script: <<Script" + nScriptCount.ToString() + ">> " + "\r\n";
				TalkerListenerForm.s_nScriptCount++;
				bool bShouldReturn = true;
				do
				{
					strCommandhistory += this.GetSelectedNode().Text;
					bShouldReturn = this.SelectNextNode();
					nTotalCommands = this.GetSelectedNode().GetNodeCount(false);
					strCommandhistory += "\r\n";
				} while((nTotalCommands == 0) && (bShouldReturn != false));
			}
			return (strCommandhistory);
		}
#endregion
		
#region Other functionality implementation functions
		/// <summary>
		/// This function executes a single commmand.
		/// </summary>
		/// <param name="strCommand">Command to be executed.</param>
		/// <returns>TRUE on success, FALSE otherwise.</returns>
		private bool SendCommand(string strCommand)
		{
			bool bResult = false;
			if ((bResult = this.Write(strCommand)) == true)
			{
				int nCommandType = CUtility.GetCommandType(strCommand);
				if (nCommandType == (int)CommandType.QueryCommand)
					bResult = this.Read();

				// Sending any command discards a read left pending by single stepping, because
				// that reply is no longer expected.
				if (m_bPendingRead)
					m_bPendingRead = false;
			}
			return (bResult);
		}

		/// <summary>
		/// This function executes a single commmand.
		/// </summary>
		/// <param name="strCommand">Command to be executed.</param>
		/// <returns>TRUE on success, FALSE otherwise.</returns>
		internal bool SendCommandWithCheckForAutoQuery(string strCommand)
		{
			bool bResult = false;
			// Add the Termination Character if necessary
			if (m_parentForm.m_bAppendTermCharOption == true)
				strCommand = strCommand + m_parentForm.m_strTermCharOption;

			if ((bResult = this.Write(strCommand)) == true)
			{
				if (m_parentForm.m_bAutoQueryOption == true)
				{
					int nCommandType = CUtility.GetCommandType(strCommand);
					if (nCommandType == (int)CommandType.QueryCommand)
						bResult = this.Read();
				}
			}
			return (bResult);
		}

		private bool OpenSession()
		{
			bool bResult = false;
			string strSelectedResourceName;
			bResult = m_parentForm.listViewInstrumentList.GetSelectedResource(out strSelectedResourceName);
			if (bResult == false)
				return (false);

			string strResourceName;
			bResult = m_parentForm.listViewInstrumentList.GetResourceName(out strResourceName);
			// No session open yet, so open one for the selected resource. If a different resource
			// is open, it is closed first, so only one session is kept at a time.
			if (bResult == false)
				bResult = m_parentForm.listViewInstrumentList.SessionOpen(strSelectedResourceName);
			else
			{
				// Check whether the resource opened is the same as the one selected.
				if (strResourceName.Equals(strSelectedResourceName) == false)
				{
					m_parentForm.listViewInstrumentList.SessionClose();
					bResult = m_parentForm.listViewInstrumentList.SessionOpen(strSelectedResourceName);
				}
			}
			return (bResult);
		}
#endregion

#region Event Handlers
		internal void HandleCommandHistoryKeyPress()
		{

			int nNodeType = CUtility.GetNodeType(this.GetSelectedNode());
			switch(nNodeType)
			{
				case (int)NodeType.ScriptHeader:
					this.RunScript();
					break;
				case (int)NodeType.SingleCommand:
				case (int)NodeType.CommandInScript:
					this.SendCommandWithCheckForAutoQuery(this.GetSelectedNode().Text);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// This function is triggered after the command in the Command History has been 
		/// completely selected.
		/// </summary>
		internal void HandleCommandHistoryAfterSelect()
		{
			if (this.m_bExecuteScript == false)
				return;
			TreeNode objCurNode = this.SelectedNode;
			// A leaf loads its text into the command box; a script clears the box and disables
			// Read, Write and Query, since a header cannot be sent as one command.
			if (objCurNode.GetNodeCount(false) == 0)
			{
				this.m_parentForm.SetTextBoxCommand(objCurNode.Text);
				this.m_parentForm.SetReadWriteQueryButtons(true);
			}
			else
			{
				this.m_parentForm.SetTextBoxCommand("");
				this.m_parentForm.SetReadWriteQueryButtons(false);
			}
		}
		
		/// <summary>
		/// This function overrides the base class ProcessCmdKey member function and 
		/// handles the shortcut keys for Command History functions.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Command - Cut - Ctrl + X
			if (keyData == (Keys.X | Keys.Control))			
				Cut();
			// Command History - Copy - Ctrl + C
			else if (keyData == (Keys.C | Keys.Control))		
				Copy();
			// Command History - Paste - Ctrl + V or Shift + Insert
			// only while the Paste item is enabled, that is after a single command was cut or copied.
			else if (keyData == (Keys.V | Keys.Control) || keyData == (Keys.Insert | Keys.Shift))	
			{
				if (this.menuItemCommandHistoryPaste.Enabled)
					Paste();
			}
			// Command History - Clear - Delete
			else if (keyData == Keys.Delete)		
				Clear();
			else											
				return base.ProcessCmdKey(ref msg, keyData);
			
			// Returning true marks the shortcut as handled so the TreeView doesn't process it too.
			return true;
		}


		/// <summary>
		/// This function  handle after drag after a drop has taken place.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		internal void HandleCommandHistoryDragDrop(DragEventArgs e)
		{
			TreeNode NewNode = this.SelectedNode;

			Point pt = new Point(e.X, e.Y);
			pt = PointToClient(pt);
			TreeNode DestinationNode = this.GetNodeAt(pt);
			// A drop on the empty area below the nodes has no target and moves nothing.
			if (DestinationNode == null)
				return;
			
			int nDestIndex = -1;
			int nParentIndex = -1;
			// The destination is located by matching its text, not by reference, so with duplicate
			// texts the first match wins. A top-level match returns at once with nParentIndex
			// still -1, which inserts at the top level.
			this.IsCommandInCommandHistory(DestinationNode.Text, out nParentIndex, out nDestIndex);

			// The new node is built from the dragged text data rather than moving the TreeNode, so
			// a dragged script header becomes a plain command without its children.
			TreeNode newNode = new TreeNode(e.Data.GetData(DataFormats.Text).ToString());
			if (nParentIndex != -1)
				this.Nodes[nParentIndex].Nodes.Insert(nDestIndex, newNode);
			else
				this.Nodes.Insert(nDestIndex, newNode);

			// The dragged node is removed only after the copy is inserted, so the destination
			// indexes found above are still valid at insertion time.
			NewNode.Remove();
		}
#endregion
		/// <summary>
		/// This function checks if the command contains a delay
		/// and handles it accordingly.
		/// </summary>
		/// <param name="strOrgCommand">Command to be verified.</param>
		/// <returns>TRUE if found, FALSE otherwise.</returns>
		internal bool CheckForDelay(string strOrgCommand)
		{
			int nLength = strOrgCommand.Length;
			// Access the first white space
			int nCommandLength = strOrgCommand.IndexOf(' ');
			if (nCommandLength == -1)
				return (false);
			// Extract the first word and compare with Delay
			string strCommand = strOrgCommand.Substring(0, nCommandLength);
			strCommand = strCommand.Trim();
			strCommand = strCommand.ToUpper();
			// Not a Delay Command? just return
			if (!strCommand.Equals("DELAY"))
				return (false);
			// Extract the amount of delay in seconds and sleep
			string strDelay = strOrgCommand.Substring(nCommandLength, nLength - nCommandLength);
			strDelay = strDelay.Trim();
			// The delay word is read as seconds and converted to milliseconds, so "DELAY 1.5"
			// sleeps 1500 ms. double.Parse throws on a word that is not a number such as "DELAY x".
			int nDelay = (int)(double.Parse(strDelay, System.Globalization.CultureInfo.InvariantCulture) * 1000);
			Thread.Sleep(nDelay);
			// The selection stays on the delay line: each caller moves it on itself.
			return (true);
		}
	}
}
