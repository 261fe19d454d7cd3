/*
 * Runs the main window of an instrument command tool: the user picks a resource in the instrument
 * list and types a command, and Write, Read and Query pass it to the command history tree, while
 * Run, Single Step and Loop work on the stored history. Image boxes act as buttons. Each one
 * records the pressed mouse button in m_nMouseButton on MouseDown and MouseUp, and its Click
 * handler does its main action only when that was the left button. Errors go through the static
 * CTalkerListenerDefines.s_nErrorCode: handlers set it, then call DisplayStatus, whose repaint of
 * the owner-drawn status bar shows a green or red icon and the matching message. Script files load
 * into the history tree as a headline node with child lines. The call monitor list supplies text
 * for copying and for printing, and printing is split into pages through m_strCallMonitorData.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;
using LanteNor;

namespace TalkerListener
{
	/// <summary>
	/// Main window of the application.
	/// </summary>
	internal class TalkerListenerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Folder prefix joined to the executable names in menuItemInstrumentManager_Click and
		/// menuItemCallMonitor_Click; the trailing backslash is needed because the names are
		/// appended by plain string concatenation.
		/// </summary>
		private const string strTekVisaPath = "C:\\VXIPNP\\WinNT\\TekVISA\\Bin\\";
		/// <summary>
		/// Help file opened by ShowHelp for every F1 key, What's This? item and Help menu entry;
		/// each of those passes only a topic path inside this file.
		/// </summary>
		private const string strHelpfile = "C:\\VXIPNP\\WinNT\\TekVISA\\Bin\\TalkerListener.chm";

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemCopyCommandData;
		private System.Windows.Forms.MenuItem menuItemPrint;
		private System.Windows.Forms.MenuItem menuItemCopyCommand;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemClear;
		private System.Windows.Forms.MenuItem menuItemSaveScript;
		private System.Windows.Forms.MenuItem menuItemCopySelected;
		private System.Windows.Forms.MenuItem menuItemNotepad;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemTalkerListenerHelp;
		private System.Windows.Forms.MenuItem menuItemCustomerSupport;
		private System.Windows.Forms.MenuItem menuItemAbout;

		#region CONTROLS
		private System.Windows.Forms.TextBox textBoxCommand;
		private System.Windows.Forms.TextBox textBoxLastUpdateTime;
		private System.Windows.Forms.TextBox textBoxLoopCount;
		private System.Windows.Forms.CheckBox checkBoxHexEntry;		
		private System.Windows.Forms.PictureBox pictureBoxWrite;
		private System.Windows.Forms.PictureBox pictureBoxRead;
		private System.Windows.Forms.PictureBox pictureBoxQuery;
		public  System.Windows.Forms.PictureBox pictureBoxRun;
		private System.Windows.Forms.PictureBox pictureBoxLoop;
		public  System.Windows.Forms.PictureBox pictureBoxSingleStep;
		private System.Windows.Forms.PictureBox pictureBoxReset;
		private System.Windows.Forms.PictureBox pictureBoxUpdate;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuItemInstrumentManager;
		private System.Windows.Forms.MenuItem menuItemCallMonitor;
		private System.Windows.Forms.ImageList imageListResource;
		private System.Windows.Forms.ToolTip toolTipGeneric;
		private System.Windows.Forms.Label labelInstruments;
		private System.Windows.Forms.Label labelWrite;
		private System.Windows.Forms.Label labelRead;
		private System.Windows.Forms.Label labelQuery;
		private System.Windows.Forms.Label labelRun;
		private System.Windows.Forms.Label labelStep;
		private System.Windows.Forms.Label labelLoop;
		private System.Windows.Forms.Label labelUpdate;
		private System.Windows.Forms.ImageList imageListForButtons;
		private System.Windows.Forms.ContextMenu contextMenuWrite;
		private System.Windows.Forms.ContextMenu contextMenuRead;
		private System.Windows.Forms.ContextMenu contextMenuQuery;
		private System.Windows.Forms.ContextMenu contextMenuRun;
		private System.Windows.Forms.ContextMenu contextMenuSingleStep;
		private System.Windows.Forms.ContextMenu contextMenuLoop;
		private System.Windows.Forms.ContextMenu contextMenuReset;
		private System.Windows.Forms.ContextMenu contextMenuUpdate;
		private System.Windows.Forms.Label labelReadOut;
		private System.Windows.Forms.Label labelDisplayAs;
		private System.Windows.Forms.RadioButton buttonHexASCII;
		private System.Windows.Forms.RadioButton buttonASCIIOnly;
		private System.Windows.Forms.Label labelCommandHistory;
		private System.Windows.Forms.Label labelCommand;
		private System.Windows.Forms.Panel panelWriteReadQuery;
		private System.Windows.Forms.Panel panelRunSingleStepLoop;
		private System.Windows.Forms.Panel panelUpdateReset;
		private System.Windows.Forms.Panel panelDisplayAs;
		private System.Windows.Forms.Label labelHexEntry;
		private System.Windows.Forms.MenuItem menuItemAttributeExplorer;
		private System.Windows.Forms.MenuItem menuItemWrite;
		private System.Windows.Forms.MenuItem menuItemRead;
		private System.Windows.Forms.MenuItem menuItemQuery;
		private System.Windows.Forms.MenuItem menuItemRun;
		private System.Windows.Forms.MenuItem menuItemLoop;
		private System.Windows.Forms.MenuItem menuItemSingleStep;
		private System.Windows.Forms.MenuItem menuItemReset;
		private System.Windows.Forms.MenuItem menuItemUpdate;
		private System.Windows.Forms.ContextMenu contextMenuTextBox;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel statusBarPanel;
		private System.Windows.Forms.Label labelReset;
		#endregion
		
		#region GLOBAL_VARIABLES

		/// <summary>
		/// These three controls are created by field initializers, which run before the constructor
		/// body, so InitializeComponent can set their properties and wire their events, and Init
		/// can then give each one this form through SetParent.
		/// </summary>
		public CCommandHistory treeViewCommandHistory = new CCommandHistory();
		public CInstrumentList listViewInstrumentList = new CInstrumentList();
		public CCallMonitor listViewCallMonitor = new CCallMonitor();
		/// <summary>
		/// Mirrors checkBoxHexEntry.Checked through checkBoxHexEntry_CheckedChanged; while true,
		/// textBoxCommand_KeyPress checks every printable key against CUtility.ValidateHexData.
		/// </summary>
		internal bool m_bHexEntry = false;
        /// <summary>
        /// Starts true to match buttonASCIIOnly.Checked in InitializeComponent; the two radio
        /// button click handlers set it and GetDisplayAs returns it, so true means ASCII only.
        /// </summary>
        private bool m_bASCIIOnly = true;
        /// <summary>
        /// Created in Init and returned by GetInstrument; menuItemTools_Popup reads its
        /// m_SessionOpenStatus to decide whether to enable the Attribute Explorer item.
        /// </summary>
        internal CInstrument m_objInstrument;

		/// <summary>
		/// This starts at MOUSE_BUTTON_LEFT so that a click raised without a mouse press, such as Enter calling
		/// pictureBoxWrite_Click, is treated as a left click.
		/// </summary>
		private int		m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_LEFT;

        /// <summary>
        /// Gates Run, Single Step and Loop, which report error E106 while it is false; Init sets it
        /// false and SetCommandHistoryButtons changes it.
        /// </summary>
        private bool    m_bEnableCommandHistoryButtons = false;
        /// <summary>
        /// Gates Write, Read and Query, which report error E105 while it is false. It starts true
        /// because textBoxCommand starts with text, and textBoxCommand_KeyUp resets it after every
        /// key release to whether the box is non-empty.
        /// </summary>
        private bool    m_bEnableReadWriteQueryButtons = true;
		
		public ushort		MAX_ITEM_COUNT = 1024;
		public string		m_strTimeoutOption = "10";
		public string		m_strTermCharOption = "\n";
		/// <summary>
		/// Read by pictureBoxQuery_Click to decide whether to skip its own Read, and by
		/// SetLoopCountText, which prints it as True or False.
		/// </summary>
		public bool			m_bAutoQueryOption = false;

		/// <summary>
		/// When true, SetLoopCountText adds the terminating character from m_strTermCharOption to
		/// the loop count text.
		/// </summary>
		public bool			m_bAppendTermCharOption = true;
		public Color		m_objASCIIColorOption = Color.Black;
		public Color		m_objHexColorOption = Color.RoyalBlue;

		/// <summary>
		/// Holds the call monitor text still to be printed. menuItemPrint_Click fills it before
		/// printing starts, and each PrintDocument_PrintPage call replaces it with what remains
		/// after its page, so the value carries from one page to the next.
		/// </summary>
		private string		m_strCallMonitorData = "";
		/// <summary>
		/// Static, so the number is shared by every form in the process; menuItemNotepad_Click puts
		/// the current value into the headline and then adds one, so the first script is numbered
		/// 0.
		/// </summary>
		internal static int	s_nScriptCount = 0;

		#endregion

		#region INITIALIZATION

		#region CONSTRUCTORS
		/// <summary>
		/// Used when Main gets no command-line argument; RefreshList is given an empty resource
		/// name.
		/// </summary>
		internal TalkerListenerForm()
		{
			InitializeComponent();
			Init();
			listViewInstrumentList.RefreshList(""); 
		}

		/// <summary>
		/// Used when Main gets a command-line argument, which is passed to RefreshList as the
		/// resource name. Init and RefreshList run after InitializeComponent, so the list controls
		/// already carry their designer settings, such as the small image list, when they are
		/// filled.
		/// </summary>
		internal TalkerListenerForm(string strResourceName)
		{
			InitializeComponent();
			Init();
			listViewInstrumentList.RefreshList(strResourceName); 

		}
		#endregion

		#region INIT() AND DISPOSE()
		/// <summary>
		/// Gives each of the three custom controls a reference to this form and starts with the
		/// history buttons off, so Run, Single Step and Loop report E106 until
		/// SetCommandHistoryButtons(true) is called.
		/// </summary>
		private void Init()
		{
			m_objInstrument = new CInstrument();

			listViewInstrumentList.SetParent(this);
			treeViewCommandHistory.SetParent(this);
			listViewCallMonitor.SetParent(this);

			SetCommandHistoryButtons( false );
		}
			
		/// <summary>
		/// Only the designer container is disposed here; it holds the main menu, tool tip and image
		/// lists created with this.components, while base.Dispose disposes the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region WINDOWS_FORM_DESIGNER_GENERATED_CODE
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TalkerListenerForm));
			this.checkBoxHexEntry = new System.Windows.Forms.CheckBox();
			this.textBoxCommand = new System.Windows.Forms.TextBox();
			this.contextMenuTextBox = new System.Windows.Forms.ContextMenu();
			this.textBoxLastUpdateTime = new System.Windows.Forms.TextBox();
			this.textBoxLoopCount = new System.Windows.Forms.TextBox();
			this.labelInstruments = new System.Windows.Forms.Label();
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItemSaveScript = new System.Windows.Forms.MenuItem();
			this.menuItemPrint = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemCopyCommandData = new System.Windows.Forms.MenuItem();
			this.menuItemCopyCommand = new System.Windows.Forms.MenuItem();
			this.menuItemCopySelected = new System.Windows.Forms.MenuItem();
			this.menuItemClear = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemInstrumentManager = new System.Windows.Forms.MenuItem();
			this.menuItemCallMonitor = new System.Windows.Forms.MenuItem();
			this.menuItemNotepad = new System.Windows.Forms.MenuItem();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemAttributeExplorer = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemTalkerListenerHelp = new System.Windows.Forms.MenuItem();
			this.menuItemCustomerSupport = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.toolTipGeneric = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxWrite = new System.Windows.Forms.PictureBox();
			this.contextMenuWrite = new System.Windows.Forms.ContextMenu();
			this.menuItemWrite = new System.Windows.Forms.MenuItem();
			this.pictureBoxRead = new System.Windows.Forms.PictureBox();
			this.contextMenuRead = new System.Windows.Forms.ContextMenu();
			this.menuItemRead = new System.Windows.Forms.MenuItem();
			this.pictureBoxQuery = new System.Windows.Forms.PictureBox();
			this.contextMenuQuery = new System.Windows.Forms.ContextMenu();
			this.menuItemQuery = new System.Windows.Forms.MenuItem();
			this.pictureBoxRun = new System.Windows.Forms.PictureBox();
			this.contextMenuRun = new System.Windows.Forms.ContextMenu();
			this.menuItemRun = new System.Windows.Forms.MenuItem();
			this.pictureBoxLoop = new System.Windows.Forms.PictureBox();
			this.contextMenuLoop = new System.Windows.Forms.ContextMenu();
			this.menuItemLoop = new System.Windows.Forms.MenuItem();
			this.pictureBoxSingleStep = new System.Windows.Forms.PictureBox();
			this.contextMenuSingleStep = new System.Windows.Forms.ContextMenu();
			this.menuItemSingleStep = new System.Windows.Forms.MenuItem();
			this.pictureBoxReset = new System.Windows.Forms.PictureBox();
			this.contextMenuReset = new System.Windows.Forms.ContextMenu();
			this.menuItemReset = new System.Windows.Forms.MenuItem();
			this.pictureBoxUpdate = new System.Windows.Forms.PictureBox();
			this.contextMenuUpdate = new System.Windows.Forms.ContextMenu();
			this.menuItemUpdate = new System.Windows.Forms.MenuItem();
			this.labelWrite = new System.Windows.Forms.Label();
			this.labelRead = new System.Windows.Forms.Label();
			this.labelQuery = new System.Windows.Forms.Label();
			this.labelRun = new System.Windows.Forms.Label();
			this.labelStep = new System.Windows.Forms.Label();
			this.labelLoop = new System.Windows.Forms.Label();
			this.labelUpdate = new System.Windows.Forms.Label();
			this.labelReset = new System.Windows.Forms.Label();
			this.imageListForButtons = new System.Windows.Forms.ImageList(this.components);
			this.imageListResource = new System.Windows.Forms.ImageList(this.components);
			this.labelCommandHistory = new System.Windows.Forms.Label();
			this.labelReadOut = new System.Windows.Forms.Label();
			this.labelDisplayAs = new System.Windows.Forms.Label();
			this.buttonHexASCII = new System.Windows.Forms.RadioButton();
			this.buttonASCIIOnly = new System.Windows.Forms.RadioButton();
			this.labelCommand = new System.Windows.Forms.Label();
			this.panelWriteReadQuery = new System.Windows.Forms.Panel();
			this.panelRunSingleStepLoop = new System.Windows.Forms.Panel();
			this.panelUpdateReset = new System.Windows.Forms.Panel();
			this.panelDisplayAs = new System.Windows.Forms.Panel();
			this.labelHexEntry = new System.Windows.Forms.Label();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWrite)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRead)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxQuery)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRun)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSingleStep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxReset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxUpdate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBoxHexEntry
			// 
			this.checkBoxHexEntry.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.checkBoxHexEntry.Font = new System.Drawing.Font("Arial", 10F);
			this.checkBoxHexEntry.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.checkBoxHexEntry.Location = new System.Drawing.Point(552, 72);
			this.checkBoxHexEntry.Name = "checkBoxHexEntry";
			this.checkBoxHexEntry.Size = new System.Drawing.Size(16, 25);
			this.checkBoxHexEntry.TabIndex = 4;
			this.checkBoxHexEntry.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.checkBoxHexEntry.UseVisualStyleBackColor = false;
			this.checkBoxHexEntry.CheckedChanged += new System.EventHandler(this.checkBoxHexEntry_CheckedChanged);
			// 
			// textBoxCommand
			// 
			this.textBoxCommand.BackColor = System.Drawing.Color.White;
			this.textBoxCommand.ContextMenu = this.contextMenuTextBox;
			this.textBoxCommand.Font = new System.Drawing.Font("Arial", 10F);
			this.textBoxCommand.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
			this.textBoxCommand.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.textBoxCommand.Location = new System.Drawing.Point(272, 24);
			this.textBoxCommand.Name = "textBoxCommand";
			this.textBoxCommand.Size = new System.Drawing.Size(352, 23);
			this.textBoxCommand.TabIndex = 0;
			this.textBoxCommand.Text = "*IDN?";
			this.textBoxCommand.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxCommand_KeyUp);
			this.textBoxCommand.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCommand_KeyPress);
			// 
			// textBoxLastUpdateTime
			// 
			this.textBoxLastUpdateTime.BackColor = System.Drawing.Color.Gainsboro;
			this.textBoxLastUpdateTime.ContextMenu = this.contextMenuTextBox;
			this.textBoxLastUpdateTime.Enabled = false;
			this.textBoxLastUpdateTime.Font = new System.Drawing.Font("Arial", 10F);
			this.textBoxLastUpdateTime.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
			this.textBoxLastUpdateTime.Location = new System.Drawing.Point(8, 232);
			this.textBoxLastUpdateTime.Name = "textBoxLastUpdateTime";
			this.textBoxLastUpdateTime.ReadOnly = true;
			this.textBoxLastUpdateTime.Size = new System.Drawing.Size(256, 23);
			this.textBoxLastUpdateTime.TabIndex = 0;
			// 
			// textBoxLoopCount
			// 
			this.textBoxLoopCount.BackColor = System.Drawing.Color.LightGray;
			this.textBoxLoopCount.ContextMenu = this.contextMenuTextBox;
			this.textBoxLoopCount.Enabled = false;
			this.textBoxLoopCount.Font = new System.Drawing.Font("Arial", 10F);
			this.textBoxLoopCount.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
			this.textBoxLoopCount.Location = new System.Drawing.Point(272, 232);
			this.textBoxLoopCount.Name = "textBoxLoopCount";
			this.textBoxLoopCount.ReadOnly = true;
			this.textBoxLoopCount.Size = new System.Drawing.Size(352, 23);
			this.textBoxLoopCount.TabIndex = 1;
			// 
			// labelInstruments
			// 
			this.labelInstruments.BackColor = System.Drawing.Color.Transparent;
			this.labelInstruments.Font = new System.Drawing.Font("Arial", 10F);
			this.labelInstruments.ForeColor = System.Drawing.Color.White;
			this.labelInstruments.Location = new System.Drawing.Point(8, 0);
			this.labelInstruments.Name = "labelInstruments";
			this.labelInstruments.Size = new System.Drawing.Size(80, 22);
			this.labelInstruments.TabIndex = 5;
			this.labelInstruments.Text = "Instruments";
			this.labelInstruments.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemFile,
																					 this.menuItemEdit,
																					 this.menuItemTools,
																					 this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemNew,
																						 this.menuItemOpen,
																						 this.menuItemSaveScript,
																						 this.menuItemPrint,
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 0;
			this.menuItemNew.Text = "&New Script...";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// menuItemOpen
			// 
			this.menuItemOpen.Index = 1;
			this.menuItemOpen.Text = "&Open Script...";
			this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
			// 
			// menuItemSaveScript
			// 
			this.menuItemSaveScript.Index = 2;
			this.menuItemSaveScript.Text = "&Save Script...";
			this.menuItemSaveScript.Click += new System.EventHandler(this.menuItemSaveScript_Click);
			// 
			// menuItemPrint
			// 
			this.menuItemPrint.Index = 3;
			this.menuItemPrint.Text = "&Print...";
			this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 4;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemCopy,
																						 this.menuItemCopyCommandData,
																						 this.menuItemCopyCommand,
																						 this.menuItemCopySelected,
																						 this.menuItemClear});
			this.menuItemEdit.Text = "&Edit";
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 0;
			this.menuItemCopy.Text = "Copy &All                              Ctrl+A";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemCopyCommandData
			// 
			this.menuItemCopyCommandData.Index = 1;
			this.menuItemCopyCommandData.Text = "Copy Commands && &Data    Ctrl+D";
			this.menuItemCopyCommandData.Click += new System.EventHandler(this.menuItemCopyCommandData_Click);
			// 
			// menuItemCopyCommand
			// 
			this.menuItemCopyCommand.Index = 2;
			this.menuItemCopyCommand.Text = "Copy &Commands Only        Ctrl+C";
			this.menuItemCopyCommand.Click += new System.EventHandler(this.menuItemCopyCommand_Click);
			// 
			// menuItemCopySelected
			// 
			this.menuItemCopySelected.Index = 3;
			this.menuItemCopySelected.Text = "Copy &Selected                    Ctrl+S";
			this.menuItemCopySelected.Click += new System.EventHandler(this.menuItemCopySelected_Click);
			// 
			// menuItemClear
			// 
			this.menuItemClear.Index = 4;
			this.menuItemClear.Text = "Clea&r                                   Del";
			this.menuItemClear.Click += new System.EventHandler(this.menuItemClear_Click);
			// 
			// menuItemTools
			// 
			this.menuItemTools.Index = 2;
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemInstrumentManager,
																						  this.menuItemCallMonitor,
																						  this.menuItemNotepad,
																						  this.menuItemOptions,
																						  this.menuItemAttributeExplorer});
			this.menuItemTools.Text = "&Tools";
			this.menuItemTools.Popup += new System.EventHandler(this.menuItemTools_Popup);
			// 
			// menuItemInstrumentManager
			// 
			this.menuItemInstrumentManager.Index = 0;
			this.menuItemInstrumentManager.Text = "&Instrument Manager";
			this.menuItemInstrumentManager.Click += new System.EventHandler(this.menuItemInstrumentManager_Click);
			// 
			// menuItemCallMonitor
			// 
			this.menuItemCallMonitor.Index = 1;
			this.menuItemCallMonitor.Text = "&Call Monitor";
			this.menuItemCallMonitor.Click += new System.EventHandler(this.menuItemCallMonitor_Click);
			// 
			// menuItemNotepad
			// 
			this.menuItemNotepad.Index = 2;
			this.menuItemNotepad.Text = "&Notepad...";
			this.menuItemNotepad.Click += new System.EventHandler(this.menuItemNotepad_Click);
			// 
			// menuItemOptions
			// 
			this.menuItemOptions.Index = 3;
			this.menuItemOptions.Text = "&Options...";
			this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
			// 
			// menuItemAttributeExplorer
			// 
			this.menuItemAttributeExplorer.Enabled = false;
			this.menuItemAttributeExplorer.Index = 4;
			this.menuItemAttributeExplorer.Text = "&AttributeExplorer...";
			this.menuItemAttributeExplorer.Click += new System.EventHandler(this.menuItemAttributeExplorer_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 3;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemTalkerListenerHelp,
																						 this.menuItemCustomerSupport,
																						 this.menuItemAbout});
			this.menuItemHelp.Text = "&Help";
			// 
			// menuItemTalkerListenerHelp
			// 
			this.menuItemTalkerListenerHelp.Index = 0;
			this.menuItemTalkerListenerHelp.Text = "Talker Listener &Help";
			this.menuItemTalkerListenerHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItemCustomerSupport
			// 
			this.menuItemCustomerSupport.Index = 1;
			this.menuItemCustomerSupport.Text = "&Customer Support";
			this.menuItemCustomerSupport.Click += new System.EventHandler(this.menuItemCustomerSupport_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 2;
			this.menuItemAbout.Text = "&About Talker Listener...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// pictureBoxWrite
			// 
			this.pictureBoxWrite.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.pictureBoxWrite.ContextMenu = this.contextMenuWrite;
			this.pictureBoxWrite.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxWrite.Image")));
			this.pictureBoxWrite.Location = new System.Drawing.Point(280, 72);
			this.pictureBoxWrite.Name = "pictureBoxWrite";
			this.pictureBoxWrite.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxWrite.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxWrite.TabIndex = 13;
			this.pictureBoxWrite.TabStop = false;
			this.pictureBoxWrite.Click += new System.EventHandler(this.pictureBoxWrite_Click);
			this.pictureBoxWrite.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxWrite_MouseDown);
			this.pictureBoxWrite.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxWrite_MouseUp);
			// 
			// contextMenuWrite
			// 
			this.contextMenuWrite.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemWrite});
			// 
			// menuItemWrite
			// 
			this.menuItemWrite.Index = 0;
			this.menuItemWrite.Text = "What\'s This?";
			this.menuItemWrite.Click += new System.EventHandler(this.menuItemWrite_Click);
			// 
			// pictureBoxRead
			// 
			this.pictureBoxRead.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.pictureBoxRead.ContextMenu = this.contextMenuRead;
			this.pictureBoxRead.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRead.Image")));
			this.pictureBoxRead.Location = new System.Drawing.Point(352, 72);
			this.pictureBoxRead.Name = "pictureBoxRead";
			this.pictureBoxRead.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxRead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxRead.TabIndex = 14;
			this.pictureBoxRead.TabStop = false;
			this.pictureBoxRead.Click += new System.EventHandler(this.pictureBoxRead_Click);
			this.pictureBoxRead.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRead_MouseDown);
			this.pictureBoxRead.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRead_MouseUp);
			// 
			// contextMenuRead
			// 
			this.contextMenuRead.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItemRead});
			// 
			// menuItemRead
			// 
			this.menuItemRead.Index = 0;
			this.menuItemRead.Text = "What\'s This?";
			this.menuItemRead.Click += new System.EventHandler(this.menuItemRead_Click);
			// 
			// pictureBoxQuery
			// 
			this.pictureBoxQuery.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.pictureBoxQuery.ContextMenu = this.contextMenuQuery;
			this.pictureBoxQuery.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQuery.Image")));
			this.pictureBoxQuery.Location = new System.Drawing.Point(424, 72);
			this.pictureBoxQuery.Name = "pictureBoxQuery";
			this.pictureBoxQuery.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxQuery.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxQuery.TabIndex = 15;
			this.pictureBoxQuery.TabStop = false;
			this.pictureBoxQuery.Click += new System.EventHandler(this.pictureBoxQuery_Click);
			this.pictureBoxQuery.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxQuery_MouseDown);
			this.pictureBoxQuery.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxQuery_MouseUp);
			// 
			// contextMenuQuery
			// 
			this.contextMenuQuery.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemQuery});
			// 
			// menuItemQuery
			// 
			this.menuItemQuery.Index = 0;
			this.menuItemQuery.Text = "What\'s This?";
			this.menuItemQuery.Click += new System.EventHandler(this.menuItemQuery_Click);
			// 
			// pictureBoxRun
			// 
			this.pictureBoxRun.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.pictureBoxRun.ContextMenu = this.contextMenuRun;
			this.pictureBoxRun.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRun.Image")));
			this.pictureBoxRun.Location = new System.Drawing.Point(280, 280);
			this.pictureBoxRun.Name = "pictureBoxRun";
			this.pictureBoxRun.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxRun.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxRun.TabIndex = 16;
			this.pictureBoxRun.TabStop = false;
			this.pictureBoxRun.Click += new System.EventHandler(this.pictureBoxRun_Click);
			this.pictureBoxRun.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRun_MouseDown);
			this.pictureBoxRun.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRun_MouseUp);
			// 
			// contextMenuRun
			// 
			this.contextMenuRun.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemRun});
			// 
			// menuItemRun
			// 
			this.menuItemRun.Index = 0;
			this.menuItemRun.Text = "What\'s This?";
			this.menuItemRun.Click += new System.EventHandler(this.menuItemRun_Click);
			// 
			// pictureBoxLoop
			// 
			this.pictureBoxLoop.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.pictureBoxLoop.ContextMenu = this.contextMenuLoop;
			this.pictureBoxLoop.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLoop.Image")));
			this.pictureBoxLoop.Location = new System.Drawing.Point(424, 280);
			this.pictureBoxLoop.Name = "pictureBoxLoop";
			this.pictureBoxLoop.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxLoop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxLoop.TabIndex = 17;
			this.pictureBoxLoop.TabStop = false;
			this.pictureBoxLoop.Click += new System.EventHandler(this.pictureBoxLoop_Click);
			this.pictureBoxLoop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxLoop_MouseDown);
			this.pictureBoxLoop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxLoop_MouseUp);
			// 
			// contextMenuLoop
			// 
			this.contextMenuLoop.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItemLoop});
			// 
			// menuItemLoop
			// 
			this.menuItemLoop.Index = 0;
			this.menuItemLoop.Text = "What\'s This?";
			this.menuItemLoop.Click += new System.EventHandler(this.menuItemLoop_Click);
			// 
			// pictureBoxSingleStep
			// 
			this.pictureBoxSingleStep.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.pictureBoxSingleStep.ContextMenu = this.contextMenuSingleStep;
			this.pictureBoxSingleStep.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSingleStep.Image")));
			this.pictureBoxSingleStep.Location = new System.Drawing.Point(352, 280);
			this.pictureBoxSingleStep.Name = "pictureBoxSingleStep";
			this.pictureBoxSingleStep.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxSingleStep.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxSingleStep.TabIndex = 18;
			this.pictureBoxSingleStep.TabStop = false;
			this.pictureBoxSingleStep.Click += new System.EventHandler(this.pictureBoxSingleStep_Click);
			this.pictureBoxSingleStep.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxSingleStep_MouseDown);
			this.pictureBoxSingleStep.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxSingleStep_MouseUp);
			// 
			// contextMenuSingleStep
			// 
			this.contextMenuSingleStep.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuItemSingleStep});
			// 
			// menuItemSingleStep
			// 
			this.menuItemSingleStep.Index = 0;
			this.menuItemSingleStep.Text = "What\'s This?";
			this.menuItemSingleStep.Click += new System.EventHandler(this.menuItemSingleStep_Click);
			// 
			// pictureBoxReset
			// 
			this.pictureBoxReset.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.pictureBoxReset.ContextMenu = this.contextMenuReset;
			this.pictureBoxReset.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxReset.Image")));
			this.pictureBoxReset.Location = new System.Drawing.Point(136, 280);
			this.pictureBoxReset.Name = "pictureBoxReset";
			this.pictureBoxReset.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxReset.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxReset.TabIndex = 20;
			this.pictureBoxReset.TabStop = false;
			this.pictureBoxReset.Click += new System.EventHandler(this.pictureBoxReset_Click);
			this.pictureBoxReset.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReset_MouseDown);
			this.pictureBoxReset.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReset_MouseUp);
			// 
			// contextMenuReset
			// 
			this.contextMenuReset.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemReset});
			// 
			// menuItemReset
			// 
			this.menuItemReset.Index = 0;
			this.menuItemReset.Text = "What\'s This?";
			this.menuItemReset.Click += new System.EventHandler(this.menuItemReset_Click);
			// 
			// pictureBoxUpdate
			// 
			this.pictureBoxUpdate.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.pictureBoxUpdate.ContextMenu = this.contextMenuUpdate;
			this.pictureBoxUpdate.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxUpdate.Image")));
			this.pictureBoxUpdate.Location = new System.Drawing.Point(16, 280);
			this.pictureBoxUpdate.Name = "pictureBoxUpdate";
			this.pictureBoxUpdate.Size = new System.Drawing.Size(50, 24);
			this.pictureBoxUpdate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxUpdate.TabIndex = 21;
			this.pictureBoxUpdate.TabStop = false;
			this.pictureBoxUpdate.Click += new System.EventHandler(this.pictureBoxUpdate_Click);
			this.pictureBoxUpdate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxUpdate_MouseDown);
			this.pictureBoxUpdate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxUpdate_MouseUp);
			// 
			// contextMenuUpdate
			// 
			this.contextMenuUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemUpdate});
			// 
			// menuItemUpdate
			// 
			this.menuItemUpdate.Index = 0;
			this.menuItemUpdate.Text = "What\'s This?";
			this.menuItemUpdate.Click += new System.EventHandler(this.menuItemUpdate_Click);
			// 
			// labelWrite
			// 
			this.labelWrite.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.labelWrite.Font = new System.Drawing.Font("Arial", 10F);
			this.labelWrite.ForeColor = System.Drawing.Color.White;
			this.labelWrite.Location = new System.Drawing.Point(285, 56);
			this.labelWrite.Name = "labelWrite";
			this.labelWrite.Size = new System.Drawing.Size(40, 16);
			this.labelWrite.TabIndex = 18;
			this.labelWrite.Text = "Write";
			this.labelWrite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelRead
			// 
			this.labelRead.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.labelRead.Font = new System.Drawing.Font("Arial", 10F);
			this.labelRead.ForeColor = System.Drawing.Color.White;
			this.labelRead.Location = new System.Drawing.Point(357, 56);
			this.labelRead.Name = "labelRead";
			this.labelRead.Size = new System.Drawing.Size(40, 16);
			this.labelRead.TabIndex = 19;
			this.labelRead.Text = "Read";
			this.labelRead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelQuery
			// 
			this.labelQuery.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.labelQuery.Font = new System.Drawing.Font("Arial", 10F);
			this.labelQuery.ForeColor = System.Drawing.Color.White;
			this.labelQuery.Location = new System.Drawing.Point(424, 56);
			this.labelQuery.Name = "labelQuery";
			this.labelQuery.Size = new System.Drawing.Size(48, 16);
			this.labelQuery.TabIndex = 20;
			this.labelQuery.Text = "Query";
			this.labelQuery.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelRun
			// 
			this.labelRun.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.labelRun.Font = new System.Drawing.Font("Arial", 10F);
			this.labelRun.ForeColor = System.Drawing.Color.White;
			this.labelRun.Location = new System.Drawing.Point(289, 264);
			this.labelRun.Name = "labelRun";
			this.labelRun.Size = new System.Drawing.Size(32, 16);
			this.labelRun.TabIndex = 24;
			this.labelRun.Text = "Run";
			this.labelRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelStep
			// 
			this.labelStep.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.labelStep.Font = new System.Drawing.Font("Arial", 10F);
			this.labelStep.ForeColor = System.Drawing.Color.White;
			this.labelStep.Location = new System.Drawing.Point(337, 264);
			this.labelStep.Name = "labelStep";
			this.labelStep.Size = new System.Drawing.Size(80, 16);
			this.labelStep.TabIndex = 25;
			this.labelStep.Text = "Single Step";
			this.labelStep.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelLoop
			// 
			this.labelLoop.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.labelLoop.Font = new System.Drawing.Font("Arial", 10F);
			this.labelLoop.ForeColor = System.Drawing.Color.White;
			this.labelLoop.Location = new System.Drawing.Point(432, 264);
			this.labelLoop.Name = "labelLoop";
			this.labelLoop.Size = new System.Drawing.Size(40, 16);
			this.labelLoop.TabIndex = 26;
			this.labelLoop.Text = "Loop";
			this.labelLoop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelUpdate
			// 
			this.labelUpdate.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.labelUpdate.Font = new System.Drawing.Font("Arial", 10F);
			this.labelUpdate.ForeColor = System.Drawing.Color.White;
			this.labelUpdate.Location = new System.Drawing.Point(16, 264);
			this.labelUpdate.Name = "labelUpdate";
			this.labelUpdate.Size = new System.Drawing.Size(51, 16);
			this.labelUpdate.TabIndex = 22;
			this.labelUpdate.Text = "Update";
			this.labelUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelReset
			// 
			this.labelReset.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.labelReset.Font = new System.Drawing.Font("Arial", 10F);
			this.labelReset.ForeColor = System.Drawing.Color.White;
			this.labelReset.Location = new System.Drawing.Point(88, 264);
			this.labelReset.Name = "labelReset";
			this.labelReset.Size = new System.Drawing.Size(147, 16);
			this.labelReset.TabIndex = 23;
			this.labelReset.Text = "Reset Communications";
			this.labelReset.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// imageListForButtons
			// 
			this.imageListForButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForButtons.ImageStream")));
			this.imageListForButtons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListForButtons.Images.SetKeyName(0, "");
			this.imageListForButtons.Images.SetKeyName(1, "");
			this.imageListForButtons.Images.SetKeyName(2, "");
			this.imageListForButtons.Images.SetKeyName(3, "");
			this.imageListForButtons.Images.SetKeyName(4, "");
			this.imageListForButtons.Images.SetKeyName(5, "");
			// 
			// imageListResource
			// 
			this.imageListResource.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListResource.ImageStream")));
			this.imageListResource.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListResource.Images.SetKeyName(0, "");
			this.imageListResource.Images.SetKeyName(1, "");
			this.imageListResource.Images.SetKeyName(2, "");
			this.imageListResource.Images.SetKeyName(3, "");
			this.imageListResource.Images.SetKeyName(4, "");
			this.imageListResource.Images.SetKeyName(5, "");
			this.imageListResource.Images.SetKeyName(6, "");
			this.imageListResource.Images.SetKeyName(7, "");
			this.imageListResource.Images.SetKeyName(8, "");
			// 
			// labelCommandHistory
			// 
			this.labelCommandHistory.BackColor = System.Drawing.Color.Transparent;
			this.labelCommandHistory.Font = new System.Drawing.Font("Arial", 10F);
			this.labelCommandHistory.ForeColor = System.Drawing.Color.White;
			this.labelCommandHistory.Location = new System.Drawing.Point(272, 112);
			this.labelCommandHistory.Name = "labelCommandHistory";
			this.labelCommandHistory.Size = new System.Drawing.Size(168, 16);
			this.labelCommandHistory.TabIndex = 21;
			this.labelCommandHistory.Text = "Command / Script History";
			this.labelCommandHistory.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelReadOut
			// 
			this.labelReadOut.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(125)), ((System.Byte)(179)));
			this.labelReadOut.Font = new System.Drawing.Font("Arial", 10F);
			this.labelReadOut.ForeColor = System.Drawing.Color.White;
			this.labelReadOut.Location = new System.Drawing.Point(8, 328);
			this.labelReadOut.Name = "labelReadOut";
			this.labelReadOut.Size = new System.Drawing.Size(160, 22);
			this.labelReadOut.TabIndex = 27;
			this.labelReadOut.Text = "Talker Listener Readout:";
			this.labelReadOut.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelDisplayAs
			// 
			this.labelDisplayAs.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(125)), ((System.Byte)(179)));
			this.labelDisplayAs.Font = new System.Drawing.Font("Arial", 10F);
			this.labelDisplayAs.ForeColor = System.Drawing.Color.White;
			this.labelDisplayAs.Location = new System.Drawing.Point(304, 328);
			this.labelDisplayAs.Name = "labelDisplayAs";
			this.labelDisplayAs.Size = new System.Drawing.Size(80, 22);
			this.labelDisplayAs.TabIndex = 13;
			this.labelDisplayAs.Text = "Display As:";
			this.labelDisplayAs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonHexASCII
			// 
			this.buttonHexASCII.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(125)), ((System.Byte)(179)));
			this.buttonHexASCII.Font = new System.Drawing.Font("Arial", 10F);
			this.buttonHexASCII.ForeColor = System.Drawing.Color.White;
			this.buttonHexASCII.Location = new System.Drawing.Point(496, 328);
			this.buttonHexASCII.Name = "buttonHexASCII";
			this.buttonHexASCII.Size = new System.Drawing.Size(120, 22);
			this.buttonHexASCII.TabIndex = 15;
			this.buttonHexASCII.Text = "Hex and ASCII";
			this.buttonHexASCII.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.buttonHexASCII.UseVisualStyleBackColor = false;
			this.buttonHexASCII.Click += new System.EventHandler(this.buttonHexASCII_Click);
			// 
			// buttonASCIIOnly
			// 
			this.buttonASCIIOnly.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(125)), ((System.Byte)(179)));
			this.buttonASCIIOnly.Checked = true;
			this.buttonASCIIOnly.Font = new System.Drawing.Font("Arial", 10F);
			this.buttonASCIIOnly.ForeColor = System.Drawing.Color.White;
			this.buttonASCIIOnly.Location = new System.Drawing.Point(392, 328);
			this.buttonASCIIOnly.Name = "buttonASCIIOnly";
			this.buttonASCIIOnly.Size = new System.Drawing.Size(96, 22);
			this.buttonASCIIOnly.TabIndex = 14;
			this.buttonASCIIOnly.TabStop = true;
			this.buttonASCIIOnly.Text = "ASCII Only";
			this.buttonASCIIOnly.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.buttonASCIIOnly.UseVisualStyleBackColor = false;
			this.buttonASCIIOnly.Click += new System.EventHandler(this.buttonASCIIOnly_Click);
			// 
			// labelCommand
			// 
			this.labelCommand.BackColor = System.Drawing.Color.Transparent;
			this.labelCommand.Font = new System.Drawing.Font("Arial", 10F);
			this.labelCommand.ForeColor = System.Drawing.Color.White;
			this.labelCommand.Location = new System.Drawing.Point(272, 0);
			this.labelCommand.Name = "labelCommand";
			this.labelCommand.Size = new System.Drawing.Size(164, 22);
			this.labelCommand.TabIndex = 16;
			this.labelCommand.Text = "Enter Command or Script";
			this.labelCommand.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panelWriteReadQuery
			// 
			this.panelWriteReadQuery.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.panelWriteReadQuery.Font = new System.Drawing.Font("Arial", 10F);
			this.panelWriteReadQuery.Location = new System.Drawing.Point(272, 48);
			this.panelWriteReadQuery.Name = "panelWriteReadQuery";
			this.panelWriteReadQuery.Size = new System.Drawing.Size(352, 56);
			this.panelWriteReadQuery.TabIndex = 3;
			// 
			// panelRunSingleStepLoop
			// 
			this.panelRunSingleStepLoop.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.panelRunSingleStepLoop.Font = new System.Drawing.Font("Arial", 10F);
			this.panelRunSingleStepLoop.Location = new System.Drawing.Point(272, 256);
			this.panelRunSingleStepLoop.Name = "panelRunSingleStepLoop";
			this.panelRunSingleStepLoop.Size = new System.Drawing.Size(352, 56);
			this.panelRunSingleStepLoop.TabIndex = 8;
			// 
			// panelUpdateReset
			// 
			this.panelUpdateReset.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(109)), ((System.Byte)(127)), ((System.Byte)(179)));
			this.panelUpdateReset.Font = new System.Drawing.Font("Arial", 10F);
			this.panelUpdateReset.Location = new System.Drawing.Point(8, 256);
			this.panelUpdateReset.Name = "panelUpdateReset";
			this.panelUpdateReset.Size = new System.Drawing.Size(256, 56);
			this.panelUpdateReset.TabIndex = 11;
			// 
			// panelDisplayAs
			// 
			this.panelDisplayAs.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(125)), ((System.Byte)(179)));
			this.panelDisplayAs.Font = new System.Drawing.Font("Arial", 10F);
			this.panelDisplayAs.Location = new System.Drawing.Point(8, 320);
			this.panelDisplayAs.Name = "panelDisplayAs";
			this.panelDisplayAs.Size = new System.Drawing.Size(616, 32);
			this.panelDisplayAs.TabIndex = 43;
			// 
			// labelHexEntry
			// 
			this.labelHexEntry.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.labelHexEntry.Font = new System.Drawing.Font("Arial", 10F);
			this.labelHexEntry.ForeColor = System.Drawing.Color.White;
			this.labelHexEntry.Location = new System.Drawing.Point(496, 56);
			this.labelHexEntry.Name = "labelHexEntry";
			this.labelHexEntry.Size = new System.Drawing.Size(120, 16);
			this.labelHexEntry.TabIndex = 17;
			this.labelHexEntry.Text = "Hex Entry Enabled";
			this.labelHexEntry.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// statusBar
			// 
			this.statusBar.Font = new System.Drawing.Font("Arial", 10F);
			this.statusBar.Location = new System.Drawing.Point(0, 532);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusBarPanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(634, 22);
			this.statusBar.TabIndex = 45;
			this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
			// 
			// statusBarPanel
			// 
			this.statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
			this.statusBarPanel.Name = "statusBarPanel";
			this.statusBarPanel.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.statusBarPanel.Width = 617;
			// 
			// treeViewCommandHistory
			// 
			this.treeViewCommandHistory.AllowDrop = true;
			this.treeViewCommandHistory.BackColor = System.Drawing.Color.White;
			this.treeViewCommandHistory.Font = new System.Drawing.Font("Arial", 10F);
			this.treeViewCommandHistory.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
			this.treeViewCommandHistory.FullRowSelect = true;
			this.treeViewCommandHistory.HideSelection = false;
			this.treeViewCommandHistory.Location = new System.Drawing.Point(272, 131);
			this.treeViewCommandHistory.Name = "treeViewCommandHistory";
			this.treeViewCommandHistory.Size = new System.Drawing.Size(352, 104);
			this.treeViewCommandHistory.TabIndex = 5;
			this.treeViewCommandHistory.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewCommandHistory_DragDrop);
			this.treeViewCommandHistory.DoubleClick += new System.EventHandler(this.treeViewCommandHistory_DoubleClick);
			this.treeViewCommandHistory.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCommandHistory_AfterSelect);
			this.treeViewCommandHistory.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewCommandHistory_DragEnter);
			this.treeViewCommandHistory.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewCommandHistory_KeyUp);
			this.treeViewCommandHistory.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewCommandHistory_ItemDrag);
			// 
			// listViewInstrumentList
			// 
			this.listViewInstrumentList.BackColor = System.Drawing.Color.White;
			this.listViewInstrumentList.Font = new System.Drawing.Font("Arial", 10F);
			this.listViewInstrumentList.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
			this.listViewInstrumentList.HideSelection = false;
			this.listViewInstrumentList.Location = new System.Drawing.Point(8, 24);
			this.listViewInstrumentList.MultiSelect = false;
			this.listViewInstrumentList.Name = "listViewInstrumentList";
			this.listViewInstrumentList.Size = new System.Drawing.Size(256, 208);
			this.listViewInstrumentList.SmallImageList = this.imageListResource;
			this.listViewInstrumentList.TabIndex = 9;
			this.listViewInstrumentList.UseCompatibleStateImageBehavior = false;
			this.listViewInstrumentList.View = System.Windows.Forms.View.SmallIcon;
			this.listViewInstrumentList.SelectedIndexChanged += new System.EventHandler(this.listViewInstrumentList_SelectedIndexChanged);
			this.listViewInstrumentList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewInstrumentList_KeyUp);
			this.listViewInstrumentList.MouseHover += new System.EventHandler(this.listViewInstrumentList_MouseHover);
			// 
			// listViewCallMonitor
			// 
			this.listViewCallMonitor.AllowColumnReorder = true;
			this.listViewCallMonitor.BackColor = System.Drawing.Color.White;
			this.listViewCallMonitor.Font = new System.Drawing.Font("Arial", 10F);
			this.listViewCallMonitor.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
			this.listViewCallMonitor.FullRowSelect = true;
			this.listViewCallMonitor.Location = new System.Drawing.Point(8, 352);
			this.listViewCallMonitor.Name = "listViewCallMonitor";
			this.listViewCallMonitor.Size = new System.Drawing.Size(616, 168);
			this.listViewCallMonitor.TabIndex = 12;
			this.listViewCallMonitor.UseCompatibleStateImageBehavior = false;
			this.listViewCallMonitor.View = System.Windows.Forms.View.Details;
			this.listViewCallMonitor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewCallMonitor_MouseUp);
			this.listViewCallMonitor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewCallMonitor_KeyUp);
			// 
			// TalkerListenerForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(634, 554);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.labelHexEntry);
			this.Controls.Add(this.labelCommand);
			this.Controls.Add(this.listViewCallMonitor);
			this.Controls.Add(this.labelCommandHistory);
			this.Controls.Add(this.listViewInstrumentList);
			this.Controls.Add(this.treeViewCommandHistory);
			this.Controls.Add(this.labelReset);
			this.Controls.Add(this.labelUpdate);
			this.Controls.Add(this.labelLoop);
			this.Controls.Add(this.labelStep);
			this.Controls.Add(this.labelRun);
			this.Controls.Add(this.labelQuery);
			this.Controls.Add(this.labelRead);
			this.Controls.Add(this.labelWrite);
			this.Controls.Add(this.pictureBoxUpdate);
			this.Controls.Add(this.pictureBoxReset);
			this.Controls.Add(this.pictureBoxSingleStep);
			this.Controls.Add(this.pictureBoxLoop);
			this.Controls.Add(this.pictureBoxRun);
			this.Controls.Add(this.pictureBoxQuery);
			this.Controls.Add(this.pictureBoxRead);
			this.Controls.Add(this.pictureBoxWrite);
			this.Controls.Add(this.labelInstruments);
			this.Controls.Add(this.checkBoxHexEntry);
			this.Controls.Add(this.textBoxCommand);
			this.Controls.Add(this.textBoxLastUpdateTime);
			this.Controls.Add(this.textBoxLoopCount);
			this.Controls.Add(this.labelReadOut);
			this.Controls.Add(this.labelDisplayAs);
			this.Controls.Add(this.buttonASCIIOnly);
			this.Controls.Add(this.buttonHexASCII);
			this.Controls.Add(this.panelWriteReadQuery);
			this.Controls.Add(this.panelRunSingleStepLoop);
			this.Controls.Add(this.panelUpdateReset);
			this.Controls.Add(this.panelDisplayAs);
			this.Font = new System.Drawing.Font("Arial", 8F);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "TalkerListenerForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "OpenChoice Talker Listener";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormCloseCleanup);
			this.Load += new System.EventHandler(this.TalkerListenerForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWrite)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRead)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxQuery)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRun)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSingleStep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxReset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxUpdate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The Windows Forms message loop and the file dialogs need a single-threaded apartment,
		/// which this attribute sets for Main. Only Args[0] is used; any further arguments are
		/// ignored.
		/// </summary>
		[STAThread]
		private static void Main(string[] Args)
		{
			if(Args.Length == 0)
			{
				System.Windows.Forms.Application.Run(new TalkerListenerForm());
			}
			else
			{
				System.Windows.Forms.Application.Run(new TalkerListenerForm(Args[0]));
			}
		}
		#endregion

		/// <summary>
		/// Runs on the form's Closing event and hands the same arguments to menuItemExit_Click, so
		/// closing the window and choosing Exit go through one handler.
		/// </summary>
		private void FormCloseCleanup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			menuItemExit_Click(sender, e);
		}

		/// <summary>
		/// Turns on user painting, double buffering and painting only in WM_PAINT once the form has
		/// loaded, so the form is drawn through an off-screen buffer.
		/// </summary>
		private void TalkerListenerForm_Load(System.Object sender, System.EventArgs e)
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		#region MENU_OPTIONS
		/// <summary>
		/// New Script does the same as Tools &gt; Notepad: it opens Notepad primed with the next
		/// numbered script headline.
		/// </summary>
		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			menuItemNotepad_Click(sender, e);
		}
		/// <summary>
		/// Each chosen file must start with a line that CUtility.IsValidScriptFile accepts;
		/// otherwise error E104 is shown and the file is skipped. For a valid file, the headline is
		/// everything after the first colon, so "Talker Listener Script: &lt;&lt;Script0&gt;&gt;"
		/// gives " &lt;&lt;Script0&gt;&gt;" with its leading space, and every later line, blank
		/// ones included, becomes a child node.
		/// </summary>
		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();

			openFileDialog1.DefaultExt = "doc";
			openFileDialog1.Filter = "Talker Listener Scripts (*.txt)|*.txt|All Files(*.*)|*.*" ;
			openFileDialog1.ShowDialog();
			// After Cancel, FileNames is empty, so the loop body does not run.
			if(openFileDialog1.FileNames.Length > 0)
			{
				foreach(string strFileName in openFileDialog1.FileNames)
				{
					System.IO.FileStream fs = new System.IO.FileStream(strFileName, System.IO.FileMode.Open);
					System.IO.StreamReader sr = new System.IO.StreamReader(fs);
					String strLineRead = sr.ReadLine();
					if(CUtility.IsValidScriptFile(strLineRead))
					{
						// IndexOf finds the first colon, and the Substring length counts every
						// character after it, so the rest of the line is kept whole even if it
						// contains more colons.
						int nLocation = strLineRead.IndexOf(":");
						string strHeadLine = strLineRead.Substring(nLocation + 1, strLineRead.Length - nLocation - 1);
						TreeNode myNode = new TreeNode(strHeadLine);
						// Peek returns -1 at the end of the stream, which ends the loop after the
						// last line has been added as a child.
						while(sr.Peek() >= 0)
						{
							strLineRead = sr.ReadLine();
							myNode.Nodes.Add(strLineRead);
						}
						treeViewCommandHistory.AddCommandToCommandHistory(myNode);
					}
					else
					{
						CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E104;
						DisplayStatus();
					}
					sr.Close();
					fs.Close();

					sr = null;
					fs = null;
				}
			}
			openFileDialog1 = null;
		}
		/// <summary>
		/// The file is created or overwritten, and the text from CopyCommandHistoryData is written
		/// to it; when that text is null or empty, the file is left empty.
		/// </summary>
		private void menuItemSaveScript_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveFileDialog1 = new SaveFileDialog();

			saveFileDialog1.Filter = "Talker Listener Scripts (*.txt)|*.txt";
			saveFileDialog1.FilterIndex = 2 ;
			saveFileDialog1.RestoreDirectory = true;

			if(saveFileDialog1.ShowDialog() == DialogResult.OK )
			{
				System.IO.FileStream fs = new System.IO.FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create);
				System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);

				//Display only the command root nodes 
				treeViewCommandHistory.m_bExecuteScript = false;
				// m_bExecuteScript is set back to true as soon as the text has been taken.
				string strCommand = treeViewCommandHistory.CopyCommandHistoryData();
				treeViewCommandHistory.m_bExecuteScript = true;
				if(strCommand != null && strCommand.Length != 0)
				{
					sw.Write(strCommand);
				}
				sw.Close();
				fs.Close();

				sw = null;
				fs = null;
			}
			saveFileDialog1 = null;
		}
		
		/// <summary>
		/// The Selection range is offered and preselected only when call monitor rows are selected.
		/// The range the user keeps decides whether CopySelected or CopyAll fills
		/// m_strCallMonitorData. If the copy returns false, nothing is printed; any exception is
		/// shown in a message box and reported as error E107.
		/// </summary>
		private void menuItemPrint_Click(object sender, System.EventArgs e)
		{
			PrintDialog printDialog = new PrintDialog();
			printDialog.PrinterSettings = new PrinterSettings();
			printDialog.Document = new PrintDocument();
			printDialog.Document.PrintPage +=new PrintPageEventHandler(this.PrintDocument_PrintPage);
			// Pages default to landscape, which gives a wider line for each call monitor row.
			printDialog.Document.DefaultPageSettings.Landscape = true;

			//You can only select to print currently selected items IF some items are selected
			//in the listview. 
			int nSelectedItems = listViewCallMonitor.SelectedIndices.Count; 
			if(nSelectedItems != 0)
			{
				printDialog.AllowSelection = true;
				printDialog.PrinterSettings.PrintRange = PrintRange.Selection;
			}

			if(printDialog.ShowDialog() != DialogResult.OK )
			{
				printDialog.Dispose();
				return;
			}
			try
			{
				m_strCallMonitorData = "";
				bool bEnable = false;
				if(printDialog.AllowSelection && printDialog.PrinterSettings.PrintRange == PrintRange.Selection)
				{
					bEnable = listViewCallMonitor.CopySelected(out m_strCallMonitorData);
				}
				else
				{
					bEnable = listViewCallMonitor.CopyAll(out m_strCallMonitorData);
				}
				if(bEnable == false)
				{
					printDialog.Dispose();
					return;
				}
				// Print raises PrintPage once per page until a handler sets HasMorePages to false,
				// and each page consumes part of m_strCallMonitorData.
				printDialog.Document.Print();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E107;
				DisplayStatus();
			}
			finally
			{
				printDialog.Dispose();
			}
		}
		
		private void PrintDocument_PrintPage(object sender, PrintPageEventArgs ev)
		{
			Font printFont = new Font("Arial", 10);
			float lineCounter = 0;
			float xPos = 0;
			float yPos = 0;
			int count = 0;
			xPos = ev.MarginBounds.Left;
			yPos = ev.MarginBounds.Top;
			string nextLine = null;
			lineCounter = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);
			string strCurrentDataForPrint = m_strCallMonitorData;
			// The count test comes first, so once the page is full GetLine is not called and the
			// next line stays in m_strCallMonitorData for the following page.
			while(count < lineCounter && ((nextLine = GetLine(strCurrentDataForPrint, out m_strCallMonitorData)) != null))
			{
				strCurrentDataForPrint = m_strCallMonitorData;
				yPos = ev.MarginBounds.Top + count * printFont.GetHeight(ev.Graphics);
				ev.Graphics.DrawString (nextLine, printFont, Brushes.Black, xPos,
					yPos, StringFormat.GenericDefault);
				count ++;
			}
			// A non-null nextLine means the loop stopped on the page limit rather than at the end
			// of the data, so another page is requested.
			if (nextLine != null)
			{
				ev.HasMorePages = true;
			}
			else
			{
				ev.HasMorePages = false;
			}
			printFont.Dispose();
		}

		/// <summary>
		/// Splits off the first line of strDataIn and returns the remainder through strDataOut. The
		/// returned line stops one character before the '\n', which drops the '\r' of a "\r\n"
		/// pair: "ab\r\ncd" has its '\n' at 3, so "ab" is returned and "cd" remains. Empty input
		/// returns null, which ends printing. Input with no '\n' returns an empty string and an
		/// empty remainder, so the next call returns null.
		/// </summary>
		private string GetLine(string strDataIn, out string strDataOut)
		{
			//USED BY PrintDocument_PrintPage
			string strDataOut1 = "";
			strDataOut = "";

			if(strDataIn.Length == 0)
				return null;

			int nSeparator = strDataIn.IndexOf('\n');
			if(nSeparator != -1)
			{
				strDataOut1 = strDataIn.Substring(0, nSeparator - 1);
				strDataOut =  strDataIn.Remove(0,nSeparator + 1);
			}

			return strDataOut1;
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// The five Edit menu items forward to the call monitor's own context-menu handlers, so
		/// both menus run the same copy and clear code.
		/// </summary>
		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			listViewCallMonitor.menuItemCallMonitorCopy_Click(sender, e);
		}
		private void menuItemCopyCommandData_Click(object sender, System.EventArgs e)
		{
			listViewCallMonitor.menuItemCallMonitorCopyCommandData_Click(sender, e);
		}
		private void menuItemCopyCommand_Click(object sender, System.EventArgs e)
		{
			listViewCallMonitor.menuItemCallMonitorCopyCommands_Click(sender, e);
		}
		private void menuItemCopySelected_Click(object sender, System.EventArgs e)
		{
			listViewCallMonitor.menuItemCallMonitorCopySelected_Click(sender, e);
		}
		private void menuItemClear_Click(object sender, System.EventArgs e)
		{
			listViewCallMonitor.menuItemCallMonitorClear_Click(sender, e);
		}

		/// <summary>
		/// Starts the program through the shell from the folder in strTekVisaPath, with a wait
		/// cursor while Start runs; if Start throws, the cursor is restored and a message box
		/// reports the failure.
		/// </summary>
		private void menuItemInstrumentManager_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.UseShellExecute = true;
			p.StartInfo.FileName = strTekVisaPath + "DalriVia.exe";
			try
			{
				this.Cursor = Cursors.WaitCursor;
				p.Start();
				this.Cursor = Cursors.Default;
			}
			catch
			{
				this.Cursor = Cursors.Default;
				MessageBox.Show("Could Not Start Instrument Manager");
				p = null;
			}
		}
		/// <summary>
		/// Same launch pattern as the Instrument Manager item, for the call monitor program.
		/// </summary>
		private void menuItemCallMonitor_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.UseShellExecute = true;
			p.StartInfo.FileName = strTekVisaPath + "CallMonitor.exe";
			try
			{
				this.Cursor = Cursors.WaitCursor;
				p.Start();
				this.Cursor = Cursors.Default;
			}
			catch
			{
				this.Cursor = Cursors.Default;
				MessageBox.Show("Could Not Start Call Monitor");
				p = null;
			}
		}
		/// <summary>
		/// Starts Notepad, finds its main window, restores it if it is minimized, brings it to the
		/// front and types a headline such as "Talker Listener Script: &lt;&lt;Script0&gt;&gt;"
		/// into it with SendKeys. The text after that colon is what menuItemOpen_Click uses as the
		/// history headline when the saved script is opened.
		/// </summary>
		private void menuItemNotepad_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = "notepad.exe";
			if(p.Start())
			{
				// Notepad's main window exists once it waits for input.
				p.WaitForInputIdle();
				int nProcessId = p.Id;
				string strCurrentProcName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
				Process[] AllProcesses = System.Diagnostics.Process.GetProcesses();

				if(AllProcesses.Length > 0)
				{
					for(int i = 0 ; i < AllProcesses.Length ; i++)
					{
						// Only the entry whose Id matches the started Notepad is used; its
						// MainWindowHandle is the window that is restored, raised and typed into.
						if(AllProcesses[i].Id.Equals(nProcessId))
						{
							IntPtr hwnd = AllProcesses[i].MainWindowHandle;

							//Make sure notepad window is not minimized
							if(IsIconic(hwnd))
							{
								ShowWindowAsync(hwnd, CTalkerListenerDefines.SW_RESTORE);
							}

							// The counter is read before it is incremented: with s_nScriptCount at
							// 2, the headline names <<Script2>> and the next script gets 3.
							string strHeadLine = "Talker Listener Script: <<Script" + s_nScriptCount.ToString() + ">>\n";
							s_nScriptCount = s_nScriptCount + 1;
							SetForegroundWindow(hwnd);
							// The half-second pause gives the foreground switch time to finish
							// before SendKeys, which types into whichever window has the focus.
							System.Threading.Thread.Sleep(500);
							System.Windows.Forms.SendKeys.Send(strHeadLine);
						}
					}
				}
			}
			p = null;
		}
		/// <summary>
		/// The options dialog gets a reference to this form, which holds the public option fields
		/// such as m_bAutoQueryOption; the dialog is disposed once it closes.
		/// </summary>
		private void menuItemOptions_Click(object sender, System.EventArgs e)
		{
			COptions objOptions = new COptions(this);
			objOptions.ShowDialog();
			objOptions.Dispose();
		}
		/// <summary>
		/// Reachable only after menuItemTools_Popup has enabled the item, which it does when the
		/// instrument session is open.
		/// </summary>
		private void menuItemAttributeExplorer_Click(object sender, System.EventArgs e)
		{
			AttributeExplorer objAttributeExplorer = new AttributeExplorer(this);
			objAttributeExplorer.ShowDialog();
			objAttributeExplorer.Dispose();
		}
		/// <summary>
		/// An empty keyword opens the help file without naming a topic.
		/// </summary>
		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			ShowHelp("");
		}
		private void menuItemTroubleshooting_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/References/Troubleshooting_.htm");
		}
		private void menuItemCustomerSupport_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/Introduction/Contacting_Zalrotor.htm");
		}
		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			CAboutForm aboutForm = new CAboutForm();
			aboutForm.ShowDialog();
			aboutForm.Dispose();
		}
		#endregion

		#region KEY_INTERCEPTS
		/// <summary>
		/// In hex mode, each printable key is tested against the text the box would hold after it.
		/// The key is refused through e.Handled when CUtility.ValidateHexData rejects that text.
		/// Control keys such as Backspace pass without a check, and outside hex mode no key is
		/// filtered.
		/// </summary>
		private void textBoxCommand_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(!m_bHexEntry)
			{
				base.OnKeyPress(e);
				return;
			}

			char keyChar = e.KeyChar;
			
			// only allow control chars (ex: back/del) or input that keeps valid hex data
			// in this text box
			if(! char.IsControl(keyChar)) 
			{ 
				// The candidate text replaces the current selection with the typed character, as
				// the text box would: text "4142" with selection start 1, length 2 and the key 'F'
				// gives "4" + "F" + "2" = "4F2".
				string strData = textBoxCommand.Text.Substring(0, textBoxCommand.SelectionStart) + 
					keyChar.ToString() +
					textBoxCommand.Text.Substring(textBoxCommand.SelectionStart + textBoxCommand.SelectionLength);

				//Toggle the error code from other errors to no errors. The idea is that when the
				//user enters a hex chracter, an easy way to clear the error is by typing a valid 
				//character.
				CTalkerListenerDefines.s_nErrorCode = 0; //error code for No Error
				if(!CUtility.ValidateHexData(strData))
				{
					e.Handled = true;
					CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E103;
				}
				// The status bar is redrawn after each printable key, so it turns green as soon as
				// a key passes the check.
				DisplayStatus();
			}

			base.OnKeyPress(e);
		}
		/// <summary>
		/// Runs after every key release, including arrow keys and F1. It first sets the Write, Read
		/// and Query gate from whether the box holds text, so emptying the box makes those buttons
		/// report E105.
		/// </summary>
		private void textBoxCommand_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{			
			if(textBoxCommand.Text.Length == 0)
			{
				SetReadWriteQueryButtons(false);
			}
			else
			{
				SetReadWriteQueryButtons(true);
			}

			if(e.KeyCode == Keys.F1)
			{
				ShowHelp("/How_To/Read,_Write,_or_Query_a_Command.htm");
			}
			else if(e.KeyValue == 13) //13 = return button
			{
				if(textBoxCommand.Text.Length != 0)
				{
					// Enter acts as a left click on Write, whichever button last pressed an image button.
					m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_LEFT;
					pictureBoxWrite_Click(sender, e);
				}
			}
		}
		/// <summary>
		/// Takes the selected resource name from the instrument list and passes it back to
		/// UpdateRMList, with a wait cursor while it runs. A click that DetermineMouseClick
		/// recorded as middle or right does nothing.
		/// </summary>
		private void pictureBoxUpdate_Click(object sender, System.EventArgs e)
		{
			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
			{
				this.Cursor = Cursors.WaitCursor;
				string strName;
				listViewInstrumentList.GetResourceName(out strName);
				listViewInstrumentList.UpdateRMList(strName);
				this.Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Same mouse-button gate and wait cursor as Update, around ResetConnections.
		/// </summary>
		private void pictureBoxReset_Click(object sender, System.EventArgs e)
		{
			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
			{
				this.Cursor = Cursors.WaitCursor;
				listViewInstrumentList.ResetConnections();
				this.Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Reports E105 and stops when the Write, Read and Query gate is off, whatever the mouse
		/// button. Otherwise it clears the error and redraws the status bar first. On a left click,
		/// the command text is added to the history before it is sent.
		/// </summary>
		private void pictureBoxWrite_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if(m_bEnableReadWriteQueryButtons == false)
			{
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E105;
				DisplayStatus();
				this.Cursor = Cursors.Default;
				return;
			}
			//Turn off the errorcode as soon as write button is clicked
			CTalkerListenerDefines.s_nErrorCode = 0;
			DisplayStatus();

			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
			{
				treeViewCommandHistory.AddOrInsertCommand(textBoxCommand.Text);
				string strCommand = textBoxCommand.Text;
				if(strCommand.Length != 0)
				{
					//The OptionsDialog that set the parameters(auto query, hex color, ascii color, timeout etc) 
					//can be accessed through the Tools Menu
					treeViewCommandHistory.m_bWriteorQuery = true;

					// The history's m_bWriteorQuery flag is true only while this one command is
					// handled, whether CheckForDelay takes it or it is sent, and is reset to false
					// afterwards.
					if(treeViewCommandHistory.CheckForDelay(strCommand) == false)
						treeViewCommandHistory.SendCommandWithCheckForAutoQuery(strCommand);

					treeViewCommandHistory.m_bWriteorQuery = false;
				}
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Same gate and error reset as Write; only a left click reaches Read on the history
		/// control.
		/// </summary>
		private void pictureBoxRead_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if(m_bEnableReadWriteQueryButtons == false)
			{
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E105;
				DisplayStatus();
				this.Cursor = Cursors.Default;
				return;
			}
			//Turn off the errorcode as soon as read button is clicked
			CTalkerListenerDefines.s_nErrorCode = 0;
			DisplayStatus();

			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
			{
				treeViewCommandHistory.Read();
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Query is Write followed by Read. The nested calls check the gate and the mouse button
		/// again, and with auto query on, the read is left to the write path.
		/// </summary>
		private void pictureBoxQuery_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if(m_bEnableReadWriteQueryButtons == false)
			{
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E105;
				DisplayStatus();
				this.Cursor = Cursors.Default;
				return;
			}
			//Turn off the errorcode as soon as query button is clicked
			CTalkerListenerDefines.s_nErrorCode = 0;
			DisplayStatus();
			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
			{
				pictureBoxWrite_Click(sender, e);
				
				//The OptionsDialog that set the parameters(auto query, hex color, ascii color, timeout etc) 
				//can be accessed through the Tools Menu
				//if AutoQuery is ON, dont call this function or if its ON then the function will 
				//get called twice. The write command has sent out  any error messages that may have resulted.
				if(m_bAutoQueryOption == false)
					pictureBoxRead_Click(sender, e);
			}

			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Only a left click is checked against the history gate, which reports E106 when it is
		/// off; after that the error is cleared before RunScript is called.
		/// </summary>
		private void pictureBoxRun_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
			{
				if(m_bEnableCommandHistoryButtons == false)
				{
					CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E106;
					DisplayStatus();
					this.Cursor = Cursors.Default;
					return;
				}
				//Turn off the errorcode as soon as run button is clicked
				CTalkerListenerDefines.s_nErrorCode = 0;
				DisplayStatus();
				treeViewCommandHistory.RunScript();
				this.Cursor = Cursors.Default;
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Same order as Run, ending in SingleStep.
		/// </summary>
		private void pictureBoxSingleStep_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
			{
				if(m_bEnableCommandHistoryButtons == false)
				{
					CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E106;
					DisplayStatus();
					this.Cursor = Cursors.Default;
					return;
				}
				//Turn off the errorcode as soon as single step button is clicked
				CTalkerListenerDefines.s_nErrorCode = 0;
				DisplayStatus();
				treeViewCommandHistory.SingleStep();
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Unlike Run and Single Step, Loop first needs a selected instrument and reports E101
		/// without one, even for a right click. It sets no wait cursor, and its history-gate error
		/// E106 applies only to left clicks.
		/// </summary>
		private void pictureBoxLoop_Click(object sender, System.EventArgs e)
		{
			if(0 < listViewInstrumentList.SelectedItems.Count)
			{
				if(m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
				{
					if(m_bEnableCommandHistoryButtons == false)
					{
						CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E106;
						DisplayStatus();
						return;
					}
					//Turn off the errorcode as soon as loop button is clicked
					CTalkerListenerDefines.s_nErrorCode = 0;
					DisplayStatus();
					treeViewCommandHistory.Loop();
				}
			}
			else
			{
				CTalkerListenerDefines.s_nErrorCode = (int)CTalkerListenerDefines.ErrorCodes.E101;
				DisplayStatus();
			}
		}
		#endregion 
		
		#region MOUSE_INTERCEPTS
		/// <summary>
		/// Each image button records the mouse button on both press and release, so the Click that
		/// follows sees the button just used; only the left button swaps in the pressed and
		/// released images.
		/// </summary>
		private void pictureBoxUpdate_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                // Update has its own pressed and released images; the other seven image buttons
                // share RWQ_BUTTON_DOWN and RWQ_BUTTON_UP.
                pictureBoxUpdate.Image = imageListForButtons.Images[CTalkerListenerDefines.UPDATE_BUTTON_DOWN];
            }
		}
		private void pictureBoxUpdate_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxUpdate.Image = imageListForButtons.Images[CTalkerListenerDefines.UPDATE_BUTTON_UP];
            }
		}
		
		private void pictureBoxReset_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxReset.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }
		}
		
		private void pictureBoxReset_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxReset.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		private void pictureBoxWrite_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{	
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxWrite.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }

		}
		private void pictureBoxWrite_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxWrite.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		
		private void pictureBoxRead_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxRead.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }
		}
		
		private void pictureBoxRead_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxRead.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		
		private void pictureBoxQuery_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxQuery.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }
		}
		
		private void pictureBoxQuery_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxQuery.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		
		private void pictureBoxRun_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxRun.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }
		}
		
		private void pictureBoxRun_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxRun.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		
		private void pictureBoxSingleStep_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{	
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxSingleStep.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }
		}
		
		private void pictureBoxSingleStep_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{	
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxSingleStep.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		
		private void pictureBoxLoop_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
            }
		}
		
		private void pictureBoxLoop_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DetermineMouseClick(e);
            if( e.Button == MouseButtons.Left )
            {
                pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
            }
		}
		#endregion

		#region WHATS_THIS?
		/// <summary>
		/// Each image button's context menu has one What's This? item, and buttons in the same
		/// group open the same help topic.
		/// </summary>
		private void menuItemWrite_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Read,_Write,_or_Query_a_Command.htm");
		}
		private void menuItemQuery_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Read,_Write,_or_Query_a_Command.htm");
		}
		private void menuItemRead_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Read,_Write,_or_Query_a_Command.htm");
		}
		private void menuItemUpdate_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Display_and_Select_an_Instrument.htm");
		}
		private void menuItemReset_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Display_and_Select_an_Instrument.htm");
		}
		private void menuItemSingleStep_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Run,_Single_Step,_or_Loop_a_Command.htm");
		}
		private void menuItemLoop_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Run,_Single_Step,_or_Loop_a_Command.htm");
		}
		private void menuItemRun_Click(object sender, System.EventArgs e)
		{
			ShowHelp("/How_To/Run,_Single_Step,_or_Loop_a_Command.htm");
		}
		#endregion

		#region RADIOANDCHECKBUTTONS
		private void buttonASCIIOnly_Click(object sender, System.EventArgs e)
		{
			m_bASCIIOnly = true;
		}
		private void buttonHexASCII_Click(object sender, System.EventArgs e)
		{
			m_bASCIIOnly = false;
		}
		/// <summary>
		/// Keeps m_bHexEntry in step with the box; the next printable key in textBoxCommand uses
		/// the new value, and text already in the box is not checked again.
		/// </summary>
		private void checkBoxHexEntry_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bHexEntry = checkBoxHexEntry.Checked;
		}
		#endregion

		#region INSTRUMENTLIST

		/// <summary>
		/// The instrument list control handles its own selection change; the form only forwards the
		/// event.
		/// </summary>
		private void listViewInstrumentList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			listViewInstrumentList.HandleListViewSelectionChange();
		}
		private void listViewInstrumentList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F1) //in .NET the key value for F1 key is 112
			{
					ShowHelp("/How_To/Display_and_Select_an_Instrument.htm");
			}
		}
		#endregion

		#region CALLMONITOR_OVERRIDES
		private void listViewCallMonitor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F1) //in .NET the key value for F1 key is 112
			{
				ShowHelp("/How_To/Talker_Listener_Readouts_and_Display_Options.htm");
			}
		}
		#endregion

		public void SetPictureBoxLoopToActive()
		{
			// LOOP_BUTTON marks Loop as running. SetPictureBoxLoopToIdle puts RWQ_BUTTON_UP back.
			pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.LOOP_BUTTON];
		}
		public void SetPictureBoxLoopToIdle()
		{
			// The image list is checked for emptiness before RWQ_BUTTON_UP is read.
			if(imageListForButtons.Images.Empty == false)
			{
				pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
			}
		}
		/// <summary>
		/// Returns true for ASCII Only and false for Hex and ASCII.
		/// </summary>
		public bool GetDisplayAs()
		{
			return m_bASCIIOnly;
		}
		public CInstrument GetInstrument()
		{
			return m_objInstrument;
		}
		/// <summary>
		/// Stamps the current time from CUtility.GetCurrentTime after a "Last Updated " prefix; the
		/// overload below shows any status string instead.
		/// </summary>
		public void SetTextBoxUpdateTime()
		{
			textBoxLastUpdateTime.Text = "Last Updated " + CUtility.GetCurrentTime(false);
		}
		//Call this function after pictureboxUpdate or pictureboxReset is clicked
		//or after listview selectionchanges.
		public void SetTextBoxUpdateTime(string strStatus)
		{
			textBoxLastUpdateTime.Text = strStatus;
		}
		/// <summary>
		/// bState sets Copy All, Copy Commands &amp; Data, Copy Commands Only, Clear and Print
		/// together, but Copy Selected follows the call monitor selection alone. bState true with
		/// no selected rows still leaves Copy Selected off, and bState false with a selected row
		/// leaves it on.
		/// </summary>
		public void SetMenuItemCallMonitorCopyClearPrint(bool bState)
		{
			menuItemCopy.Enabled = bState;
			menuItemCopyCommandData.Enabled = bState;
			menuItemCopyCommand.Enabled = bState;

			if(0 < listViewCallMonitor.SelectedItems.Count)
			{
				menuItemCopySelected.Enabled = true;
			}
			else
			{
				menuItemCopySelected.Enabled = false;
			}

			menuItemClear.Enabled = bState;
			menuItemPrint.Enabled = bState;
		}
		public void SetMenuItemSaveScript(bool bState)
		{
			menuItemSaveScript.Enabled = bState;
		}
		/// <summary>
		/// Builds the readout from the current options; with auto query off and no term char
		/// appended, the text is "AutoQuery - False ; ".
		/// </summary>
		public void SetLoopCountText()
		{
			textBoxLoopCount.Text = "AutoQuery - " + m_bAutoQueryOption.ToString() + " ";
			if(m_bAppendTermCharOption)
			{
				textBoxLoopCount.Text += "; Term Char - " + CUtility.GetTermCharAsString(m_strTermCharOption) + "  ";
			}
			textBoxLoopCount.Text += "; ";
		}

		/// <summary>
		/// Appends the loop count to the option text: with auto query on, no term char appended and
		/// nCount 5, the result is "AutoQuery - True ; Looping,N = 5;".
		/// </summary>
		public void SetLoopCountText(int nCount)
		{
			SetLoopCountText();
			textBoxLoopCount.Text += "Looping,N = " + nCount.ToString() + ";";
		}
		/// <summary>
		/// Only stores the gate flag; the Write, Read and Query images stay as they are, and the
		/// click handlers test the flag.
		/// </summary>
		public void SetReadWriteQueryButtons(bool bState)
		{
			m_bEnableReadWriteQueryButtons = bState;
		}

		/// <summary>
		/// Stores the gate flag that Run, Single Step and Loop test before acting.
		/// </summary>
		public void SetCommandHistoryButtons(bool bState)
		{
			m_bEnableCommandHistoryButtons = bState;
		}

		#region COMMANDHISTORY
		/// <summary>
		/// Enter runs the same history action as a double click, but without the wait cursor.
		/// </summary>
		private void treeViewCommandHistory_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F1) //in .NET the key value for F1 key is 112
			{
				ShowHelp("/How_To/Run,_Single_Step,_or_Loop_a_Command.htm");
			}
			else if(e.KeyValue == 13) //13 = return button
			{
				treeViewCommandHistory.HandleCommandHistoryKeyPress();
			}
		}

		private void treeViewCommandHistory_DoubleClick(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			treeViewCommandHistory.HandleCommandHistoryKeyPress();
			this.Cursor = Cursors.Default;
		}

		private void treeViewCommandHistory_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			treeViewCommandHistory.HandleCommandHistoryAfterSelect();
			this.Cursor = Cursors.Default;
		}

		private void treeViewCommandHistory_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			treeViewCommandHistory.HandleCommandHistoryDragDrop(e);
		}

		/// <summary>
		/// A drop is accepted only when the source allows exactly Move and carries text, which is
		/// what treeViewCommandHistory_ItemDrag offers; other drags get None.
		/// </summary>
		private void treeViewCommandHistory_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.AllowedEffect.Equals(DragDropEffects.Move))
			{
				if(e.Data.GetDataPresent(DataFormats.Text))
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void treeViewCommandHistory_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// The dragged node becomes the selected node, which the drop moves.
			TreeNode tn = (TreeNode)e.Item;
			// Selection happens before the leaf check, so dragging a headline still selects it
			// even though no drag starts.
			treeViewCommandHistory.SelectedNode = tn;
			//Make sure you are only allowed to drag the leaf node. Not the root node of the tree
			//You cannot move the headline
			if(tn.GetNodeCount(false) == 0)
			{
				treeViewCommandHistory.DoDragDrop(tn.Text, DragDropEffects.Move);
			}
		}
		#endregion

		/// <summary>
		/// Puts a command into the entry box; the Write, Read and Query gate is not updated here,
		/// only in textBoxCommand_KeyUp.
		/// </summary>
		public void SetTextBoxCommand(string strCommand)
		{
			textBoxCommand.Text = strCommand;
		}

		/// <summary>
		/// Buttons other than left, middle and right, such as extra side buttons, leave
		/// m_nMouseButton unchanged, so the earlier value stays in force.
		/// </summary>
		private void DetermineMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_LEFT;
			}
			else if(e.Button == MouseButtons.Middle)
			{
				m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_MIDDLE;
			}
			else if(e.Button == MouseButtons.Right)
			{
				m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_RIGHT;
			}
		}

		/// <summary>
		/// The item starts disabled in InitializeComponent and is enabled here, when the Tools menu
		/// opens, if the instrument session is open.
		/// </summary>
		private void menuItemTools_Popup(object sender, System.EventArgs e)
		{
			if(m_objInstrument.m_SessionOpenStatus)
			{
				menuItemAttributeExplorer.Enabled = true;
			}
		}
		/// <summary>
		/// Opens strHelpfile with strKeyword as the topic path inside it and this form as the owner
		/// window.
		/// </summary>
		private void ShowHelp(string strKeyword)
		{
			Help.ShowHelp(this, strHelpfile, strKeyword);
		}
		/// <summary>
		/// Callers set CTalkerListenerDefines.s_nErrorCode first; Refresh repaints the owner-drawn
		/// panel, and statusBar_DrawItem reads the code at that point.
		/// </summary>
		internal void DisplayStatus()
		{
			statusBar.Refresh();
		}

		/// <summary>
		/// Paints the status panel from the static error code: a 16 by 16 icon at (0, 4), then the
		/// text from GetErrorMessage placed 25 pixels right of the panel's left edge, in green when
		/// the code is 0 and in red otherwise.
		/// </summary>
		private void statusBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent)
		{
			//Clear the status bar to a default colour
			sbdevent.Graphics.FillRectangle(Brushes.LightGray, sbdevent.Bounds);
			Rectangle rcClient = new Rectangle(0, 4, 16, 16);
			Image image;
			if(CTalkerListenerDefines.s_nErrorCode == 0)
			{
				// GREEN_ICON is the no-error icon and RED_ICON the error icon. Both come from
				// imageListResource, the list also used as the instrument list's small images.
				image = imageListResource.Images[CTalkerListenerDefines.GREEN_ICON];
			}
			else
			{
				image = imageListResource.Images[CTalkerListenerDefines.RED_ICON];
			}
			sbdevent.Graphics.DrawImage(image, rcClient);

			Point pt = new Point(sbdevent.Bounds.X, sbdevent.Bounds.Y);
			pt.X += 25;
			if(CTalkerListenerDefines.s_nErrorCode == 0)
			{
				sbdevent.Graphics.DrawString(CTalkerListenerDefines.GetErrorMessage(CTalkerListenerDefines.s_nErrorCode), statusBar.Font, Brushes.Green, pt);
			}
			else
			{
				sbdevent.Graphics.DrawString(CTalkerListenerDefines.GetErrorMessage(CTalkerListenerDefines.s_nErrorCode), statusBar.Font, Brushes.Red, pt);
			}
		}

		/// <summary>
		/// After each mouse release, keeps Copy Selected in the Edit menu and in the call monitor's
		/// own menu in step with whether any row is selected.
		/// </summary>
		private void listViewCallMonitor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(0 < listViewCallMonitor.SelectedItems.Count)
			{
				menuItemCopySelected.Enabled = true;
				listViewCallMonitor.SetMenuItemCallMonitorCopySelected(true);
			}
			else
			{
				menuItemCopySelected.Enabled = false;
				listViewCallMonitor.SetMenuItemCallMonitorCopySelected(false);
			}
		}

		/// <summary>
		/// Sets the tool tip to the text of the first selected instrument, to "No Instrument
		/// Selected" when none is selected, or to "Instrument Not Found" when the list is empty.
		/// Finding a selected item sets bNoneSelected to true and sets i to the item count, which
		/// ends the loop at that first match. Every exception is caught and ignored, so hovering
		/// raises no error.
		/// </summary>
		private void listViewInstrumentList_MouseHover(object sender, System.EventArgs e)
		{
			int nSelectedIndex = 0;
			bool bNoneSelected = false;
			try  
			{
				if(listViewInstrumentList.Items.Count > 0)
				{
					for(int i = 0; i < listViewInstrumentList.Items.Count; i++)
					{
						if(listViewInstrumentList.Items[i].Selected)
						{
							nSelectedIndex = i;
							i = listViewInstrumentList.Items.Count;
							bNoneSelected = true;
						}
					}
					if(bNoneSelected)
					{
						toolTipGeneric.SetToolTip(listViewInstrumentList, listViewInstrumentList.Items[nSelectedIndex].Text);  
					}
					else
					{
						toolTipGeneric.SetToolTip(listViewInstrumentList, "No Instrument Selected");
					}
				}
				else
				{
					toolTipGeneric.SetToolTip(listViewInstrumentList, "Instrument Not Found"); 
				}
			}
			catch (System.ArgumentException) 
			{
			}
			catch(System.NullReferenceException)
			{
			}
			catch(System.Exception)
			{
			}
		}
        
		/// <summary>
		/// These user32 imports serve menuItemNotepad_Click: IsIconic tests for a minimized window,
		/// ShowWindowAsync restores it with SW_RESTORE, and SetForegroundWindow raises it before
		/// SendKeys types.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		static extern bool IsIconic(IntPtr hWnd);
	}
}
