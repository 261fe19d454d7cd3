/*
 * Runs the main window: it hosts the instrument list, the command box, the command and script
 * history tree and the call monitor list, and turns menu and image-button events into calls on
 * those controls and on a CInstrument. Write, Read and Query send the command box text through the
 * CCommandHistory control. Run, Single Step and Loop act on that control's stored history, while
 * Update and Reset go to the CInstrumentList. Every operation reports by setting the shared
 * CTalkerListenerDefines.s_nErrorCode and then calling DisplayStatus, whose owner-drawn status bar
 * reads that code. Image buttons act only when the last mouse button pressed on them was the left
 * one, and printing drains a buffered copy of the call monitor page by page.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing.Printing;
using Microsoft.Win32;

namespace TalkerListener
{
   /// <summary>
   /// Main form. Init hands it to the three custom controls, and the options and attribute dialogs
   /// are also constructed with it.
   /// </summary>
   internal class TalkerListenerForm : System.Windows.Forms.Form
   {
      /// <summary>
      /// Folder holding the utilities started from the Tools menu. File names are appended to it
      /// directly, so it must keep its trailing backslash.
      /// </summary>
      const string strTekVisaPath = "C:\\VXIPNP\\WinNT\\TekVISA\\Bin\\";
      /// <summary>
      /// Help file opened by ShowHelp; every topic path passed to ShowHelp is looked up inside this
      /// one file.
      /// </summary>
      const string strHelpfile = "C:\\VXIPNP\\WinNT\\TekVISA\\Bin\\TalkerListener.chm";
      /// <summary>
      /// Mirrors the Hex Entry check box. While true, textBoxCommand_KeyPress rejects any key that
      /// would make the command text fail CUtility.ValidateHexData.
      /// </summary>
      internal bool m_bHexEntry = false;
      /// <summary>
      /// Display choice set by the two radio buttons and returned by GetDisplayAs. It starts true
      /// to match buttonASCIIOnly being checked in InitializeComponent.
      /// </summary>
      private bool m_bASCIIOnly = true;

      /// <summary>
      /// Last mouse button seen on an image button, set by DetermineMouseClick to one of the
      /// MOUSE_BUTTON values. Click handlers act only on MOUSE_BUTTON_LEFT, and starting at it lets
      /// Enter in the command box write before any image button has been pressed.
      /// </summary>
      private int m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_LEFT;
      /// <summary>
      /// Gate checked first by Write, Read and Query. textBoxCommand_KeyUp turns it off while the
      /// command box is empty and on when it holds text.
      /// </summary>
      private bool m_bEnableReadWriteQueryButtons = true;
      /// <summary>
      /// Gate for Run, Single Step and Loop. It starts false, Init sets it false again, and it
      /// stays false until SetCommandHistoryButtons(true) is called.
      /// </summary>
      private bool m_bEnableCommandHistoryButtons = false;
      
      // shared option variables
      public ushort MAX_ITEM_COUNT = 1024;
      /// <summary>
      /// Public option values. COptions is constructed with this form, and SetLoopCountText shows
      /// the auto-query and terminator settings; the timeout is held as text.
      /// </summary>
      public string m_strTimeoutOption = "10";
      /// <summary>
      /// When true, pictureBoxQuery_Click skips its separate read after the write.
      /// </summary>
      public bool m_bAutoQueryOption = false;
      /// <summary>
      /// Terminator text. SetLoopCountText shows it, through CUtility.GetTermCharAsString, only
      /// while m_bAppendTermCharOption is true.
      /// </summary>
      public string m_strTermCharOption = "\n";
      public bool m_bAppendTermCharOption = true;
      public Color m_objASCIIColorOption = Color.Black;
      public Color m_objHexColorOption = Color.RoyalBlue;
      
      // for printing
      private string m_strCallMonitorData = "";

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
      private System.Windows.Forms.TextBox textBoxCommand;
      private System.Windows.Forms.TextBox textBoxLastUpdateTime;
      private System.Windows.Forms.TextBox textBoxLoopCount;
      private System.Windows.Forms.CheckBox checkBoxHexEntry;
      private PictureBox pictureBoxWrite;
      private PictureBox pictureBoxRead;
      private PictureBox pictureBoxQuery;
      private PictureBox pictureBoxRun;
      private PictureBox pictureBoxLoop;
      private PictureBox pictureBoxSingleStep;
      private PictureBox pictureBoxReset;
      private PictureBox pictureBoxUpdate;
      private System.ComponentModel.IContainer components;
      private MenuItem menuItemInstrumentManager;
      private MenuItem menuItemCallMonitor;
      private ImageList imageListResource;
      private ToolTip toolTipGeneric;
      public CCommandHistory treeViewCommandHistory;
      internal CInstrumentList listViewInstrumentList;
      private Label labelInstruments;
      private Label labelWrite;
      private Label labelRead;
      private Label labelQuery;
      private Label labelRun;
      private Label labelStep;
      private Label labelLoop;
      private Label labelUpdate;
      private ImageList imageListForButtons;
      internal CCallMonitor listViewCallMonitor;
      private Label labelCommandHistory;
      private Label labelCommand;
      private Label labelReadOut;
      private Label labelDisplayAs;
      private RadioButton buttonHexASCII;
      private RadioButton buttonASCIIOnly;
      private Panel panelWriteReadQuery;
      private Panel panelRunSingleStepLoop;
      private Panel panelUpdateReset;
      private Panel panelDisplayAs;
      private Label labelHexEntry;
      private MenuItem menuItemAttributeExplorer;
      private MenuItem menuItemWrite;
      private MenuItem menuItemRead;
      private MenuItem menuItemQuery;
      private MenuItem menuItemRun;
      private MenuItem menuItemLoop;
      private MenuItem menuItemSingleStep;
      private MenuItem menuItemReset;
      private MenuItem menuItemUpdate;
      private ContextMenu contextMenuTextBox;
      private ContextMenu contextMenuWrite;
      private ContextMenu contextMenuRead;
      private ContextMenu contextMenuQuery;
      private ContextMenu contextMenuRun;
      private ContextMenu contextMenuSingleStep;
      private ContextMenu contextMenuLoop;
      private ContextMenu contextMenuReset;
      private ContextMenu contextMenuUpdate;
      private StatusBar statusBar;
      private StatusBarPanel statusBarPanel;
      private Label labelReset;
      /// <summary>
      /// Created in Init, returned by GetInstrument, and closed and then set to null by
      /// FinalClean, which Exit runs at once or, during a loop, when the loop ends.
      /// </summary>
      internal CInstrument m_objInstrument;

      /// <summary>
      /// Win32 calls used by menuItemNotepad_Click to bring the new Notepad window to the front so
      /// that SendKeys types into it.
      /// </summary>
      [ DllImport( "user32.dll" ) ]
         private static extern bool SetForegroundWindow( IntPtr hWnd );
      [ DllImport( "user32.dll" )]
         private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
      [ DllImport( "user32.dll" )]
         private static extern bool IsIconic(IntPtr hWnd);

      /// <summary>
      /// Number placed in the next script header typed into Notepad. It is static, so it keeps
      /// counting for the life of the process; the first header reads Script0.
      /// </summary>
      internal static int s_nScriptCount = 0;
      
      internal TalkerListenerForm()
      {
         InitializeComponent();
         // Init must follow InitializeComponent because it calls methods on the controls that
         // InitializeComponent creates.
         Init();
         // start off with global resource manager
         listViewInstrumentList.RefreshList( "" );

      }
      /// <summary>
      /// Used when the program is started with an argument; Main passes the first argument here as
      /// the resource name for RefreshList.
      /// </summary>
      internal TalkerListenerForm( string strResourceName )
      {
         InitializeComponent();
         Init();
         listViewInstrumentList.RefreshList( strResourceName );
      }

      /// <summary>
      /// Creates the instrument object, gives this form to the instrument list, history and call
      /// monitor controls, and closes the history-button gate.
      /// </summary>
      private void Init()
      {
         m_objInstrument = new CInstrument();
         listViewInstrumentList.SetParent( this );
         treeViewCommandHistory.SetParent( this );
         listViewCallMonitor.SetParent( this );
         SetCommandHistoryButtons( false );
      }
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing && components != null )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }
      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TalkerListenerForm));
         this.components = new System.ComponentModel.Container();
         this.checkBoxHexEntry = new System.Windows.Forms.CheckBox();
         this.textBoxCommand = new System.Windows.Forms.TextBox();
         this.contextMenuTextBox = new System.Windows.Forms.ContextMenu();
         this.textBoxLastUpdateTime = new System.Windows.Forms.TextBox();
         this.textBoxLoopCount = new System.Windows.Forms.TextBox();
         this.labelInstruments = new System.Windows.Forms.Label();
         this.mainMenu = new System.Windows.Forms.MainMenu();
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
         this.treeViewCommandHistory = new TalkerListener.CCommandHistory();
         this.imageListResource = new System.Windows.Forms.ImageList(this.components);
         this.listViewInstrumentList = new TalkerListener.CInstrumentList();
         this.labelCommandHistory = new System.Windows.Forms.Label();
         this.labelReadOut = new System.Windows.Forms.Label();
         this.labelDisplayAs = new System.Windows.Forms.Label();
         this.buttonHexASCII = new System.Windows.Forms.RadioButton();
         this.buttonASCIIOnly = new System.Windows.Forms.RadioButton();
         this.listViewCallMonitor = new TalkerListener.CCallMonitor();
         this.labelCommand = new System.Windows.Forms.Label();
         this.panelWriteReadQuery = new System.Windows.Forms.Panel();
         this.panelRunSingleStepLoop = new System.Windows.Forms.Panel();
         this.panelUpdateReset = new System.Windows.Forms.Panel();
         this.panelDisplayAs = new System.Windows.Forms.Panel();
         this.labelHexEntry = new System.Windows.Forms.Label();
         this.statusBar = new System.Windows.Forms.StatusBar();
         this.statusBarPanel = new System.Windows.Forms.StatusBarPanel();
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
         this.checkBoxHexEntry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.textBoxCommand.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCommand_KeyPress);
         this.textBoxCommand.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxCommand_KeyUp);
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
         this.textBoxLastUpdateTime.Text = "";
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
         this.textBoxLoopCount.Text = "";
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
         this.labelInstruments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.pictureBoxWrite.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxWrite_MouseUp);
         this.pictureBoxWrite.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxWrite_MouseDown);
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
         this.pictureBoxRead.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRead_MouseUp);
         this.pictureBoxRead.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRead_MouseDown);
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
         this.pictureBoxQuery.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxQuery_MouseUp);
         this.pictureBoxQuery.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxQuery_MouseDown);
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
         this.pictureBoxRun.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRun_MouseUp);
         this.pictureBoxRun.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRun_MouseDown);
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
         this.pictureBoxLoop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxLoop_MouseUp);
         this.pictureBoxLoop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxLoop_MouseDown);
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
         this.pictureBoxSingleStep.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxSingleStep_MouseUp);
         this.pictureBoxSingleStep.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxSingleStep_MouseDown);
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
         this.pictureBoxReset.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReset_MouseUp);
         this.pictureBoxReset.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxReset_MouseDown);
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
         this.pictureBoxUpdate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxUpdate_MouseUp);
         this.pictureBoxUpdate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxUpdate_MouseDown);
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
         this.labelWrite.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelRead.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelQuery.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelRun.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelStep.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelLoop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelReset.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // imageListForButtons
         // 
         this.imageListForButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
         this.imageListForButtons.ImageSize = new System.Drawing.Size(72, 32);
         this.imageListForButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForButtons.ImageStream")));
         this.imageListForButtons.TransparentColor = System.Drawing.Color.Transparent;
         // 
         // treeViewCommandHistory
         // 
         this.treeViewCommandHistory.AllowDrop = true;
         this.treeViewCommandHistory.BackColor = System.Drawing.Color.White;
         this.treeViewCommandHistory.Font = new System.Drawing.Font("Arial", 10F);
         this.treeViewCommandHistory.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(39)), ((System.Byte)(78)), ((System.Byte)(117)));
         this.treeViewCommandHistory.FullRowSelect = true;
         this.treeViewCommandHistory.HideSelection = false;
         this.treeViewCommandHistory.ImageIndex = -1;
         this.treeViewCommandHistory.Location = new System.Drawing.Point(272, 131);
         this.treeViewCommandHistory.Name = "treeViewCommandHistory";
         this.treeViewCommandHistory.SelectedImageIndex = -1;
         this.treeViewCommandHistory.Size = new System.Drawing.Size(352, 104);
         this.treeViewCommandHistory.TabIndex = 5;
         this.treeViewCommandHistory.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewCommandHistory_DragDrop);
         this.treeViewCommandHistory.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCommandHistory_AfterSelect);
         this.treeViewCommandHistory.DoubleClick += new System.EventHandler(this.treeViewCommandHistory_DoubleClick);
         this.treeViewCommandHistory.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewCommandHistory_ItemDrag);
         this.treeViewCommandHistory.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewCommandHistory_DragEnter);
         this.treeViewCommandHistory.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewCommandHistory_KeyUp);
         // 
         // imageListResource
         // 
         this.imageListResource.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
         this.imageListResource.ImageSize = new System.Drawing.Size(32, 14);
         this.imageListResource.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListResource.ImageStream")));
         this.imageListResource.TransparentColor = System.Drawing.Color.Transparent;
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
         this.listViewInstrumentList.View = System.Windows.Forms.View.SmallIcon;
         this.listViewInstrumentList.MouseHover += new System.EventHandler(this.listViewInstrumentList_MouseHover);
         this.listViewInstrumentList.SelectedIndexChanged += new System.EventHandler(this.listViewInstrumentList_SelectedIndexChanged);
         this.listViewInstrumentList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewInstrumentList_KeyUp);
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
         this.labelCommandHistory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelReadOut.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.labelDisplayAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.buttonHexASCII.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.buttonASCIIOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.buttonASCIIOnly.Click += new System.EventHandler(this.buttonASCIIOnly_Click);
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
         this.listViewCallMonitor.View = System.Windows.Forms.View.Details;
         this.listViewCallMonitor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewCallMonitor_MouseUp);
         this.listViewCallMonitor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewCallMonitor_KeyUp);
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
         this.labelCommand.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
         this.statusBarPanel.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
         this.statusBarPanel.Width = 618;
         // 
         // TalkerListenerForm
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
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
         ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).EndInit();
         this.ResumeLayout(false);
      }
      #endregion

      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      [STAThread]
      static void Main ( string[] Args ) 
      {
         // Only the first command-line argument is used; any further arguments are ignored.
         if ( Args.Length == 0 )
         {
            Application.Run( new TalkerListenerForm() );
         }
         else
         {
            Application.Run( new TalkerListenerForm( Args[0] ) );
         }
      }
      /// <summary>
      /// Closing the window runs the same shutdown as File &gt; Exit. Because FinalClean nulls
      /// m_objInstrument after closing it, a second pass through this path skips the instrument
      /// close; during a loop the window stays open until the loop's pass has ended.
      /// </summary>
      private void FormCloseCleanup(object sender,System.ComponentModel.CancelEventArgs e)
      {
         menuItemExit_Click(sender, e);
      }
      private void TalkerListenerForm_Load(object sender, System.EventArgs e)
      {
         // flag is used to avoid redrawing of the background bitmap
         // greatly helps performance
         SetStyle(ControlStyles.DoubleBuffer,true);

         // Setting this flag to true tells the Control not to redraw its
         // background, including the controls on the form and the form itself, 
         // it will redraw just the text. This may be undesirable for drawing animation, 
         // etc so in that case this flag can be set to false to allow each such control 
         // to handle its own background painting which it might want to customize to 
         // reduce on-screen flicker. In our case, making it true helps remove flicker 
         // by causing the whole form to be repainted just once at the start
         SetStyle(ControlStyles.AllPaintingInWmPaint, true);

         // This ensures that the Control class is painting its background itself, 
         // that is it does not inherit the background from the parent form, but keeps 
         // its own Color and background settings
         SetStyle(ControlStyles.UserPaint,true);
      }
      /// <summary>
      /// New Script only opens Notepad with a header typed in. Nothing is added to the history
      /// here; a script reaches the history only when a file is loaded through Open.
      /// </summary>
      private void menuItemNew_Click(object sender, System.EventArgs e)
      {         
         menuItemNotepad_Click(sender, e);
      }
      private void menuItemOpen_Click(object sender, System.EventArgs e)
      {
         OpenFileDialog openFileDialog = new OpenFileDialog();
         openFileDialog.DefaultExt = "txt";
         openFileDialog.Filter = "Talker Listener Scripts (*.txt)|*.txt" + "|All Files(*.*)|*.*";
         openFileDialog.ShowDialog();
         
         // A cancelled dialog leaves FileNames empty, so nothing is read. Multiselect is left at
         // its default of off, so at most one file is processed.
         if (openFileDialog.FileNames.Length > 0)
         {
            foreach (string strFileName in openFileDialog.FileNames)
            {            
               System.IO.FileStream fStream = new System.IO.FileStream(strFileName, FileMode.Open, FileAccess.Read);
               System.IO.StreamReader rdFile = new System.IO.StreamReader(fStream);
               string strByteIn = rdFile.ReadLine();
               // The first line must pass CUtility.IsValidScriptFile. The script name is
               // everything after its first colon: the header "Talker Listener Script:
               // <<Script0>>" gives " <<Script0>>", keeping its leading space.
               if (CUtility.IsValidScriptFile(strByteIn))
               {
                  int nIndex = strByteIn.IndexOf(":");
                  string strScriptName = strByteIn.Substring(nIndex + 1, strByteIn.Length - nIndex - 1 );
                  TreeNode tnScript = new System.Windows.Forms.TreeNode(strScriptName);
               
                  // now read in the data
                  while (rdFile.Peek() >=0)
                  {
                     // Every remaining line, blank ones included, becomes a child node of the
                     // script in file order, until Peek reports the end of the stream.
                     strByteIn = rdFile.ReadLine();
                     tnScript.Nodes.Add(strByteIn);
                  }
                  // The whole script enters the history as a single parent node holding its
                  // commands.
                  treeViewCommandHistory.AddCommandToCommandHistory(tnScript);
               }
               else 
               {
                  // A file that fails the check adds nothing; the error is shown on the status
                  // bar, and the file is still closed below.
                  CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorScriptNotValid;
                  DisplayStatus();
               }
               // The reader is closed before its stream. This happens on both the valid and the
               // invalid path.
               rdFile.Close();               
               fStream.Close();
               rdFile = null;
               fStream = null;
            }
         }
         openFileDialog = null;
      }
      private void menuItemSaveScript_Click(object sender, System.EventArgs e)
      {
         SaveFileDialog fileDialog = new SaveFileDialog();
         fileDialog.Filter = "Talker Listener Scripts (*.txt)|*.txt";
         fileDialog.FilterIndex = 1;
         fileDialog.RestoreDirectory = true;

         if (fileDialog.ShowDialog() == DialogResult.OK)
         {
            // Open the selected file to write.
            System.IO.FileStream fStream = new System.IO.FileStream(fileDialog.FileName, System.IO.FileMode.Create);
            System.IO.StreamWriter wrFile = new System.IO.StreamWriter(fStream);

            // m_bExecuteScript is forced to false for the copy and set to true afterwards,
            // whatever it was before.
            treeViewCommandHistory.m_bExecuteScript = false;
            string strResult = treeViewCommandHistory.CopyCommandHistoryData();            
            treeViewCommandHistory.m_bExecuteScript = true;
            
            // A null or empty result leaves an empty file. FileMode.Create has already created the
            // file or truncated an existing one.
            if (strResult!= null && strResult.Length > 0)
            {
               wrFile.Write(strResult);
            }
            wrFile.Close();            
            fStream.Close();
            wrFile = null;
            fStream = null;
         }
         fileDialog = null;
      }
      /// <summary>
      /// Shows a print dialog in landscape, copies either the selected call monitor rows or all of
      /// them into m_strCallMonitorData, and prints; PrintDocument_PrintPage then consumes that
      /// buffer.
      /// </summary>
      private void menuItemPrint_Click(object sender, System.EventArgs e)
      {  
         PrintDialog objPrintDialog = new PrintDialog();
         objPrintDialog.PrinterSettings = new PrinterSettings();
         objPrintDialog.Document = new PrintDocument();
         objPrintDialog.Document.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
         objPrintDialog.Document.DefaultPageSettings.Landscape = true;
         // When rows are selected in the call monitor, the dialog offers the Selection range and
         // starts with it chosen. Otherwise only the whole list can be printed.
         int nCount = listViewCallMonitor.SelectedIndices.Count;
         if (nCount > 0)
         {
            // This api will ensure that the radio button is displayed and selected
            objPrintDialog.AllowSelection = true;
            // This api will ensure that appropriate data is pumped
            objPrintDialog.PrinterSettings.PrintRange = PrintRange.Selection;
         }
         // Cancelling disposes the dialog and prints nothing.
         if ( objPrintDialog.ShowDialog() != DialogResult.OK )
         {
            objPrintDialog.Dispose();
            return;
         }

         try
         {
            // The buffer is refilled on every print. PrintDocument_PrintPage removes lines from
            // its front as each page is drawn.
            m_strCallMonitorData = "";
            bool bResult = false;
            // Selection is used only if it was offered and the user kept it. CopySelected and
            // CopyAll report failure through their return value, and a false result ends printing
            // without a message.
            if (objPrintDialog.AllowSelection && objPrintDialog.PrinterSettings.PrintRange == PrintRange.Selection)
            {
               bResult = listViewCallMonitor.CopySelected(out m_strCallMonitorData);
            }
            else
            {
               bResult = listViewCallMonitor.CopyAll(out m_strCallMonitorData);
            }
            if ( !bResult )
            {
               objPrintDialog.Dispose();
               return;
            }
            // Print raises PrintPage once per page until a handler sets HasMorePages to false.
            objPrintDialog.Document.Print();
         }
         catch ( System.Exception ex )
         {
            // Any exception from copying or printing is shown in a message box and flagged on the
            // status bar; the finally block disposes the dialog on every path.
            MessageBox.Show( ex.Message );
            CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorPrintFailed;
            DisplayStatus();
         }
         finally
         {
            objPrintDialog.Dispose();
         }
      }
      /// <summary>
      /// Draws one page of lines taken from m_strCallMonitorData and writes the unprinted remainder
      /// back into it for the next page.
      /// </summary>
      private void PrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
      {
         Font printFont = new Font("Arial", 10);
         float linesPerPage = 0;
         float yPos = 0;
         int nCount = 0;
         float leftMargin = ev.MarginBounds.Left;
         float topMargin = ev.MarginBounds.Top;
         string strLine = null;
         // find The lines per page
         linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);      
         
         // Lines per page is the margin height divided by the font line height; for example, 800 /
         // 16 = 50, so lines with nCount 0 to 49 are drawn. nCount is tested before GetLine is
         // called, so a full page takes no line out of the buffer.
         string strData = m_strCallMonitorData;
         while(nCount < linesPerPage && ((strLine = GetLine(strData, out m_strCallMonitorData)) != null))
         {
            strData = m_strCallMonitorData;
            // Each line is placed one font height below the previous one, starting at the top
            // margin.
            yPos = topMargin + (nCount * printFont.GetHeight(ev.Graphics));
            ev.Graphics.DrawString(strLine, printFont, Brushes.Black,
               leftMargin, yPos, StringFormat.GenericDefault);
            nCount++;
         }

         // A non-null strLine means the loop stopped because the page filled, so another page is
         // requested when data is left. A null value means GetLine found the buffer empty.
         if (strLine != null && m_strCallMonitorData.Length > 0)
            ev.HasMorePages = true;
         else
            ev.HasMorePages = false;
         printFont.Dispose();
      }
      /// <summary>
      /// Splits the first line off strDataIn and returns the rest through strDataOut; an empty
      /// input returns null, which is what ends printing. For "ab" CR LF "cd" CR LF, the newline is
      /// at index 3, so the line is "ab" with the CR before the newline dropped, and the rest is
      /// "cd" CR LF; a line that ends in a bare LF keeps all its characters.
      /// </summary>
      private string GetLine(string strDataIn, out string strDataOut)
      {
         string strLine = "";
         strDataOut ="";
         if (strDataIn.Length == 0)
         {
            return null;
         }
         int nIndex = strDataIn.IndexOf('\n');
      
         if (nIndex != -1)
         {
            strLine = strDataIn.Substring(0, nIndex).TrimEnd('\r');
            strDataOut = strDataIn.Remove(0, nIndex + 1);
         }         
         return strLine;
      }
      /// <summary>
      /// Through FinalClean, closes the instrument session, then the VISA resource, then drops the
      /// reference, so a later call does nothing to the instrument; during a loop, once its pass
      /// has ended.
      /// </summary>
      private void menuItemExit_Click(object sender, System.EventArgs e)
      {
         // While a loop runs, cleanup is deferred: SetloopStatus(true) stops it after its pass
         // and FinalClean is hooked to CompletionEvent; the window stays open until then.
         // Otherwise cleanup runs at once.
         if(treeViewCommandHistory.m_bLooping)
         {
            treeViewCommandHistory.SetloopStatus(true);
            treeViewCommandHistory.CompletionEvent += new NotifyThreadCompletion(FinalClean);
            if (e is CancelEventArgs)
            {
               ((CancelEventArgs)e).Cancel = true;
            }
         }
         else
         {
            FinalClean();
         }
      }
      public void FinalClean()
      {
         // The session is closed before the VISA resource manager, and then the instrument is
         // dropped. Application.Exit follows last; it closes the window, which comes back here
         // with the instrument already dropped and so does nothing more.
         if ( m_objInstrument != null )
         {
            m_objInstrument.SessionClose();
            m_objInstrument.VISAClose();
            m_objInstrument = null;
            Application.Exit();
         }
      }
      /// <summary>
      /// Edit menu items forward to the call monitor's own menu handlers, so both menus act through
      /// the same code.
      /// </summary>
      private void menuItemCopy_Click(object sender, System.EventArgs e)
      {
         listViewCallMonitor.menuItemCallMonitorCopy_Click( sender,e );
      }
      private void menuItemCopyCommandData_Click(object sender, System.EventArgs e)
      {
         listViewCallMonitor.menuItemCallMonitorCopyCommandData_Click( sender,e );
      }
      private void menuItemCopyCommand_Click(object sender, System.EventArgs e)
      {
         listViewCallMonitor.menuItemCallMonitorCopyCommands_Click( sender,e );
      }
      private void menuItemCopySelected_Click(object sender, System.EventArgs e)
      {
         listViewCallMonitor.menuItemCallMonitorCopySelected_Click( sender,e );
      }
      private void menuItemClear_Click(object sender, System.EventArgs e)
      {
         listViewCallMonitor.menuItemCallMonitorClear_Click( sender,e );
      }
      /// <summary>
      /// Starts the instrument manager from the fixed TekVISA folder through the shell. A failure
      /// to start is caught, the cursor is restored and a message is shown.
      /// </summary>
      private void menuItemInstrumentManager_Click(object sender, System.EventArgs e)
      {
         Process InstrMgrProcess = new Process();
         InstrMgrProcess.StartInfo.UseShellExecute = true;
         InstrMgrProcess.StartInfo.FileName = strTekVisaPath + "DalriVia.exe";
         try
         {
            this.Cursor = Cursors.WaitCursor;
            InstrMgrProcess.Start();				         
            this.Cursor = Cursors.Default;
         }
         catch
         {
            this.Cursor = Cursors.Default;
            MessageBox.Show("Could Not Start Instrument Manager");
            InstrMgrProcess = null;
         }         
      }
      /// <summary>
      /// Starts the call monitor utility from the same folder, with the same cursor handling and
      /// failure message as the instrument manager.
      /// </summary>
      private void menuItemCallMonitor_Click(object sender, System.EventArgs e)
      {
         Process CallMonitorProcess = new Process();
         CallMonitorProcess.StartInfo.UseShellExecute = true;
         CallMonitorProcess.StartInfo.FileName = strTekVisaPath + "CallMonitor.exe";         
         try
         {
            this.Cursor = Cursors.WaitCursor;
            CallMonitorProcess.Start();				         
            this.Cursor = Cursors.Default;
         }
         catch
         {
            this.Cursor = Cursors.Default;
            MessageBox.Show("Could Not Start Call Monitor");
            CallMonitorProcess = null;
         }
      }
      /// <summary>
      /// Starts Notepad, waits until it is ready for input, finds it again in the process list by
      /// Id to get its main window handle,
      /// brings that window forward, waits half a second, and types a script header into it with
      /// SendKeys.
      /// </summary>
      private void menuItemNotepad_Click(object sender, System.EventArgs e)
      {
         Process NotepadProcess = new Process();
         NotepadProcess.StartInfo.FileName = "notepad.exe";
         // Start returns true only when a new process was started. Otherwise nothing is typed and
         // the script counter does not move.
         if ( NotepadProcess.Start() == true )
         {
            // Notepad's main window exists once it waits for input.
            NotepadProcess.WaitForInputIdle();
            int nProcessId = NotepadProcess.Id;
            Process[] Processes = Process.GetProcesses();
            if ( Processes.Length > 0 )
            {
               for ( int nCnt = 0; nCnt < Processes.Length; nCnt++ )
               {
                  if ( Processes[nCnt].Id.Equals(nProcessId) == true )
                  {
                     IntPtr ip = Processes[nCnt].MainWindowHandle;
                     // A minimized window is shown through ShowWindowAsync before
                     // SetForegroundWindow is called on it.
                     if ( IsIconic( ip ) == true )
                     {
                        ShowWindowAsync( ip, CTalkerListenerDefines.SW_RESTORE );
                     }                  
                     // The header's colon is where menuItemOpen_Click later splits off the script
                     // name. The counter advances once for each header typed.
                     string strData = "Talker Listener Script: <<Script" + s_nScriptCount + ">>\n";                     
                     s_nScriptCount++;
                     SetForegroundWindow( ip );
                     // The 500 ms pause gives the window time to take focus, because SendKeys
                     // types into whichever window is in front.
                     Thread.Sleep( 500 );
                     SendKeys.Send( strData );
                  }
               }
            }
         }
         NotepadProcess = null;
      }
      /// <summary>
      /// Modal. The dialog is constructed with this form and is disposed once it closes.
      /// </summary>
      private void menuItemOptions_Click(object sender, System.EventArgs e)
      {
         COptions optionsForm = new COptions(this);
         optionsForm.ShowDialog();
         optionsForm.Dispose();
      }
      /// <summary>
      /// This item is enabled only after menuItemTools_Popup has seen an open session.
      /// </summary>
      private void menuItemAttributeExplorer_Click( object sender, System.EventArgs e )
      {
         AttributeExplorer objForm = new AttributeExplorer( this );
         objForm.ShowDialog();
         objForm.Dispose();
      }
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
      /// <summary>
      /// In hex-entry mode, each printable key is checked against the text the box would hold after
      /// that key lands.
      /// </summary>
      private void textBoxCommand_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         // With hex entry off, every key is accepted unchecked.
         if (m_bHexEntry == false)
         {
            base.OnKeyPress(e);
            return;
         }
         // Control characters such as Backspace skip the hex check.
         char keyPressed = e.KeyChar;
         // We want to allow control keys ( Backspace )
         if (!Char.IsControl(keyPressed))
         {
            // construct the string that will be in the text box after adding the new character
            string strByteIn = textBoxCommand.Text.Substring(0, textBoxCommand.SelectionStart) +
               keyPressed.ToString() +
               textBoxCommand.Text.Substring(textBoxCommand.SelectionStart +
               textBoxCommand.SelectionLength);

            // The would-be text is the part before the caret or selection, then the key, then the
            // part after the selection. For text "1F" with "F" selected and key "G", that gives
            // "1G". The error code is cleared first so a valid key shows success, while an invalid
            // key is swallowed through Handled and shows the hex entry error.
            CTalkerListenerDefines.s_nErrorCode = 0;
            if (CUtility.ValidateHexData(strByteIn) == false)
            {
               e.Handled = true;
               // raise the error indicating that an invalid key was pressed
               CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorInvalidHexEntry;               
            }
            DisplayStatus();
         }
         base.OnKeyPress(e);
      }
      private void textBoxCommand_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         // Runs after every key: an empty box turns the Write/Read/Query gate off, and any text
         // turns it on.
         if (textBoxCommand.Text.Length == 0)
         {
            SetReadWriteQueryButtons( false );
         }
         else
         {
            SetReadWriteQueryButtons( true );
         }
         // F1 returns before the Enter check, so it never triggers a write.
         if ( e.KeyCode ==  Keys.F1)
         {
            ShowHelp("/How_To/Read,_Write,_or_Query_a_Command.htm");
            return;
         }

         // as we do not have access to the default button property, we
         // need to do the processing manually. This is when the user
         // presses the enter key the control goes off and does the write
         // operation
         if ( ( e.KeyValue == (int)Keys.Return ) && ( textBoxCommand.Text.Length > 0 ) )
         {
            // Enter acts as a left click on Write, so it passes through the same gate in
            // pictureBoxWrite_Click, whichever button last pressed an image button.
            m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_LEFT;
            pictureBoxWrite_Click( sender, e );
         }
      }
      /// <summary>
      /// Acts only after a left-button press. It passes the currently selected resource name into
      /// RefreshList along with the refresh.
      /// </summary>
      private void pictureBoxUpdate_Click(object sender, System.EventArgs e)
      {
         if (m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
         {
            // go into the wait cursor state
            this.Cursor = Cursors.WaitCursor;
            // just refresh the list. the global session handle will be in
            // the closed state if at all
            // get the selected row's resource name
            string strResourceName = "";
            listViewInstrumentList.GetSelectedResource( out strResourceName );
            listViewInstrumentList.RefreshList( strResourceName );
            // restore default cursor
            this.Cursor = Cursors.Default;
         }
      }
      /// <summary>
      /// Acts only after a left-button press and hands the work to the instrument list's
      /// ResetConnections.
      /// </summary>
      private void pictureBoxReset_Click(object sender, System.EventArgs e)
      {
         if (m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
         {
            // go into the wait cursor state
            this.Cursor = Cursors.WaitCursor;
            listViewInstrumentList.ResetConnections();
            // restore default cursor
            this.Cursor = Cursors.Default;
         }
      }
      /// <summary>
      /// Refuses and reports an error when the gate is off. Otherwise it clears the error code, so
      /// an old error is not left on the status bar, before checking the mouse button.
      /// </summary>
      private void pictureBoxWrite_Click(object sender, System.EventArgs e)
      {
         this.Cursor = Cursors.WaitCursor;

         // first check flags if read write query buttons are enabled
         if (m_bEnableReadWriteQueryButtons == false )
         {
            CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorUnableToPerformOperation;
            DisplayStatus();
            this.Cursor = Cursors.Default;
            return;
         }
         CTalkerListenerDefines.s_nErrorCode = 0;
         DisplayStatus();
         if (m_nMouseButton != CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
         {
            this.Cursor = Cursors.Default;
            return;
         }         
         // The text is recorded in the history before sending, even when the text is empty.
         treeViewCommandHistory.AddOrInsertCommand( textBoxCommand.Text );
         string strCommand = textBoxCommand.Text;
         if ( strCommand.Length > 0 )
         {
            // m_bWriteorQuery is set for the length of this send (nothing reads it). When
            // CheckForDelay returns true, nothing is sent here.
            treeViewCommandHistory.m_bWriteorQuery = true;
            if(treeViewCommandHistory.CheckForDelay(strCommand) == false)
            {
               treeViewCommandHistory.SendCommandWithCheckForAutoQuery(strCommand);              
            }
            treeViewCommandHistory.m_bWriteorQuery = false;
         }
         this.Cursor = Cursors.Default;
      }
      /// <summary>
      /// Reads through the history control after the same gate and button checks; the command text
      /// is not used.
      /// </summary>
      private void pictureBoxRead_Click(object sender, System.EventArgs e)
      {
         this.Cursor = Cursors.WaitCursor;

         // first check flags if read write query buttons are enabled
         if (m_bEnableReadWriteQueryButtons == false )
         {
            CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorUnableToPerformOperation;
            DisplayStatus();
            this.Cursor = Cursors.Default;
            return;
         }
         
         CTalkerListenerDefines.s_nErrorCode = 0;
         DisplayStatus();
         if ( m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
         {
            treeViewCommandHistory.Read();
         }
         this.Cursor = Cursors.Default;
      }
      /// <summary>
      /// Runs Write and then Read, or only Write when m_bAutoQueryOption is true. Each step
      /// restores the default cursor itself, so the cursor is reset again at the end.
      /// </summary>
      private void pictureBoxQuery_Click(object sender, System.EventArgs e)
      {         
         this.Cursor = Cursors.WaitCursor;
         // first check flags if read write query buttons are enabled
         if (m_bEnableReadWriteQueryButtons == false )
         {
            CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorUnableToPerformOperation;
            DisplayStatus();
            this.Cursor = Cursors.Default;
            return;
         }
         CTalkerListenerDefines.s_nErrorCode = 0;
         DisplayStatus();
         if ( m_nMouseButton != CTalkerListenerDefines.MOUSE_BUTTON_LEFT )
         {
            this.Cursor = Cursors.Default;
            return;
         }         
         pictureBoxWrite_Click( sender, e );
         if ( m_bAutoQueryOption == false )
         {
            pictureBoxRead_Click( sender, e );
         }  	
         this.Cursor = Cursors.Default;            
      }
      /// <summary>
      /// The mouse button is checked before the history gate, so a non-left click only resets the
      /// cursor. RunScript does the actual work.
      /// </summary>
      private void pictureBoxRun_Click(object sender, System.EventArgs e)
      {
         this.Cursor = Cursors.WaitCursor;
         if (m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
         {
            // first check flags if command buttons are enabled
            if (m_bEnableCommandHistoryButtons == false )
            {
               CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorUnableToPerformCommandOperation;
               DisplayStatus();
               this.Cursor = Cursors.Default;
               return;
            }
            
            CTalkerListenerDefines.s_nErrorCode = 0;
            DisplayStatus();
            treeViewCommandHistory.RunScript();                        
            this.Cursor = Cursors.Default;
         }         
         this.Cursor = Cursors.Default;
      }
      /// <summary>
      /// Same order of checks as Run, ending in the history control's SingleStep.
      /// </summary>
      private void pictureBoxSingleStep_Click(object sender, System.EventArgs e)
      {
         this.Cursor = Cursors.WaitCursor;
         if (m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
         {
            // first check flags if command buttons are enabled
            if (m_bEnableCommandHistoryButtons == false )
            {
               CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorUnableToPerformCommandOperation;
               DisplayStatus();
               this.Cursor = Cursors.Default;
               return;
            }
            
            CTalkerListenerDefines.s_nErrorCode = 0;
            DisplayStatus();
            treeViewCommandHistory.SingleStep();
         }         
         this.Cursor = Cursors.Default;
      }
      /// <summary>
      /// Unlike Run and Single Step, this first requires an instrument selected in the list, and it
      /// never changes the cursor.
      /// </summary>
      private void pictureBoxLoop_Click(object sender, System.EventArgs e)
      {
         if (listViewInstrumentList.SelectedItems.Count > 0)
         {
            if (m_nMouseButton == CTalkerListenerDefines.MOUSE_BUTTON_LEFT)
            {
               // first check flags if command buttons are enabled
               if (m_bEnableCommandHistoryButtons == false )
               {
                  CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorUnableToPerformCommandOperation;
                  DisplayStatus();
                  return;
               }
            
               CTalkerListenerDefines.s_nErrorCode = 0;
               DisplayStatus();
               treeViewCommandHistory.Loop();	
            }
         }
         else
         {
            // output error message if no instrument is open
            CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorNoInstrumentOpen;
            DisplayStatus();
         }
      }
      /// <summary>
      /// Each MouseDown and MouseUp records the button through DetermineMouseClick before Click
      /// fires, and for the left button swaps the pressed and idle images. Update uses images 3 and
      /// 2; the other buttons use 1 and 0.
      /// </summary>
      private void pictureBoxUpdate_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );	
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxUpdate.Image = imageListForButtons.Images[CTalkerListenerDefines.UPDATE_BUTTON_DOWN];
         }
      }
      private void pictureBoxUpdate_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxUpdate.Image = imageListForButtons.Images[CTalkerListenerDefines.UPDATE_BUTTON_UP];
         }
      }
      private void pictureBoxReset_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxReset.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxReset_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxReset.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      private void pictureBoxWrite_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxWrite.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxWrite_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxWrite.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      private void pictureBoxRead_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxRead.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxRead_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxRead.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      private void pictureBoxQuery_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxQuery.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxQuery_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxQuery.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      private void pictureBoxRun_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxRun.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxRun_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxRun.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      private void pictureBoxSingleStep_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxSingleStep.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxSingleStep_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxSingleStep.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      private void pictureBoxLoop_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_DOWN];
         }
      }
      private void pictureBoxLoop_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         DetermineMouseClick( e );
         if (e.Button == MouseButtons.Left)
         {
            pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
         }
      }
      /// <summary>
      /// What's This? items open help topics. Write, Read and Query share one page, Update and
      /// Reset share another, and Run, Single Step and Loop share a third.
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
      /// <summary>
      /// Only the flag changes here; nothing already shown is redrawn by these handlers.
      /// </summary>
      private void buttonASCIIOnly_Click(object sender, System.EventArgs e)
      {
         m_bASCIIOnly = true;
      }
      private void buttonHexASCII_Click(object sender, System.EventArgs e)
      {
         m_bASCIIOnly = false;
      }
      private void checkBoxHexEntry_CheckedChanged(object sender, System.EventArgs e)
      {
         m_bHexEntry = checkBoxHexEntry.Checked;
      }
      /// <summary>
      /// Selection handling is left entirely to the instrument list control.
      /// </summary>
      private void listViewInstrumentList_SelectedIndexChanged(object sender, System.EventArgs e)
      {        
         listViewInstrumentList.HandleListViewSelectionChange();
      }
      private void listViewInstrumentList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         if ( e.KeyCode ==  Keys.F1)
         {
            ShowHelp("/How_To/Display_and_Select_an_Instrument.htm");
         }
      }
      private void listViewCallMonitor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         if ( e.KeyCode ==  Keys.F1)
         {
            ShowHelp("/How_To/Talker_Listener_Readouts_and_Display_Options.htm");
         }
      }
      /// <summary>
      /// LOOP_BUTTON marks Loop as active. SetPictureBoxLoopToIdle puts back RWQ_BUTTON_UP, the image
      /// that MouseUp uses.
      /// </summary>
      public void SetPictureBoxLoopToActive() 
      {
         pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.LOOP_BUTTON];
      }
      public void SetPictureBoxLoopToIdle() 
      {
         pictureBoxLoop.Image = imageListForButtons.Images[CTalkerListenerDefines.RWQ_BUTTON_UP];
      }
      /// <summary>
      /// True means ASCII only; false means Hex and ASCII.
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
      /// Writes "Last Updated " followed by CUtility.GetCurrentTime(false). The overload below
      /// shows any other status text instead.
      /// </summary>
      public void SetTextBoxUpdateTime()
      {
         textBoxLastUpdateTime.Text = "Last Updated " + CUtility.GetCurrentTime( false );
      }
      public void SetTextBoxUpdateTime( string strStatus )
      {
         textBoxLastUpdateTime.Text = strStatus;
      }
      /// <summary>
      /// Copy Selected does not follow bState; it is on only while rows are selected in the call
      /// monitor.
      /// </summary>
      public void SetMenuItemCallMonitorCopyClearPrint( bool bState )
      {
         menuItemCopy.Enabled = bState ;
         menuItemCopyCommandData.Enabled = bState ;
         menuItemCopyCommand.Enabled = bState ;
         if (listViewCallMonitor.SelectedItems.Count > 0 )
         {
            menuItemCopySelected.Enabled = true;
         }
         else 
         {
            menuItemCopySelected.Enabled = false;
         }
         menuItemClear.Enabled = bState ;
         menuItemPrint.Enabled = bState ;
      }
      public void SetMenuItemSaveScript( bool bState )
      {
         menuItemSaveScript.Enabled = bState;
      }
      /// <summary>
      /// With auto query off and terminator appending on, the text reads "AutoQuery - False ; Term
      /// Char - " plus the text from CUtility.GetTermCharAsString, then two spaces and "; ". With
      /// appending off, the terminator part is left out.
      /// </summary>
      public void SetLoopCountText()
      {
         textBoxLoopCount.Text = "AutoQuery - " + m_bAutoQueryOption + " ";
         if ( m_bAppendTermCharOption == true )
         {
            textBoxLoopCount.Text += "; Term Char - " + CUtility.GetTermCharAsString( m_strTermCharOption ) + "  ";
         }
         textBoxLoopCount.Text += "; ";
      }
      /// <summary>
      /// Adds the loop count after the settings; a count of 5 appends "Looping,N = 5;".
      /// </summary>
      public void SetLoopCountText( int nCount )
      {
         SetLoopCountText();
         textBoxLoopCount.Text += "Looping,N = " + nCount + ";";
      }
      /// <summary>
      /// These setters change only the gates. The image buttons stay enabled and report an error
      /// when clicked while their gate is off.
      /// </summary>
      public void SetReadWriteQueryButtons( bool bState )
      {
         m_bEnableReadWriteQueryButtons = bState;
      }
      public void SetCommandHistoryButtons( bool bState )
      {
         m_bEnableCommandHistoryButtons = bState;
      }
      /// <summary>
      /// F1 returns before the Enter check, and Enter runs the selected history entry through
      /// HandleCommandHistoryKeyPress.
      /// </summary>
      private void treeViewCommandHistory_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         // output the required help
         if ( e.KeyCode ==  Keys.F1)
         {
            ShowHelp("/How_To/Run,_Single_Step,_or_Loop_a_Command.htm");
            return;
         }
         // as we do not have access to the default button property, we
         // need to do the processing manually. This is when the user
         // presses the enter key the selected command history entry is executed
         if ( e.KeyValue == (int)Keys.Return )
         {
            treeViewCommandHistory.HandleCommandHistoryKeyPress();
         }
      }
      /// <summary>
      /// A double-click runs the selected entry the same way Enter does, under a wait cursor.
      /// </summary>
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
         treeViewCommandHistory.HandleCommandHistoryDragDrop( e );
      }
      /// <summary>
      /// Accepts a drop only when the source allows exactly Move and the data holds text, which is
      /// what treeViewCommandHistory_ItemDrag supplies. A source allowing both Copy and Move is
      /// refused, because the test is an exact equality.
      /// </summary>
      private void treeViewCommandHistory_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
      {
         if (e.AllowedEffect.Equals(DragDropEffects.Move))
         {
            if( e.Data.GetDataPresent(DataFormats.Text) == true)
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
         // Set the drag node and initiate the DragDrop; the dragged node becomes the selected
         // node, which the drop moves.
         System.Windows.Forms.TreeNode node = (System.Windows.Forms.TreeNode)e.Item;
         treeViewCommandHistory.SelectedNode = node;
         // Only nodes without children can be dragged, not script parents such as those built by
         // menuItemOpen_Click. The node's text is the drag data.
         if (node.GetNodeCount(false)== 0)
            treeViewCommandHistory.DoDragDrop(node.Text, DragDropEffects.Move);

      }
      public void SetTextBoxCommand( string strCommand )
      {
         textBoxCommand.Text = strCommand;
      }
      /// <summary>
      /// Other buttons, such as the extra side buttons, leave the previous value in place.
      /// </summary>
      private void DetermineMouseClick(MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Left)
         {
            m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_LEFT;
         }
         else if (e.Button == MouseButtons.Middle)
         {
            m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_MIDDLE;
         }
         else if (e.Button == MouseButtons.Right)
         {
            m_nMouseButton = CTalkerListenerDefines.MOUSE_BUTTON_RIGHT;
         }
      }
      private void menuItemTools_Popup(object sender, System.EventArgs e)
      {
         // This only enables Attribute Explorer; nothing here disables it again once the session
         // closes.
         if ( m_objInstrument.m_SessionOpenStatus == true )
         {
            menuItemAttributeExplorer.Enabled = true;
         }
      }
      private void ShowHelp( string strKeyword )
      {
         // The string is passed as the keyword for the fixed help file; callers pass topic paths
         // within it, or an empty string.
         Help.ShowHelp( this, strHelpfile, strKeyword );
      }
      /// <summary>
      /// Refresh repaints the status bar, and the repaint makes statusBar_DrawItem read the current
      /// s_nErrorCode, so set the code before calling this.
      /// </summary>
      internal void DisplayStatus()
      {
         statusBar.Refresh();         
      }
      /// <summary>
      /// Paints the owner-drawn panel: a light gray background, a success or error icon from
      /// imageListResource at a fixed 16 by 16 spot, and the text from
      /// CTalkerListenerDefines.GetErrorMessage, in green for code 0 or red otherwise, placed 25
      /// pixels right of the panel's left edge.
      /// </summary>
      private void statusBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent)
      {
         Graphics g= sbdevent.Graphics;
         g.FillRectangle(Brushes.LightGray, sbdevent.Bounds);
         // now draw the image in the current location
         Rectangle ImageRectangle = new Rectangle(0,4, 16,16);
         Image objImage = null;
         if ( CTalkerListenerDefines.s_nErrorCode == 0 )
         {
            objImage = imageListResource.Images[(int) EImageListEnum.eImageListSuccess];
         }
         else
         {
            objImage = imageListResource.Images[(int) EImageListEnum.eImageListError];
         }
         sbdevent.Graphics.DrawImage( objImage, ImageRectangle );
         // now write the text in some spaces away
         Point Location = new Point( sbdevent.Bounds.X, sbdevent.Bounds.Y );
         Location.X +=25;
         if ( CTalkerListenerDefines.s_nErrorCode == 0 )
         {
            sbdevent.Graphics.DrawString( 
               CTalkerListenerDefines.GetErrorMessage( CTalkerListenerDefines.s_nErrorCode ),
               statusBar.Font, System.Drawing.Brushes.Green, Location );
         }
         else
         {
            sbdevent.Graphics.DrawString( 
               CTalkerListenerDefines.GetErrorMessage( CTalkerListenerDefines.s_nErrorCode ),
               statusBar.Font, System.Drawing.Brushes.Red, Location );
         }
      }      
      /// <summary>
      /// Keeps the main Copy Selected item and the call monitor's own Copy Selected item in step
      /// with whether any rows are selected.
      /// </summary>
      private void listViewCallMonitor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         if (listViewCallMonitor.SelectedItems.Count > 0 )
         {
            menuItemCopySelected.Enabled = true;
            listViewCallMonitor.SetMenuItemCallMonitorCopySelected( true );
         }
         else 
         {
            menuItemCopySelected.Enabled = false;
            listViewCallMonitor.SetMenuItemCallMonitorCopySelected( false );
         }
      }      
      /// <summary>
      /// Shows the selected instrument's text as the tooltip, or a fixed message when nothing is
      /// selected or the list is empty.
      /// </summary>
      private void listViewInstrumentList_MouseHover(object sender, System.EventArgs e)
      {
         int nSelectedItemIndex = 0;
         bool bSelected = false;
         try
         {
            if ( listViewInstrumentList.Items.Count > 0)
            {
               // get the index of the currently selected item, if present
               for (int nCnt = 0; nCnt < listViewInstrumentList.Items.Count; nCnt++)				   
               {
                  if ( listViewInstrumentList.Items[nCnt].Selected == true)
                  {
                     nSelectedItemIndex = nCnt;
                     // Setting nCnt to Count ends the loop at the first selected item.
                     nCnt = listViewInstrumentList.Items.Count;
                     bSelected = true;
                  }
               }
               if ( bSelected == true )
                  toolTipGeneric.SetToolTip(listViewInstrumentList, listViewInstrumentList.Items[nSelectedItemIndex].Text);
               else
                  toolTipGeneric.SetToolTip(listViewInstrumentList, "No Instrument Selected");
            }
            else
            {
               // Exceptions below are caught and ignored, which leaves the previous tooltip in
               // place.
               toolTipGeneric.SetToolTip(listViewInstrumentList, "Instrument Not Found");
            }
         }
         catch (System.ArgumentException )
         {
         }
         catch(System.NullReferenceException )
         {
         }
         catch(System.Exception )
         {
         }
      }           
   }   
}
