/*
 * Keeps the instrument command history as a two-level tree. Top-level nodes are single commands or
 * script headers, and a header's children are that script's commands. Adding, clipboard edits,
 * drag and drop and the context menu all act on the tree's SelectedNode, which also serves as the
 * cursor for running commands. RunScript, SingleStep and the background loop move that cursor with
 * SelectNextNode and TraverseToRightNode, sleep on DELAY entries through CheckForDelay, and send
 * each command through Write and, for queries, Read. Write and Read first make sure a session is
 * open on the resource chosen in the parent form, then time the call and post rows to the call
 * monitor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace TalkerListener
{
    /// <summary>
    /// CCommandHistory derives from the TreeView control to maintain
    /// the list of commands sent.
    /// 
    /// It stores script commands as parent nodes and their Write commands as
    /// their child nodes.
    /// </summary>
    class CCommandHistory : TreeView
    {
        /// <summary>
        /// Enumeration for the Command type
        /// </summary>
        enum CommandType
        {
            /// <summary>
            /// Compared with the integer that CUtility.GetCommandType returns for a command string;
            /// only QueryCommand can lead to a Read after the Write.
            /// </summary>
            WriteCommand = 0,
            QueryCommand = 1
        }
 
        /// <summary>
        /// Enumeration for the tree node type
        /// A node can be a SingleCommand, which does not belong to a script, or CommandInScript 
        /// which is a child of a ScriptHeader(which is a parent).
        /// </summary>
        enum NodeType
        {
            /// <summary>
            /// Compared with the integer from CUtility.GetNodeType; the switches in this class
            /// handle any other value, such as -1, on a separate path or not at all.
            /// </summary>
            SingleCommand = 0,
            CommandInScript,
            ScriptHeader
        }

        const bool HEX_AND_ASCII = false; //Implies HEX and ASCII ie Display As Hex

        #region Data Members Declaration
        /// <summary>
        /// Fore color last chosen by the int overload of SetSelectedNode, hex or ASCII, and applied
        /// to the node that overload selects.
        /// </summary>
        Color m_objNodeColor;
        MenuItem menuItemCommandHistoryCut;
        MenuItem menuItemCommandHistoryCopy;
        MenuItem menuItemCommandHistoryPaste;
        MenuItem menuItemCommandHistoryClear;
        ContextMenu contextMenuCommandHistory;
        /// <summary>
        /// Every UI update and the instrument list go through this form, so an object built with
        /// the parameterless constructor needs SetParent before any other call.
        /// </summary>
        TalkerListenerForm m_parentForm = null;
        CInstrument m_objInstrument = null;
        /// <summary>
        /// Thread that runs HandleLoopExecution; Loop starts a new one only when none is alive, and
        /// otherwise toggles m_bStopLoop for the running one.
        /// </summary>
        public System.Threading.Thread m_pollerThread = null;
        /// <summary>
        /// Set by a second Loop call and checked by the loop thread only between passes, so a
        /// running pass finishes before the loop ends.
        /// </summary>
        bool m_bStopLoop = false;
        /// <summary>
        /// Raised on the form's thread when HandleLoopExecution ends.
        /// </summary>
        public event NotifyThreadCompletion CompletionEvent;
        /// <summary>
        /// When false, HandleCommandHistoryAfterSelect ignores selection changes and leaves the
        /// command box and buttons as they are.
        /// </summary>
        internal bool m_bExecuteScript = true;
        /// <summary>
        /// True while HandleLoopExecution runs its passes.
        /// </summary>
        public bool m_bLooping = false;
        /// <summary>
        /// Set while the form's Write sends the command box's text; nothing reads it.
        /// </summary>
        internal bool m_bWriteorQuery = false;
        /// <summary>
        /// Static, so every instance shares it: set when SingleStep wrote a query with auto-query
        /// off, so the next SingleStep only reads the reply instead of moving on.
        /// </summary>
        private static bool m_bPendingRead = false;

        #endregion

        #region CTor and Initialisation

        internal CCommandHistory()
        {
        }

        /// <summary>
        /// overloaded CTor
        /// </summary>
        /// <param name="parentForm"></param>
        internal CCommandHistory(TalkerListenerForm parentForm)
        {
            Init(parentForm);
        }

        internal void SetParent(TalkerListenerForm parentForm)
        {
            Init(parentForm);
        }

        /// <summary>
        /// Initializes All the Data Members
        /// </summary>
        /// <param name="parentForm">Reference to the parent form</param>
        private void Init(TalkerListenerForm parentForm)
        {
            // The form must be stored before InitialiseUI runs, because InitialiseUI ends by
            // calling SetMenuItemCommandHistoryCutCopyClearSaveScript, which calls back into the
            // form.
            m_parentForm = parentForm;
            InitialiseUI();
            // Write and Read talk to this instrument object, while OpenSession opens and closes
            // sessions through the form's instrument list.
            m_objInstrument = m_parentForm.GetInstrument();              
        }

        private void InitialiseUI()
        {
            this.menuItemCommandHistoryCut = new MenuItem();
            this.menuItemCommandHistoryCopy = new MenuItem();
            this.menuItemCommandHistoryPaste = new MenuItem();
            this.menuItemCommandHistoryClear = new MenuItem();

            this.contextMenuCommandHistory = new ContextMenu();
            // The order of this array matches the Index values set below: Cut 0, Copy 1, Paste 2,
            // Clear 3.
            this.contextMenuCommandHistory.MenuItems.AddRange(new MenuItem[] {
            this.menuItemCommandHistoryCut,this.menuItemCommandHistoryCopy,this.menuItemCommandHistoryPaste,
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

            // Everything starts disabled because the tree is empty. The first addition enables
            // cut, copy and clear, while paste waits for a cut or copy of a single command.
            SetMenuItemCommandHistoryCutCopyClearSaveScript(false);
            SetMenuItemCommandHistoryPaste(false);
        }


        internal void SetNodeColor(Color nodeColor)
        {
            m_objNodeColor = nodeColor;
        }

        #endregion

        #region CommandHistory Management

        /// <summary>
        /// Adds 'newNode' (with its child nodes) to the command history list,
        /// selects and expands it and updates the UI accordingly.
        /// </summary>
        /// <param name="newNode"></param>
        /// <returns></returns>
        internal bool AddCommandToCommandHistory(TreeNode newNode)
        {
            //Node In the command History List
            newNode.ForeColor = m_parentForm.m_objASCIIColorOption;
          
               // Unlike the string overloads, this one does no duplicate check, so a node whose
               // text already exists is still appended at the top level. It always returns true.
               this.Nodes.Add(newNode);

            //Set the newly added node as the selected node
            //so that it appears in the command window           
            SetSelectedNode(newNode);

            //This is so that we display the childnodes
            newNode.Expand();

            UpdateUIAfterCommandHistoryAddition();
            return true;
        }


        /// <summary>
        /// It results from executing single commands
        /// (not part of a script) in the CommandHistory window
        /// </summary>
        /// <param name="strCommand"></param>
        /// <returns>True if the command is successfully added
        /// to the command history list, false otherwise</returns>
        internal bool AddCommandToCommandHistory(string strCommand)
        {
            // A top-level node with the same text is not added again. The lookup selects the
            // existing node instead, and true is still returned. Script children are not checked,
            // so a command that exists only inside a script is still added at the top level.
            int index = IsCommandInCommandHistory(strCommand);

            if (index != -1)
            {
                return true;
            }

            // Appended at the end; the int overload of SetSelectedNode then selects the new last
            // node and colors it hex or ASCII.
            this.Nodes.Add(strCommand);

            //Set the newly added node as the selected node
            //so that it appears in the command window
            SetSelectedNode(this.Nodes.Count - 1);

            UpdateUIAfterCommandHistoryAddition();
            return true;
        }

        /// <summary>
        /// It results from copy and paste of a single Command 
        /// only
        /// </summary>
        /// <param name="strCommand"></param>
        /// <returns></returns>
        internal bool AddCommandToCommandHistory(int nIndex, string strCommand)
        {
            // Same top-level duplicate rule as the appending overload: a match is selected and
            // nothing is inserted.
            int index = IsCommandInCommandHistory(strCommand);

            if (index != -1)
            {
                return true;
            }

            TreeNode newNode = new TreeNode(strCommand);
            // nIndex may equal Nodes.Count, which appends. AddOrInsertCommand passes the selected
            // index plus one so that the new command lands right after the selection.
            this.Nodes.Insert(nIndex, newNode);

            //Set the newly added node as the selected node
            //so that it appears in the command window
            SetSelectedNode(nIndex);

            UpdateUIAfterCommandHistoryAddition();
            return true;
        }

        /// <summary>
        /// Helper function called from both overloaded
        /// function
        /// </summary>
        private void UpdateUIAfterCommandHistoryAddition()
        {
            // Any addition leaves at least one node, so the editing menus, save script and the
            // form's history buttons can all be enabled.
            SetMenuItemCommandHistoryCutCopyClearSaveScript(true);
            m_parentForm.SetCommandHistoryButtons(true);

            m_parentForm.SetLoopCountText();
        }


        /// <summary>
        /// Checks if the parameterised command is already in the
        /// command history list.
        /// </summary>
        /// <param name="strCommand">Command To be searched in the list</param>
        /// <returns>Index of the command if it is there,-1 otherwise</returns>
        internal int IsCommandInCommandHistory(string strCommand)
        {
            // Only top-level nodes are searched, with an exact, case-sensitive compare. Example:
            // with nodes '*RST' and '*IDN?', searching '*IDN?' returns 1, while '*idn?' returns
            // -1.
            int count = this.Nodes.Count;
            int index = -1;

            for (int i = 0; i < count; i++)
            {

                string nodeString = this.Nodes[i].Text;

                // strCommand must not be null, since Equals is called on it.
                if (strCommand.Equals(nodeString))
                {
                    // A match is also selected, which moves the tree's cursor. The duplicate
                    // checks and the drag-drop lookup all get this side effect.
                    SetSelectedNode(i);
                    index = i;
                    break;
                }
            }

            return index;
        }


        internal bool IsCommandInCommandHistory(string strCommand, out int nParentIndex, out int nDestIndex)
        {
            bool bRet = false;

            nParentIndex = -1;
            nDestIndex = -1;

            // Top-level nodes are tried first. Only when none matches are the children of every
            // script searched; nParentIndex then gets the script's index and nDestIndex the
            // child's index.
            nDestIndex = IsCommandInCommandHistory(strCommand);
       
            if (nDestIndex != -1)
            {
                bRet = true;
            }
            else
            {
                int count = this.Nodes.Count;

                for (int i = 0; (i < count) && (bRet == false); i++)
                {
                    int nChildCount = this.Nodes[i].GetNodeCount(false);
                    if (nChildCount != 0)
                    {
                        for (int j = 0; j < nChildCount; j++)
                        {
                            if (strCommand.Equals(this.Nodes[i].Nodes[j].Text))
                            {
                                nParentIndex = i;
                                nDestIndex = j;
                                bRet = true;
                                // The first matching child wins: this break leaves the inner
                                // loop and bRet ends the outer one.
                                break;
                            }
                        }
                    }
                }
            }
            // When nothing matches, both indices stay -1 and the result is false. A top-level
            // match leaves nParentIndex at -1.
            return bRet;
        }
        #endregion

        #region Selection/Command Execution
        /// <summary>
        /// Selection and Command Execution are separate tasks.
        /// Command Selection is needed to set the text in the command text box
        /// thus ensuring correct cut and paste behaviour for the command and then
        /// single step execution of the Command Or "Execute Command"
        /// Command Execution is needed to issue a command using a keyboard
        /// key aswell as within a loop.
        /// These are merged in HandleCommandHistoryAfterSelect() and HandleCommandHistoryClick()
        /// which encapsulate 'Command Selection' & 'Command Execution'
        /// </summary>
        /// <param name="nIndex">Index of the Node To Be selected</param>
        private void SetSelectedNode(int nIndex)
        {
            // Selects first, then colors the node. The hex color applies only when hex entry is on
            // in the form and the text passes CUtility.ValidateHexData; otherwise the ASCII color
            // is used. The TreeNode overload does no coloring.
            SetSelectedNode(this.Nodes[nIndex]);

            if ((m_parentForm.m_bHexEntry)&& CUtility.ValidateHexData(this.Nodes[nIndex].Text))
            {
                m_objNodeColor = m_parentForm.m_objHexColorOption;
            }
            else
            {
                m_objNodeColor = m_parentForm.m_objASCIIColorOption;
            }

            this.Nodes[nIndex].ForeColor = m_objNodeColor;
        }


        /// <summary>
        /// sets the selected node property of the Treeview
        /// to the parameterised node. This is needed for 
        /// single step execution and cut and paste functionality
        /// as there actions all use the selected node of the treeview
        /// as the paramter of action
        /// SelectedNode property needs to be updated on MouseDown event 
        /// only as there after it remains sticky.
        /// </summary>
        /// <param name="newNode">New node To Be selected.</param>
        private void SetSelectedNode(TreeNode newNode)
        {
            this.SelectedNode = newNode;
        }

        /// <summary>
        /// Is a command selected in the command history list?
        /// </summary>
        /// <returns>True if selected, false otherwise</returns>
        private bool IsCommandSelected()
        {
            bool bRet = false;

            if (this.SelectedNode != null)
            {
                // Error code 0 clears the status and E102 is the code set when nothing is selected.
                // DisplayStatus shows whichever was set, so every check also refreshes the status
                // bar.
                CTalkerListenerDefines.s_nErrorCode = 0;
                bRet = true;
            }
            else
            {
                CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E102;
            }

            m_parentForm.DisplayStatus();
            return bRet;
        }

        /// <summary>
        /// Writes the parameterised command.DisplayAs Hex implies
        /// it records the command in hex format also in the call monitor window 
        /// </summary>
        /// <param name="strCommand">Command to be written.</param>
        /// <returns></returns>
        internal bool Write(string strCommand)
        {

            // A session on the instrument chosen in the form must be open. If none can be opened,
            // nothing is written or logged and false is returned.
            bool bRet = OpenSession();

            if (bRet == false)
            {
                return bRet;
            }

            //High Performance Timer Is used to calculate the time taken to issue the Write
            CHighPerformanceTimer objTimer = new CHighPerformanceTimer();
            double dTime = 0;
            // Only the instrument Write sits between Start and Stop, so the logged duration leaves
            // out opening the session and updating the UI.
            objTimer.Start();

            bRet = m_objInstrument.Write(strCommand);

            objTimer.Stop();
            dTime = objTimer.Duration;

            // A call monitor row is built by setting its fields and then calling UpdateData, so
            // all the setters here must come before that call.
            m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
            m_parentForm.listViewCallMonitor.SetDuration(dTime.ToString("0.0000") + "s");

            string strStatus = "";
            // Writes are logged with this computer as the source; Read logs the open resource name
            // instead.
            m_parentForm.listViewCallMonitor.SetSource(SystemInformation.ComputerName);

            if (bRet)
            {
                m_parentForm.listViewCallMonitor.SetCommandType("Write");
                strStatus = strCommand;
                m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
            }
            else
            {
                // On failure the row shows an error message and the VISA status text in red
                // instead of the command.
                m_parentForm.listViewCallMonitor.SetCommandType(CTalkerListenerDefines.GetErrorMessage((int)CTalkerListenerDefines.ErrorCodes.E110));
                m_objInstrument.GetVISAStatus(out strStatus);
                m_parentForm.listViewCallMonitor.SetColor(Color.Red);
                m_parentForm.DisplayStatus();
            }

            m_parentForm.listViewCallMonitor.SetCommandData(strStatus);
            m_parentForm.listViewCallMonitor.UpdateData();

            // GetDisplayAs returning false means display as hex: the same data is posted again,
            // converted to hex, in the hex color.
            if (!m_parentForm.GetDisplayAs())
            {
                m_parentForm.listViewCallMonitor.SetCommandData(CUtility.ConvertASCIIToHEX(strStatus));
                m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objHexColorOption);
                m_parentForm.listViewCallMonitor.UpdateData();
            }
            return bRet;
        }

        /// <summary>
        /// Reads the result of a previously written query command.
        /// DisplayAs Hex implies it records the result also in hex format 
        /// along with the ASCII data also in the call monitor window 
        /// </summary>
        /// <returns></returns>
        internal bool Read()
        {
            // Opened, timed and logged like Write. It reads the reply pending on the session, such
            // as the one left after a query was written.
            bool bRet = OpenSession();

            if (bRet == false)
            {
                return bRet;
            }

            //High Performance Timer Is used to calculate the time taken to issue the Read
            CHighPerformanceTimer objTimer = new CHighPerformanceTimer();
            double dTime = 0;
            objTimer.Start();

            string strBuffer;
            bRet = m_objInstrument.Read(out strBuffer);

            objTimer.Stop();
            dTime = objTimer.Duration;

            m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
            m_parentForm.listViewCallMonitor.SetDuration(dTime.ToString("0.0000") + "s");

            string strInstrumentAddress = "";
            // The source is the resource name of the open session, taken from the form's
            // instrument list.
            m_parentForm.listViewInstrumentList.GetResourceName(out strInstrumentAddress);
            m_parentForm.listViewCallMonitor.SetSource(strInstrumentAddress);

            string strResult = "";

            if (bRet)
            {
                m_parentForm.listViewCallMonitor.SetCommandType("Read");
                strResult = strBuffer;
                m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
            }
            else
            {
                m_parentForm.listViewCallMonitor.SetCommandType(CTalkerListenerDefines.GetErrorMessage((int)CTalkerListenerDefines.ErrorCodes.E111));
                m_objInstrument.GetVISAStatus(out strResult);
                m_parentForm.listViewCallMonitor.SetColor(Color.Red);
                m_parentForm.DisplayStatus();
            }

            m_parentForm.listViewCallMonitor.SetCommandData(strResult);
            m_parentForm.listViewCallMonitor.UpdateData();

            if (!m_parentForm.GetDisplayAs())
            {
                m_parentForm.listViewCallMonitor.SetCommandData(CUtility.ConvertASCIIToHEX(strResult));
                m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objHexColorOption);
                m_parentForm.listViewCallMonitor.UpdateData();
            }
            return bRet;
        }

        /// <summary>
        /// Traverses the commandHistory to find the right node.
        /// Travels all the nodes in a script
        /// </summary>
        /// <returns></returns>
        private bool TraverseToRightNode()
        {
            bool bRet = true;

            TreeNode selectedNode = GetSelectedNode();

            // A script header is never sent itself: it is replaced by its first child, so
            // execution starts inside the script. An empty header moves on through SelectNextNode
            // and still returns true. Single commands and script children stay selected, and any
            // other node type returns false.
            int nNodeType = CUtility.GetNodeType(selectedNode);

            switch (nNodeType)
            {
                case (int)NodeType.ScriptHeader:
                    if (selectedNode.GetNodeCount(false) != 0)
                    {
                        SetSelectedNode(selectedNode.Nodes[0]);
                    }
                    else
                    {
                        SelectNextNode();
                        return bRet;
                    }
                    break;

                case (int)NodeType.SingleCommand:
                case (int)NodeType.CommandInScript:
                    break;

                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// runs through the entire command History list.
        /// </summary>
        internal void RunScript()
        {
            m_parentForm.SetLoopCountText();

            do
            {
                // Runs from the current selection in tree order until SelectNextNode reports the
                // end, reading query replies only when auto-query is on. Example: top level 'A',
                // script S with 's1' and 's2', then 'B'. Starting at A, it sends A, s1, s2 and B,
                // then the end wraps the selection back to A.
                TraverseToRightNode();

                if (CheckForDelay(GetSelectedNode().Text) == false)
                {
                    SendCommandWithCheckForAutoQuery(GetSelectedNode().Text);
                }

            } while (SelectNextNode() != false);
        }

        /// <summary>
        /// Issues a Write/Read operation on the selected command
        /// </summary>
        /// <returns></returns>
        internal bool SingleStep()
        {
            m_parentForm.SetLoopCountText();

            bool bRet = false;

            // A reply left pending by the previous step is read first, and that read is the whole
            // step.
            if (m_bPendingRead)
            {
                bRet = Read();
                m_bPendingRead = false;
                return bRet;
            }

            // The selection moves before anything is sent, so each step sends the node after the
            // one currently selected; at the end of the tree SelectNextNode wraps to the first
            // node.
            SelectNextNode();

            TraverseToRightNode();

            string strCommand = GetSelectedNode().Text;

            // For a DELAY entry the step ends after the sleep; the next step moves on from it.
            bRet = CheckForDelay(strCommand);
            if (bRet)
            {
                return bRet;
            }

            if ((bRet = Write(strCommand)) != false)
            {
                // For a query, auto-query reads the reply now; otherwise the read waits for the
                // next SingleStep through m_bPendingRead.
                if (CUtility.GetCommandType(strCommand) == (int)CommandType.QueryCommand)
                {
                    if (m_parentForm.m_bAutoQueryOption)
                    {
                        bRet = Read();
                    }
                    else
                    {
                        m_bPendingRead = true;
                        return bRet;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Issues a Write/Read on all commands which are encountered 
        /// until stopped explitly.
        /// </summary>
        private void HandleLoopExecution()
        {
            // The tree, the instrument and the display belong to the form's thread, so this thread
            // only decides when to run: each pass runs on the form's thread through Invoke.
            int nNodeType = 0;
            m_parentForm.Invoke((MethodInvoker)delegate
            {
                m_parentForm.SetPictureBoxLoopToActive();

                m_bStopLoop = false;


                // The node type is read once, before the loop, so the whole run treats the starting
                // node as either a script or a single command.
                nNodeType = CUtility.GetNodeType(GetSelectedNode());
            });
            int nLoopCount = 0;
            m_bLooping = true;

            while (!m_bStopLoop)
            {
                m_parentForm.Invoke((MethodInvoker)delegate
                {
                    // One pass over a script: the header is swapped for its first child, then each
                    // child is sent in order. Every query reply is read, whatever the auto-query
                    // option.
                    if (nNodeType == (int)NodeType.ScriptHeader)
                    {
                        string strScriptName = GetSelectedNode().Text;

                        do
                        {
                            TraverseToRightNode();

                            if (CheckForDelay(GetSelectedNode().Text) == false)
                            {
                                SendCommand(GetSelectedNode().Text);
                            }

                            // Moves to the next sibling, or back to the header after the last child.
                            // The pass ends when the selected text equals the header's text, so a
                            // child with the same text as the script name also ends it.
                            if (GetSelectedNode().NextNode != null)
                            {
                                SetSelectedNode(GetSelectedNode().NextNode);
                            }
                            else if (GetSelectedNode().Parent != null)
                            {
                                SetSelectedNode(GetSelectedNode().Parent);
                                m_parentForm.SetLoopCountText(nLoopCount + 1); //One loop has been completed but m_nLoopCount has not been updated

                            }

                        } while (GetSelectedNode().Text.Equals(strScriptName) == false);
                    }
                    else
                    {
                        // A single command is sent again on every pass, and the selection does not
                        // change.
                        if (CheckForDelay(GetSelectedNode().Text) == false)
                        {
                            SendCommand(GetSelectedNode().Text);
                        }

                        m_parentForm.SetLoopCountText(nLoopCount + 1); //One loop has been completed but m_nLoopCount has not been updated
                    }
                });

                // The stop flag is only checked here, between passes. Example: stopping during the
                // second pass of a script lets that pass finish, and the count shown is 2.
                nLoopCount++;
                // A short pause between passes leaves the form's thread time for the user's input.
                System.Threading.Thread.Sleep(10);
            }
            m_parentForm.Invoke((MethodInvoker)delegate
            {
                m_parentForm.SetPictureBoxLoopToIdle();
                m_bLooping = false;
                if (CompletionEvent != null) 
                {
                    CompletionEvent();
                }
            });
        }

        public void SetloopStatus(bool bStatus)
        {
            this.m_bStopLoop = bStatus;
        }

        internal bool Loop()
        {
            // Works as a toggle. With no loop thread running it starts one from the current
            // selection; otherwise it asks the running loop to stop, or, when a stop was already
            // asked for and the pass has not ended yet, to go on. Example: the first call starts,
            // the second sets the flag, and a third clears it again, so one thread keeps looping.
            if ((m_pollerThread == null) || (m_pollerThread.IsAlive == false))
            {
                if (GetSelectedNode() == null)
                {
                    return false; //History List is Empty
                }
                m_pollerThread = new System.Threading.Thread(new System.Threading.ThreadStart(HandleLoopExecution));

                m_pollerThread.Start();
            }
            else
            {
                m_bStopLoop = !m_bStopLoop; //val as input to the thread kicked in when a case of looping
            }

            return true;
        }


        private bool SelectNextNode()
        {
            // Steps in tree order: into a node's first child, else to its next sibling, else to
            // the parent's next sibling. It returns false at the end. After the last child of the
            // last script the header stays selected; after the last top-level single command the
            // selection wraps to the first node.
            TreeNode selectedNode = GetSelectedNode();
            bool bRet = true;

            if (selectedNode.GetNodeCount(false) != 0)
            {
                SetSelectedNode(selectedNode.Nodes[0]);
            }
            else if (selectedNode.NextNode != null)
            {
                SetSelectedNode(selectedNode.NextNode);
            }
            else if (selectedNode.Parent != null)
            {
                SetSelectedNode(selectedNode.Parent);
                selectedNode = GetSelectedNode();
                if (selectedNode.NextNode != null)
                {
                    SetSelectedNode(selectedNode.NextNode);
                }
                else
                {
                    bRet = false; //only item( end of the list)
                }
            }
            else 
            {
                bRet = false; //end of list has reached, loop again
                SetSelectedNode(this.Nodes[0]); 
            }

            return bRet;
        }
        #endregion

        #region CommandHistory Control event Handlers

        private void menuItemCommandHistoryClear_Click(object sender, EventArgs e)
        {
            Clear();
        }

        private void Clear()
        {
            // With nothing selected there is nothing to do. Otherwise the selected node is removed
            // with any children, and the menus and history buttons are disabled once the top level
            // is empty.
            if (this.SelectedNode == null)
            {
                return;
            }

            this.SelectedNode.Remove();
            if (this.GetNodeCount(false) == 0)
            {
                SetMenuItemCommandHistoryCutCopyClearSaveScript(false);
                m_parentForm.SetCommandHistoryButtons(false);
            }
        }

        private void menuItemCommandHistoryCut_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void Cut()
        {
            if (IsCommandSelected() == false)
            {
                return;
            }

            bool bEnablePaste = true;

            // Paste adds the whole clipboard text as one node, so paste is enabled only when the
            // cut node was a single command, not a script with children.
            if (GetSelectedNode().GetNodeCount(false) != 0)
            {
                bEnablePaste = false;
            }

            // get the Selected node
            CUtility.CopyToClipboard(GetNodeDataAsString(GetSelectedNode()));
            // The text goes to the clipboard before the node is removed, while it is still the
            // selected node.
            this.SelectedNode.Remove();

            SetMenuItemCommandHistoryPaste(bEnablePaste);

            if (this.GetNodeCount(false) == 0)
            {
                SetMenuItemCommandHistoryCutCopyClearSaveScript(false);
                m_parentForm.SetCommandHistoryButtons(false);
            }
        }

        private void menuItemCommandHistoryCopy_Click(object sender, EventArgs e)
        {
            Copy();

        }

        private void Copy()
        {
            if (IsCommandSelected() == false)
            {
                return;
            }

            CUtility.CopyToClipboard(GetNodeDataAsString(GetSelectedNode()));

            // Same paste rule as Cut: only a node without children can be pasted back as one
            // command.
            if ((this.GetSelectedNode().GetNodeCount(false) == 0))
            {
                SetMenuItemCommandHistoryPaste(true);
            }
            else
            {
                SetMenuItemCommandHistoryPaste(false);

            }
        }


        /// <summary>
        ///  GetSelectedNode returns the selected node
        /// </summary>
        /// <returns> Reference to the selected node</returns>
        internal TreeNode GetSelectedNode()
        {
            TreeNode selectedNode = null;

            // Returns null when nothing is selected. Like IsCommandSelected, it also sets the
            // error code and refreshes the status bar.
            if (this.SelectedNode != null)
            {
                CTalkerListenerDefines.s_nErrorCode = 0;
                selectedNode = (TreeNode)this.SelectedNode;
            }
            else
            {
                CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E102;
                selectedNode = null;
            }

            m_parentForm.DisplayStatus();
            return selectedNode;
        }

        private void menuItemCommandHistoryPaste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        private void Paste()
        {
            string strClipboardText = CUtility.GetFromClipboard();

            // An empty clipboard is ignored. Any other text, even several lines, becomes one new
            // command placed by AddOrInsertCommand.
            if (strClipboardText.Length == 0)
            {
                return;
            }

            AddOrInsertCommand(strClipboardText);
        }


        internal bool AddOrInsertCommand(string strNewCommand)
        {
            TreeNode selectedNode = this.SelectedNode;

            // Where the text goes depends on the selected node. For -1 it is appended at the top
            // level; after a single command it is inserted next at the top level; after a script
            // child it is inserted next inside that script; on a script header it is appended to
            // the script. Each path skips text that already exists at that level.
            int nNodeType = CUtility.GetNodeType(selectedNode);

            switch (nNodeType)
            {
                case -1:
                    AddCommandToCommandHistory(strNewCommand);
                    break;

                case (int)NodeType.SingleCommand:       // selected command is a single command
                    int index = selectedNode.Index;
                    AddCommandToCommandHistory(index + 1, strNewCommand);
                    break;

                case (int)NodeType.CommandInScript:     // selected command is part of a script
                    // The duplicate check covers only this script's children; a match is selected
                    // instead of inserted.
                    if (IsCommandInScript(selectedNode.Parent, strNewCommand) == false) 
                    {
                        index = selectedNode.Index;
                        TreeNode newNode = new TreeNode(strNewCommand);
                        selectedNode.Parent.Nodes.Insert(index + 1, newNode);
                        // The new child becomes the selection, whereas the header case below
                        // leaves the header selected.
                        SetSelectedNode(selectedNode.Parent.Nodes[index + 1]);
                    }
                    break;

                case (int)NodeType.ScriptHeader:        // The Selected command is a script node.  add the new command to the end of thes selected node
                    if (IsCommandInScript(selectedNode, strNewCommand) == false)
                    {
                        TreeNode newScriptNode = new TreeNode(strNewCommand);
                        selectedNode.Nodes.Add(newScriptNode);
                    }
                    break;
            }

            // Menus and buttons are enabled and true is returned on every path, even when a
            // duplicate was skipped.
            SetMenuItemCommandHistoryCutCopyClearSaveScript(true);
            m_parentForm.SetCommandHistoryButtons(true);

            return true;
        }


        internal void SetMenuItemCommandHistoryCutCopyClearSaveScript(bool bState)
        {
            // Cut's state stands for all four items. When it already matches, the save-script menu
            // in the form is not touched either.
            if (menuItemCommandHistoryCut.Enabled != bState)
            {
                menuItemCommandHistoryCut.Enabled = bState;
                menuItemCommandHistoryCopy.Enabled = bState;
                menuItemCommandHistoryClear.Enabled = bState;
                m_parentForm.SetMenuItemSaveScript(bState);
            }
        }


        private void SetMenuItemCommandHistoryPaste(bool state)
        {
            menuItemCommandHistoryPaste.Enabled = state;
        }


        internal string GetNodeDataAsString(TreeNode treeNode)
        {
            // Single commands and script children give their own text. A script header gives a
            // header line and then one line per child, each ending in CRLF. For header 'S1' with
            // '*RST' and '*IDN?' the result is 'Talker Listener Script:S1\r\n*RST\r\n*IDN?\r\n'.
            // A header without children, or any other node type, gives an empty string.
            int nNodeType = CUtility.GetNodeType(treeNode);
            string strScriptData = "";

            switch (nNodeType)
            {
                case (int)NodeType.SingleCommand:
                case (int)NodeType.CommandInScript:
                    strScriptData = treeNode.Text;
                    break;

                case (int)NodeType.ScriptHeader:
                    int count = treeNode.GetNodeCount(false);

                    if (count != 0)
                    {
                        strScriptData = "Talker Listener Script:" + treeNode.Text + "\r\n";

                        for (int i = 0; i < count; i++)
                        {
                            strScriptData += treeNode.Nodes[i].Text;
                            strScriptData += "\r\n";
                        }
                    }
                    break;
                default:
                    break;
            }
            return strScriptData;
        }

        private bool IsCommandInScript(TreeNode parentNode, string strCommand)
        {
            // Searches only the direct children of parentNode, with an exact, case-sensitive
            // compare, and selects the match it finds.
            int count = parentNode.GetNodeCount(false);
            bool bRet = false;

            for (int i = 0; i < count; i++)
            {
                if (strCommand.Equals(parentNode.Nodes[i].Text))
                {
                    bRet = true;
                    SetSelectedNode(parentNode.Nodes[i]); //Command is present already.
                    break;
                }
            }

            return bRet;
        }


        /// <summary>
        /// Used in the upload script case.
        /// </summary>
        /// <returns>String containing a script</returns>
        internal string CopyCommandHistoryData()
        {
            string strCommandHistoryData = "";

            TreeNode selectedNode = GetSelectedNode();
            int nCount = selectedNode.GetNodeCount(false);

            // A selected script is returned as its script text. Otherwise a new script is built
            // from the selected command onward, through the following commands that have no
            // children, stopping before the next script header or at the end of the tree.
            if (nCount != 0)
            {
                strCommandHistoryData += GetNodeDataAsString(selectedNode);
            }
            else
            {
                // The script name comes from the form's static counter, which is then incremented
                // so the next script built gets the next number.
                int nScriptCount = TalkerListenerForm.s_nScriptCount;
                strCommandHistoryData = "Talker Listener Script: <<Script" + nScriptCount.ToString() + ">> \r\n";
                TalkerListenerForm.s_nScriptCount++;

                bool bWhileConditionResult = true;

                do
                {
                    strCommandHistoryData += GetSelectedNode().Text;
                    // This walk moves the tree's selection. Example: with 'A', 'B' and then script
                    // S, starting at A gives the header line, then 'A\r\nB\r\n', and leaves S
                    // selected. At the end of the tree the selection wraps to the first node.
                    bWhileConditionResult = SelectNextNode();

                    nCount = GetSelectedNode().GetNodeCount(false);
                    strCommandHistoryData += "\r\n";
                } while ((nCount == 0) && (bWhileConditionResult != false));
            }
            return strCommandHistoryData;
        }


        private bool SendCommand(string strCommand)
        {
            bool bRet = false;

            // Unlike SendCommandWithCheckForAutoQuery, a query's reply is always read. The Read
            // runs only if the Write succeeded.
            if ((bRet = Write(strCommand)) != false)
            {
                if (CUtility.GetCommandType(strCommand) == (int)CommandType.QueryCommand)
                {
                    bRet = Read(); // we are issuing write & read anyway in the loop
                }
            }

            return bRet;
        }

        internal bool SendCommandWithCheckForAutoQuery(string strCommand)
        {
            bool bRet = false;

            // A query's reply is read only when the form's auto-query option is on; otherwise it
            // stays pending for a later Read.
            if ((bRet = Write(strCommand)) != false)
            {
                if (m_parentForm.m_bAutoQueryOption)
                {
                    if (CUtility.GetCommandType(strCommand) == (int)CommandType.QueryCommand)
                    {
                        bRet = Read();
                    }
                }
            }

            return bRet;
        }


        private bool OpenSession()
        {
            string strSelectedResourceString;
            bool bRet = false;

            // If no instrument is selected in the form's list, no session is opened and false is
            // returned.
            bRet = m_parentForm.listViewInstrumentList.GetSelectedResource(out strSelectedResourceString);
            if (bRet == false)
            {
                return false;
            }

            string strOpenResourceString;
            bRet = m_parentForm.listViewInstrumentList.GetResourceName(out strOpenResourceString);

            // With no session open yet, the selected resource is opened. With a session open on a
            // different resource, that session is closed and the selected one is opened. With a
            // matching session, it is reused and true is returned without reopening.
            if (bRet == false)
            {
                bRet = m_parentForm.listViewInstrumentList.SessionOpen(strSelectedResourceString);
                return bRet;
            }
            else
            {
                if (strOpenResourceString.Equals(strSelectedResourceString) == false)
                {
                    m_parentForm.listViewInstrumentList.SessionClose();
                    bRet = m_parentForm.listViewInstrumentList.SessionOpen(strSelectedResourceString);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Handles the ProcessCmdKey event of the Treeview to CUT/COPY/PASTE/CLEAR
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled shortcuts return true so the TreeView's default handling is skipped.
            // Shift+Insert also pastes, while the Paste item is enabled (a single command was cut
            // or copied), and all other keys go to the base class.
            if (keyData == (Keys.Control | Keys.X))
            {
                Cut();
            }
            else if (keyData == (Keys.Control | Keys.C))
            {
                Copy();
            }
            else if ((keyData == (Keys.Control | Keys.V)) || (keyData == (Keys.Shift | Keys.Insert)))
            {
                if (menuItemCommandHistoryPaste.Enabled)
                {
                    Paste();
                }
            }
            else if (keyData == Keys.Delete)
            {
                Clear();
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            return true;
        }

        internal void HandleCommandHistoryKeyPress()
        {     
            // A single command is sent once under the auto-query rule; a script header starts
            // RunScript, which goes on from the script to the end of the tree.
            int nNodeType = CUtility.GetNodeType(GetSelectedNode());

            switch (nNodeType)
            {
                case (int)NodeType.SingleCommand:
                case (int)NodeType.CommandInScript:
                    if (CheckForDelay(GetSelectedNode().Text) == false)
                    {
                        SendCommandWithCheckForAutoQuery(GetSelectedNode().Text);
                    }
                    break;

                case (int)NodeType.ScriptHeader:
                    RunScript();
                    break;
            }
        }

        internal void HandleCommandHistoryAfterSelect()
        {
            if (m_bExecuteScript == false)
            {
                return;
            }

            TreeNode selectedNode = this.SelectedNode;

            // A node without children is a command, so its text goes into the form's command box
            // and the read, write and query buttons are enabled.
            if (selectedNode.GetNodeCount(false) == 0)
            {
                m_parentForm.SetTextBoxCommand(selectedNode.Text);
                m_parentForm.SetReadWriteQueryButtons(true);
            }
            else
            {
                //its a script selection. Not a single command
                m_parentForm.SetTextBoxCommand("");
                m_parentForm.SetReadWriteQueryButtons(false);
            }
        }

        internal void HandleCommandHistoryDragDrop(DragEventArgs e)
        {
            // The dragged node is stored before the lookup below, because
            // IsCommandInCommandHistory selects the target when it finds it at the top level.
            TreeNode selectedNode = this.SelectedNode;

            Point targetPoint = new Point(e.X, e.Y);
            targetPoint = PointToClient(targetPoint);
            TreeNode targetNode = GetNodeAt(targetPoint);
            // A drop on the empty area below the nodes has no target and moves nothing.
            if (targetNode == null)
            {
                return;
            }

            int nTargetNodeIndex = -1;
            int nParentIndex = -1;

            // The target's position is found by its text, so repeated texts resolve to the first
            // top-level match, or else to the first matching script child.
            IsCommandInCommandHistory(targetNode.Text, out nParentIndex, out nTargetNodeIndex);

            // A new node is built from the dragged text and inserted at the target's index, just
            // before the target. Only then is the original removed, so the target index stays
            // valid when both sit in the same list.
            TreeNode newNode = new TreeNode(e.Data.GetData(DataFormats.Text).ToString());

            if (nParentIndex != -1)
            {
                this.Nodes[nParentIndex].Nodes.Insert(nTargetNodeIndex, newNode);
            }
            else
            {
                this.Nodes.Insert(nTargetNodeIndex, newNode);
            }
            selectedNode.Remove();
        }


        internal bool CheckForDelay(string strOrgCommand)
        {
            int nLength = strOrgCommand.Length;
            // Only the word before the first space is tested against DELAY, ignoring case; an
            // entry with no space is never a delay.
            int nCommandIndex = strOrgCommand.IndexOf(' ');

            if (nCommandIndex == -1)
            {
                return false; //there is no command sequence
            }

            string strCommand = strOrgCommand.Substring(0, nCommandIndex);
            strCommand = strCommand.Trim();
            strCommand = strCommand.ToUpper();

            if (!strCommand.Equals("DELAY"))
            {
                return false;
            }

            string strDelayTime = strOrgCommand.Substring(nCommandIndex, nLength - nCommandIndex);
            strDelayTime = strDelayTime.Trim();

            // The argument is in seconds. Example: 'delay 1.5' gives the substring ' 1.5', trimmed
            // to '1.5', and sleeps 1500 ms. An argument that is not a number makes double.Parse
            // throw.
            int nDelayTime = (int)(double.Parse(strDelayTime, System.Globalization.CultureInfo.InvariantCulture) * 1000);

            System.Threading.Thread.Sleep(nDelayTime);

            // True tells callers that the entry was a delay and has already been handled, so
            // they send nothing for it; the selection stays on the entry.
            return true;
        }
    #endregion
   }
}
