/*
 * Shows a live table of VISA calls, each with a timestamp, a duration and the parameters or data,
 * and lets the user copy, save, print or log that table. ExecuteCommand is the entry point for
 * each traced call: it parses the string, trims the list to MAX_ITEM_COUNT and appends a row
 * through CCallMonitor. Start and Stop Capture write a StartCallMonitor flag under the user's
 * Preferences registry key and set m_bState. m_bState gates the Edit menu, the context menu and
 * the keyboard shortcuts, so the captured rows can only be copied or cleared while capture is
 * stopped. Dispose resets the registry flag when the form closes.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Visa = VisaRM;

namespace CallMonitor
{
	/// <summary>
	/// Displays a trace of VISA calls.
	/// </summary>
	public class CallMonitorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Install directory shared by the help file, the log file and the companion tools launched
		/// from the Tools menu.
		/// </summary>
		private const string strBeltaraVisaPath = @"C:\VXIPNP\WinNT\BeltaraVISA\Bin\";
		private const string strHelpfile = strBeltaraVisaPath + "Call_Monitor.chm";
		private const string strLogFilePath = strBeltaraVisaPath + "CallMonitor.log";
		private Visa.VisaRMClass VisaRMShared;
		private Visa.VisaRMCallbacks IVisaCallback;
		private Visa._IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler CommandProc;

		private System.ComponentModel.Container components;
		internal CCallMonitor listViewCallMonitor;
		private System.Windows.Forms.ColumnHeader Timestamp;
		private System.Windows.Forms.ColumnHeader ElapsedTime;
		private System.Windows.Forms.ColumnHeader ParametersData;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemPrint;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemCopyCommandData;
		private System.Windows.Forms.MenuItem menuItemCopySelected;
		private System.Windows.Forms.MenuItem menuItemClear;
		private System.Windows.Forms.MenuItem menuItemRun;
		private System.Windows.Forms.MenuItem menuItemStartCapture;
		private System.Windows.Forms.MenuItem menuItemStopCapture;
		private System.Windows.Forms.MenuItem menuItemOutputFilter;
		private System.Windows.Forms.MenuItem menuItemVisaOnly;
		private System.Windows.Forms.MenuItem menuItemTVCVISA;
		private System.Windows.Forms.MenuItem menuItemShowVisaEvents;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemTalkerListener;
		private System.Windows.Forms.MenuItem menuItemInstrumentManager;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemCallMonitorHelp;
		private System.Windows.Forms.MenuItem menuItemCustomerSupport;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.PictureBox pictureBoxBeltaraLogo;
		/// <summary>
		/// True while capture is on. The Edit menu, the context-menu items and the shortcuts in
		/// ProcessCmdKey act only when it is false.
		/// </summary>
		private bool m_bState = false;
		/// <summary>
		/// Hold the two parts of the most recent command string parsed by ExecuteCommand.
		/// </summary>
		private string m_strDuration, m_strCommand;
		private bool m_bRegistryKeyCreated = false;
		public string m_strLogFilename = strLogFilePath;
		/// <summary>
		/// Tracks whether logging was switched on through the Log To File toggle. The Options
		/// handler compares it with m_bLogToFile.
		/// </summary>
		private bool m_bfpCreated = false;
		private System.Windows.Forms.ContextMenu callMonitorContextMenu;
		private System.Windows.Forms.MenuItem menuItemContextMenuCopyAll;
		private System.Windows.Forms.MenuItem menuItemContextMenuCopyParameters;
		private System.Windows.Forms.MenuItem menuItemContextMenuCopySelected;
		private System.Windows.Forms.MenuItem menuItemContextMenuClear;
		/// <summary>
		/// Print buffer: menuItemPrint_Click fills it, and PrintDocument_PrintPage consumes it line
		/// by line across pages.
		/// </summary>
		private string m_strCallMonitorData;
		/// <summary>
		/// Colour passed to AppendList for every new row.
		/// </summary>
		public Color m_DisplayColor = SystemColors.WindowText;
		public bool m_bLogToFile = false;
		/// <summary>
		/// Log writer. WriteToLogFile and the Ctrl+L shortcut open it, and the toggle and Options
		/// handlers close it.
		/// </summary>
		public StreamWriter fp = null;
		private System.Windows.Forms.MenuItem menuItemLogToFile;
		/// <summary>
		/// Row limit for the list, enforced in ExecuteCommand. It starts at 1024; the Options
		/// dialog sets it when it returns OK.
		/// </summary>
		public ushort MAX_ITEM_COUNT = 1024;

		public CallMonitorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Each VISA call traced by the resource manager reaches ExecuteCommand, on this form's
			// thread.
			VisaRMShared = new Visa.VisaRMClass();
			VisaRMShared.GetCallbackInstance(ref IVisaCallback);
			CommandProc = new Visa._IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler(ExecuteCommand);
			IVisaCallback.ExecuteCommandProc += CommandProc;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Detaching the handler is wrapped in an empty catch, so any failure there, including
			// an unassigned callback object, does not stop disposal.
			if( disposing )
			{
				try
				{
					IVisaCallback.ExecuteCommandProc -= CommandProc;
				}
				catch(Exception)
				{
				}

				if (components != null) 
				{
					components.Dispose();
				}
				// A log writer that Ctrl+L opened and no entry closed yet.
				if(fp != null)
				{
					fp.Close();
				}
			}

			// This part runs whether or not disposing is true, so the registry is updated on
			// either path.
			RegistryKey regKey = Registry.CurrentUser;
			RegistryKey subKey = regKey.OpenSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences", true);

			if(m_bRegistryKeyCreated == true)
			{
				subKey.DeleteValue("StartCallMonitor");
				m_bRegistryKeyCreated = false;
			}
			// If capture is still on at shutdown, the StartCallMonitor flag is written back to "0"
			// so it does not stay set after the form is gone.
			if(m_bState == true)
			{
				subKey.SetValue("StartCallMonitor", "0");
				m_bState = false;
			}

			subKey.Close();
			regKey.Close();

			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the list, menus and logo. Every copy and clear item starts disabled and is
		/// enabled later by the popup and mouse handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CallMonitorForm));
			this.listViewCallMonitor = new CCallMonitor();
			this.Timestamp = new System.Windows.Forms.ColumnHeader();
			this.ElapsedTime = new System.Windows.Forms.ColumnHeader();
			this.ParametersData = new System.Windows.Forms.ColumnHeader();
			this.callMonitorContextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemContextMenuCopyAll = new System.Windows.Forms.MenuItem();
			this.menuItemContextMenuCopyParameters = new System.Windows.Forms.MenuItem();
			this.menuItemContextMenuCopySelected = new System.Windows.Forms.MenuItem();
			this.menuItemContextMenuClear = new System.Windows.Forms.MenuItem();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemPrint = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemCopyCommandData = new System.Windows.Forms.MenuItem();
			this.menuItemCopySelected = new System.Windows.Forms.MenuItem();
			this.menuItemClear = new System.Windows.Forms.MenuItem();
			this.menuItemLogToFile = new System.Windows.Forms.MenuItem();
			this.menuItemRun = new System.Windows.Forms.MenuItem();
			this.menuItemStartCapture = new System.Windows.Forms.MenuItem();
			this.menuItemStopCapture = new System.Windows.Forms.MenuItem();
			this.menuItemOutputFilter = new System.Windows.Forms.MenuItem();
			this.menuItemVisaOnly = new System.Windows.Forms.MenuItem();
			this.menuItemTVCVISA = new System.Windows.Forms.MenuItem();
			this.menuItemShowVisaEvents = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemTalkerListener = new System.Windows.Forms.MenuItem();
			this.menuItemInstrumentManager = new System.Windows.Forms.MenuItem();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemCallMonitorHelp = new System.Windows.Forms.MenuItem();
			this.menuItemCustomerSupport = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.pictureBoxBeltaraLogo = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// listViewCallMonitor
			// 
			this.listViewCallMonitor.AllowColumnReorder = true;
			this.listViewCallMonitor.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.Timestamp,
																								  this.ElapsedTime,
																								  this.ParametersData});
			this.listViewCallMonitor.ContextMenu = this.callMonitorContextMenu;
			this.listViewCallMonitor.Font = new System.Drawing.Font("Arial", 10F);
			this.listViewCallMonitor.FullRowSelect = true;
			this.listViewCallMonitor.Location = new System.Drawing.Point(8, 8);
			this.listViewCallMonitor.Name = "listViewCallMonitor";
			this.listViewCallMonitor.Size = new System.Drawing.Size(664, 232);
			this.listViewCallMonitor.TabIndex = 0;
			this.listViewCallMonitor.View = System.Windows.Forms.View.Details;
			this.listViewCallMonitor.ContextMenuChanged += new System.EventHandler(this.listViewCallMonitor_ContextMenuChanged);
			// 
			// Timestamp
			// 
			this.Timestamp.Text = "Timestamp";
			this.Timestamp.Width = 180;
			// 
			// ElapsedTime
			// 
			this.ElapsedTime.Text = "Elapsed Time";
			this.ElapsedTime.Width = 100;
			// 
			// ParametersData
			// 
			this.ParametersData.Text = "Parameters / Data";
			this.ParametersData.Width = 375;
			// 
			// callMonitorContextMenu
			// 
			this.callMonitorContextMenu.Popup += new System.EventHandler(this.callMonitorContextMenu_Popup);
			this.callMonitorContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this.menuItemContextMenuCopyAll,
																									this.menuItemContextMenuCopyParameters,
																									this.menuItemContextMenuCopySelected,
																									this.menuItemContextMenuClear});
			// 
			// menuItemContextMenuCopyAll
			// 
			this.menuItemContextMenuCopyAll.Enabled = false;
			this.menuItemContextMenuCopyAll.Index = 0;
			this.menuItemContextMenuCopyAll.Text = "Copy &All                              Ctrl+A";
			this.menuItemContextMenuCopyAll.Click += new System.EventHandler(this.menuItemContextMenuCopyAll_Click);
			// 
			// menuItemContextMenuCopyParameters
			// 
			this.menuItemContextMenuCopyParameters.Enabled = false;
			this.menuItemContextMenuCopyParameters.Index = 1;
			this.menuItemContextMenuCopyParameters.Text = "Copy Parameters / &Data    Ctrl+D";
			this.menuItemContextMenuCopyParameters.Click += new System.EventHandler(this.menuItemContextMenuCopyParameters_Click);
			// 
			// menuItemContextMenuCopySelected
			// 
			this.menuItemContextMenuCopySelected.Enabled = false;
			this.menuItemContextMenuCopySelected.Index = 2;
			this.menuItemContextMenuCopySelected.Text = "Copy &Selected                    Ctrl+S";
			this.menuItemContextMenuCopySelected.Click += new System.EventHandler(this.menuItemContextMenuCopySelected_Click);
			// 
			// menuItemContextMenuClear
			// 
			this.menuItemContextMenuClear.Enabled = false;
			this.menuItemContextMenuClear.Index = 3;
			this.menuItemContextMenuClear.Text = "Clea&r                                   Del";
			this.menuItemContextMenuClear.Click += new System.EventHandler(this.menuItemContextMenuClear_Click);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemFile,
																					 this.menuItemEdit,
																					 this.menuItemRun,
																					 this.menuItemTools,
																					 this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemSave,
																						  this.menuItemPrint,
																						  this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 0;
			this.menuItemSave.Text = "&Save...";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemPrint
			// 
			this.menuItemPrint.Index = 1;
			this.menuItemPrint.Text = "&Print...";
			this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemCopy,
																						  this.menuItemCopyCommandData,
																						  this.menuItemCopySelected,
																						  this.menuItemClear,
																						  this.menuItemLogToFile});
			this.menuItemEdit.Text = "&Edit";
			this.menuItemEdit.Popup += new System.EventHandler(this.menuItemEdit_Popup);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Enabled = false;
			this.menuItemCopy.Index = 0;
			this.menuItemCopy.Text = "Copy &All                              Ctrl+A";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemCopyCommandData
			// 
			this.menuItemCopyCommandData.Enabled = false;
			this.menuItemCopyCommandData.Index = 1;
			this.menuItemCopyCommandData.Text = "Copy Parameters / &Data    Ctrl+D";
			this.menuItemCopyCommandData.Click += new System.EventHandler(this.menuItemCopyCommandData_Click);
			// 
			// menuItemCopySelected
			// 
			this.menuItemCopySelected.Enabled = false;
			this.menuItemCopySelected.Index = 2;
			this.menuItemCopySelected.Text = "Copy &Selected                    Ctrl+S";
			this.menuItemCopySelected.Click += new System.EventHandler(this.menuItemCopySelected_Click);
			// 
			// menuItemClear
			// 
			this.menuItemClear.Enabled = false;
			this.menuItemClear.Index = 3;
			this.menuItemClear.Text = "Clea&r                                   Del";
			this.menuItemClear.Click += new System.EventHandler(this.menuItemClear_Click);
			// 
			// menuItemLogToFile
			// 
			this.menuItemLogToFile.Index = 4;
			this.menuItemLogToFile.Text = "&Log To File                          Ctrl+L";
			this.menuItemLogToFile.Click += new System.EventHandler(this.menuItemLogToFile_Click);
			// 
			// menuItemRun
			// 
			this.menuItemRun.Index = 2;
			this.menuItemRun.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemStartCapture,
																						 this.menuItemStopCapture,
																						 this.menuItemOutputFilter,
																						 this.menuItemShowVisaEvents});
			this.menuItemRun.Text = "&Run";
			this.menuItemRun.Popup += new System.EventHandler(this.menuItemRun_Popup);
			// 
			// menuItemStartCapture
			// 
			this.menuItemStartCapture.Index = 0;
			this.menuItemStartCapture.Text = "Start Capture";
			this.menuItemStartCapture.Click += new System.EventHandler(this.menuItemStartCapture_Click);
			// 
			// menuItemStopCapture
			// 
			this.menuItemStopCapture.Checked = true;
			this.menuItemStopCapture.Index = 1;
			this.menuItemStopCapture.Text = "Stop Capture";
			this.menuItemStopCapture.Click += new System.EventHandler(this.menuItemStopCapture_Click);
			// 
			// menuItemOutputFilter
			// 
			this.menuItemOutputFilter.Index = 2;
			this.menuItemOutputFilter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuItemVisaOnly,
																								 this.menuItemTVCVISA});
			this.menuItemOutputFilter.Text = "Output Filter";
			this.menuItemOutputFilter.Visible = false;
			// 
			// menuItemVisaOnly
			// 
			this.menuItemVisaOnly.Index = 0;
			this.menuItemVisaOnly.Text = "VISA Only";
			// 
			// menuItemTVCVISA
			// 
			this.menuItemTVCVISA.Index = 1;
			this.menuItemTVCVISA.Text = "TVC && VISA";
			// 
			// menuItemShowVisaEvents
			// 
			this.menuItemShowVisaEvents.Index = 3;
			this.menuItemShowVisaEvents.Text = "Show Visa Events";
			this.menuItemShowVisaEvents.Visible = false;
			// 
			// menuItemTools
			// 
			this.menuItemTools.Index = 3;
			this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemTalkerListener,
																						   this.menuItemInstrumentManager,
																						   this.menuItemOptions});
			this.menuItemTools.Text = "&Tools";
			// 
			// menuItemTalkerListener
			// 
			this.menuItemTalkerListener.Index = 0;
			this.menuItemTalkerListener.Text = "Talker &Listener";
			this.menuItemTalkerListener.Click += new System.EventHandler(this.menuItemTalkerListener_Click);
			// 
			// menuItemInstrumentManager
			// 
			this.menuItemInstrumentManager.Index = 1;
			this.menuItemInstrumentManager.Text = "&Instrument Manager";
			this.menuItemInstrumentManager.Click += new System.EventHandler(this.menuItemInstrumentManager_Click);
			// 
			// menuItemOptions
			// 
			this.menuItemOptions.Index = 2;
			this.menuItemOptions.Text = "&Options...";
			this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 4;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemCallMonitorHelp,
																					   this.menuItemCustomerSupport,
																					   this.menuItemAbout});
			this.menuItemHelp.Text = "&Help";
			// 
			// menuItemCallMonitorHelp
			// 
			this.menuItemCallMonitorHelp.Index = 0;
			this.menuItemCallMonitorHelp.Text = "Call Monitor Help";
			this.menuItemCallMonitorHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItemCustomerSupport
			// 
			this.menuItemCustomerSupport.Index = 1;
			this.menuItemCustomerSupport.Text = "Customer Support";
			this.menuItemCustomerSupport.Click += new System.EventHandler(this.menuItemCustomerSupport_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 2;
			this.menuItemAbout.Text = "&About Call Monitor...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// pictureBoxBeltaraLogo
			// 
			this.pictureBoxBeltaraLogo.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxBeltaraLogo.Enabled = false;
			this.pictureBoxBeltaraLogo.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold);
			this.pictureBoxBeltaraLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBeltaraLogo.Image")));
			this.pictureBoxBeltaraLogo.Location = new System.Drawing.Point(560, 248);
			this.pictureBoxBeltaraLogo.Name = "pictureBoxBeltaraLogo";
			this.pictureBoxBeltaraLogo.Size = new System.Drawing.Size(110, 24);
			this.pictureBoxBeltaraLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxBeltaraLogo.TabIndex = 7;
			this.pictureBoxBeltaraLogo.TabStop = false;
			// 
			// CallMonitorForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(680, 327);
			this.Controls.Add(this.pictureBoxBeltaraLogo);
			this.Controls.Add(this.listViewCallMonitor);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "CallMonitorForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "OpenChoice Call Monitor";
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Clipboard access and the common dialogs need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new CallMonitorForm());
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Double buffering with all painting in WM_PAINT reduces flicker while rows are
			// appended quickly.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);

			listViewCallMonitor.Initialize();

			// Capture starts as soon as the form loads, so the Edit menu starts disabled.
			menuItemStartCapture_Click(sender, e);
		}

		private void Form1_Resize(object sender, System.EventArgs e)
		{
			listViewCallMonitor.ResizeList();
			// The offset equals the logo's 110-pixel width, which keeps its right edge aligned
			// with the list and places it 2 pixels below the list.
			pictureBoxBeltaraLogo.Left = listViewCallMonitor.Right - 110;
			pictureBoxBeltaraLogo.Top = listViewCallMonitor.Bottom+2;
		}

		internal static string GetCurrentTime()
		{
			DateTime currTime = DateTime.Now;
			string strCurrTime = currTime.ToShortDateString() + " " + currTime.ToShortTimeString();
			// Seconds are padded to two digits and milliseconds to three. For example, 5 s and
			// 42 ms give "05.042".
			strCurrTime = strCurrTime + " " + currTime.Second.ToString().PadLeft(2,'0') + "." + currTime.Millisecond.ToString().PadLeft(3,'0');
			return strCurrTime;
		}

		public void ExecuteCommand(string CommandString)
		{
			char [] delimiter = " ,:".ToCharArray();
			string[] strReceivedTokens = null;	

			// The limit of 2 splits only at the first space, comma or colon. For example, "12
			// viWrite(x, y)" yields duration "12" and command "viWrite(x, y)", and any later
			// delimiters stay in the command.
			strReceivedTokens = CommandString.Split(delimiter,2);
			int count = 0;
			// A string with no delimiter is all command and has no duration.
			m_strDuration = "";
			foreach(string strToken in strReceivedTokens)
			{
				if(count==0 && strReceivedTokens.Length > 1)
				{
					m_strDuration = strToken;
				}
				else
				{
					m_strCommand = strToken;
				}
				count++;
			}

			// With MAX_ITEM_COUNT 100 and 100 rows, the oldest row is dropped before the new one is
			// appended; after the limit was lowered, as many oldest rows as needed. The oldest row
			// is the one appended first, wherever a sort has put it.
			while(listViewCallMonitor.Items.Count >= MAX_ITEM_COUNT)
			{
				listViewCallMonitor.OldestItem().Remove();
			}

			listViewCallMonitor.AppendList(GetCurrentTime(), m_strDuration, m_strCommand, m_DisplayColor);

			// Each logged entry gets a fresh timestamp, which is taken separately from the one
			// shown in the list.
			if(m_bLogToFile == true)
			{
				WriteToLogFile("Time: "+GetCurrentTime()+" Duration: "+m_strDuration+" Command: "+m_strCommand);
			}
		}

		private void menuItemStartCapture_Click(object sender, System.EventArgs e)
		{
			RegistryKey regKey = Registry.CurrentUser;
			RegistryKey subKey = regKey.OpenSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences", true);
			if(subKey == null)
			{
				subKey = regKey.CreateSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences");
				m_bRegistryKeyCreated = true;
			}

			// This sets the StartCallMonitor value under the HKCU Preferences key to "1".
			// OpenSubKey is given writable access so that SetValue can write it.
			subKey.SetValue("StartCallMonitor", "1");

			menuItemStartCapture.Checked = true;
			menuItemStopCapture.Checked = false;

			m_bState = true;

			subKey.Close();
			regKey.Close();

			// The Edit menu is disabled during capture so the list cannot be copied or cleared
			// while it is still changing.
			menuItemEdit.Enabled = false;
		}

		private void menuItemStopCapture_Click(object sender, System.EventArgs e)
		{
			RegistryKey regKey = Registry.CurrentUser;
			RegistryKey subKey = regKey.OpenSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences", true);

			subKey.SetValue("StartCallMonitor", "0");

			menuItemStartCapture.Checked = false;
			menuItemStopCapture.Checked = true;

			m_bState = false;

			subKey.Close();
			regKey.Close();

			menuItemEdit.Enabled = true;
		}

		/// <summary>
		/// Re-syncs the two check marks from m_bState each time the Run menu opens.
		/// </summary>
		private void menuItemRun_Popup(object sender, System.EventArgs e)
		{
			if(m_bState == true)
			{
				menuItemStartCapture.Checked = true;
				menuItemStopCapture.Checked = false;
			}
			else
			{
				menuItemStartCapture.Checked = false;
				menuItemStopCapture.Checked = true;
			}
		}

		internal bool CopyToClipboard(string strData)
		{
			bool bReturnVal = false;
			// An empty string returns false and leaves the clipboard unchanged.
			if(strData.Length != 0)
			{
				IDataObject dObj = new DataObject();
				dObj.SetData(DataFormats.Text, strData);
				// Passing true keeps the text on the clipboard after the application exits.
				Clipboard.SetDataObject(dObj, true);
				bReturnVal = true;
			}
			return bReturnVal;
		}

		/// <summary>
		/// Each copy handler asks CCallMonitor to build the text and copies it to the clipboard
		/// only when that call reports data.
		/// </summary>
		private void menuItemContextMenuCopyParameters_Click(object sender, System.EventArgs e)
		{
			string strCopyData="";			
			if(listViewCallMonitor.CopyCommandData(out strCopyData)==true)
			{
				CopyToClipboard(strCopyData);
			}
		}

		private void menuItemContextMenuCopyAll_Click(object sender, System.EventArgs e)
		{
			string strCopyData="";			
			if(listViewCallMonitor.CopyAll(out strCopyData)==true)
			{
				CopyToClipboard(strCopyData);
			}
		}

		private void menuItemContextMenuCopySelected_Click(object sender, System.EventArgs e)
		{
			string strCopyData="";			
			if(listViewCallMonitor.CopySelected(out strCopyData)==true)
			{
				CopyToClipboard(strCopyData);
			}
		}

		/// <summary>
		/// Clearing the list also disables both the context-menu and Edit-menu copies of every
		/// action, because there is nothing left to act on.
		/// </summary>
		private void menuItemContextMenuClear_Click(object sender, System.EventArgs e)
		{
			listViewCallMonitor.Items.Clear();

			menuItemContextMenuCopyAll.Enabled = false;
			menuItemContextMenuCopyParameters.Enabled = false;
			menuItemContextMenuCopySelected.Enabled = false;
			menuItemContextMenuClear.Enabled = false;

			menuItemCopy.Enabled = false;
			menuItemCopyCommandData.Enabled = false;
			menuItemCopySelected.Enabled = false;
			menuItemClear.Enabled = false;
		}

		private void listViewCallMonitor_ContextMenuChanged(object sender, System.EventArgs e)
		{
			if(listViewCallMonitor.Items.Count > 0)
			{
				menuItemContextMenuCopyAll.Enabled = true;
			}
		}

		/// <summary>
		/// The Edit-menu handlers forward to the matching context-menu handlers, so both menus
		/// share one implementation.
		/// </summary>
		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			menuItemContextMenuCopyAll_Click(sender, e);
		}

		private void menuItemCopyCommandData_Click(object sender, System.EventArgs e)
		{
			menuItemContextMenuCopyParameters_Click(sender, e);
		}

		private void menuItemCopySelected_Click(object sender, System.EventArgs e)
		{
			menuItemContextMenuCopySelected_Click(sender, e);
		}

		private void menuItemClear_Click(object sender, System.EventArgs e)
		{
			menuItemContextMenuClear_Click(sender, e);
		}

		private void callMonitorContextMenu_Popup(object sender, System.EventArgs e)
		{
			// The context items are enabled only with rows present and capture stopped, each
			// time the menu opens. Copy Selected also requires a selection.
			if((listViewCallMonitor.Items.Count > 0)&&(m_bState == false))
			{
				menuItemContextMenuCopyAll.Enabled = true;
				menuItemContextMenuCopyParameters.Enabled = true;

				if(listViewCallMonitor.SelectedItems.Count > 0)
				{
					menuItemContextMenuCopySelected.Enabled = true;
				}
				else
				{
					menuItemContextMenuCopySelected.Enabled = false;
				}

				menuItemContextMenuClear.Enabled = true;
			}
			else
			{
				menuItemContextMenuCopyAll.Enabled = false;
				menuItemContextMenuCopyParameters.Enabled = false;
				menuItemContextMenuCopySelected.Enabled = false;
				menuItemContextMenuClear.Enabled = false;
			}
		}

		/// <summary>
		/// Recomputes which Edit items are enabled from the current row and selection counts each
		/// time the menu opens.
		/// </summary>
		private void menuItemEdit_Popup(object sender, System.EventArgs e)
		{
			if(listViewCallMonitor.Items.Count > 0)
			{
				menuItemCopy.Enabled = true;
				menuItemCopyCommandData.Enabled = true;

				if(listViewCallMonitor.SelectedItems.Count > 0)
				{
					menuItemCopySelected.Enabled = true;
				}
				else
				{
					menuItemCopySelected.Enabled = false;
				}

				menuItemClear.Enabled = true;
			}
			else
			{
				menuItemCopy.Enabled = false;
				menuItemCopyCommandData.Enabled = false;
				menuItemCopySelected.Enabled = false;
				menuItemClear.Enabled = false;
			}
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			// Returns early when the list is empty, so no dialog is shown.
			if(listViewCallMonitor.Items.Count < 1)
			{
				MessageBox.Show("No Data to Save");
				return;
			}

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Call Monitor Data (*.txt)|*.txt";
			saveFileDialog.FilterIndex = 2 ;
			saveFileDialog.RestoreDirectory = true ;
			string strCallMonitorData;

			bool bDataPresent = listViewCallMonitor.CopyAll(out strCallMonitorData);
			if(bDataPresent ==true)
			{
				if(saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					// FileMode.Create overwrites an existing file of the same name.
					FileStream fStr = new FileStream(saveFileDialog.FileName, FileMode.Create);
					StreamWriter sWr = new StreamWriter(fStr);

					if((strCallMonitorData!=null)&&(strCallMonitorData.Length>0))
					{
						sWr.Write(strCallMonitorData);
					}
					
					sWr.Close();
					fStr.Close();
					
					sWr = null;
					fStr = null;
				}
			}
			else
			{
				MessageBox.Show("No Data to Save");
				saveFileDialog = null;
				return;
			}			
		}

		/// <summary>
		/// Collects either the selected rows or all rows into m_strCallMonitorData, then prints
		/// them in landscape through PrintDocument_PrintPage.
		/// </summary>
		private void menuItemPrint_Click(object sender, System.EventArgs e)
		{
			if(listViewCallMonitor.Items.Count < 1)
			{
				MessageBox.Show("No Data to Print");
				return;
			}

			PrintDialog pDialog = new PrintDialog();
			pDialog.PrinterSettings = new PrinterSettings();
			pDialog.Document = new PrintDocument();
			pDialog.Document.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
			pDialog.Document.DefaultPageSettings.Landscape = true;

			int NumberOfSelectedItems = listViewCallMonitor.SelectedIndices.Count;

			// When rows are selected, the dialog offers "Selection" and starts with it chosen.
			// Otherwise only all rows can be printed.
			if(NumberOfSelectedItems > 0)
			{
				pDialog.AllowSelection = true;
				pDialog.PrinterSettings.PrintRange = PrintRange.Selection;
			}

			if(pDialog.ShowDialog() != DialogResult.OK)
			{
				pDialog.Dispose();
				return;
			}

			try
			{
				m_strCallMonitorData = "";
				bool bDataPresent = false;

				if(pDialog.AllowSelection == true)
				{
					if(pDialog.PrinterSettings.PrintRange == PrintRange.Selection)
					{
						bDataPresent = listViewCallMonitor.CopySelected(out m_strCallMonitorData);
					}
					else
					{
						bDataPresent = listViewCallMonitor.CopyAll(out m_strCallMonitorData);
					}
				}
				else
				{
					bDataPresent = listViewCallMonitor.CopyAll(out m_strCallMonitorData);
				}

				if(bDataPresent==false)
				{
					pDialog.Dispose();
					return;
				}

				// Print runs the PrintPage loop, which drains m_strCallMonitorData one page at a
				// time.
				pDialog.Document.Print();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				pDialog.Dispose();
			}
		}

		private void PrintDocument_PrintPage(object sender, PrintPageEventArgs ev)
		{
			Font numberFont = new Font("Arial", 10);
			float linesPerPage = 0;
			float yPos = 0;
			int count = 0;
			float leftMargin = ev.MarginBounds.Left;
			float topMargin = ev.MarginBounds.Top;
			string line = null;

			linesPerPage = ev.MarginBounds.Height / numberFont.GetHeight(ev.Graphics);

			// Iterate over the data, printing each line.
			string strLocalData = m_strCallMonitorData;
			// Each GetLine call stores the unread remainder back into m_strCallMonitorData, so the
			// next page resumes where this one stopped.
			while ( (count < linesPerPage) && ( (line = GetLine(strLocalData, out m_strCallMonitorData)) != null ))
			{
				strLocalData = m_strCallMonitorData;
				yPos = topMargin + (count * numberFont.GetHeight(ev.Graphics));
				ev.Graphics.DrawString (line, numberFont, Brushes.Black, leftMargin, yPos, StringFormat.GenericDefault);
				count++;
			}

			// If more lines exist, print another page.
			if(line != null && m_strCallMonitorData.Length > 0)
			{
				// The loop ended on the page limit with data left for the next page.
				ev.HasMorePages = true;
			}
			else
			{
				ev.HasMorePages = false;
			}
			numberFont.Dispose();
		}

		/// <summary>
		/// Splits off the first line of strDataIn and returns the rest through strDataOut. Empty
		/// input returns null, which ends printing.
		/// </summary>
		private string GetLine(string strDataIn, out string strDataOut)
		{
			string strReturnVal="";
			strDataOut = "";

			if(strDataIn.Length==0)
			{
				return null;
			}

			int location = strDataIn.IndexOf('\n');

			if( location != -1)
			{
				// Drops the \r of a CRLF pair; a bare \n ends the line too. For example,
				// "a\r\nb\r\n" returns "a" and leaves "b\r\n".
				strReturnVal = strDataIn.Substring(0, location).TrimEnd('\r');
				strDataOut = strDataIn.Remove(0, location+1);
			}

			return strReturnVal;
		}

		/// <summary>
		/// Exiting closes the form, so Dispose runs and resets the registry flag.
		/// </summary>
		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Launches the companion executable from the install directory through the shell. On
		/// failure it shows a message, and the cursor is restored on both paths.
		/// </summary>
		private void menuItemTalkerListener_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process talkerListenerProc = new System.Diagnostics.Process();
			talkerListenerProc.StartInfo.UseShellExecute = true;
			talkerListenerProc.StartInfo.FileName = strBeltaraVisaPath + "TalkerListener.exe";
			try
			{
				Cursor = Cursors.WaitCursor;
				talkerListenerProc.Start();
			}
			catch
			{
				Cursor = Cursors.Default;
				MessageBox.Show("Could Not Start Talker Listener");
				talkerListenerProc = null;
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Follows the same pattern as the Talker Listener launcher, using a different executable.
		/// </summary>
		private void menuItemInstrumentManager_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process instrumentManagerProc = new System.Diagnostics.Process();
			instrumentManagerProc.StartInfo.UseShellExecute = true;
			instrumentManagerProc.StartInfo.FileName = strBeltaraVisaPath + "DalriVia.exe";
			try
			{
				Cursor = Cursors.WaitCursor;
				instrumentManagerProc.Start();
			}
			catch
			{
				Cursor = Cursors.Default;
				MessageBox.Show("Could Not Start Instrument Manager");
				instrumentManagerProc = null;
			}
			Cursor = Cursors.Default;
		}

		private void menuItemOptions_Click(object sender, System.EventArgs e)
		{
			Options optionsDialog = new Options(this);
			if( optionsDialog.ShowDialog().Equals(DialogResult.OK))
			{
				// The new limit applies on the next ExecuteCommand. The list is not trimmed here.
				MAX_ITEM_COUNT = optionsDialog.m_nMaxListSize;

				// When m_bLogToFile and m_bfpCreated disagree, the handler forces the menu check
				// and reuses the toggle. Clearing Checked makes the toggle turn logging on, and
				// setting it makes the toggle turn logging off.
				if(m_bLogToFile == true)
				{
					if(m_bfpCreated == false)
					{
						menuItemLogToFile.Checked = false;
						menuItemLogToFile_Click(sender,e);
					}
				}
				else if(m_bfpCreated == true)
				{
					// Close the previous file before opening another
					if(fp!=null)
					{
						// Any open writer is closed before the toggle's off branch runs.
						fp.Close();
					}
					menuItemLogToFile.Checked = true;
					m_strLogFilename = optionsDialog.m_strLogFilename;
					menuItemLogToFile_Click(sender,e);
				}
			}
			optionsDialog.Dispose();
		}

		/// <summary>
		/// Opens the help file at the given keyword. An empty keyword opens it at its default page.
		/// </summary>
		private void ShowHelp(string strKeyword)
		{
			System.Windows.Forms.Help.ShowHelp(this, strHelpfile, strKeyword);
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			ShowHelp("");
		}

		/// <summary>
		/// Opens the same help file as the Help item.
		/// </summary>
		private void menuItemCustomerSupport_Click(object sender, System.EventArgs e)
		{
			ShowHelp("");
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			About aboutDialog = new About();
			aboutDialog.ShowDialog();
			aboutDialog.Dispose();
		}

		/// <summary>
		/// Turning logging on only sets the flags, and WriteToLogFile opens the file for each
		/// entry. Turning it off closes any open writer.
		/// </summary>
		private void menuItemLogToFile_Click(object sender, System.EventArgs e)
		{
			if(menuItemLogToFile.Checked.Equals(false))
			{
				menuItemLogToFile.Checked = true;
				m_bLogToFile = true;
				m_bfpCreated = true;
			}
			else
			{
				menuItemLogToFile.Checked = false;
				m_bfpCreated = false;

				if(m_bLogToFile == true)
				{
					if(fp!=null)
					{
						fp.Close();
					}
					m_bLogToFile = false;
				}
			}
		}

		/// <summary>
		/// Reopens the fixed log path in append mode for every entry, writes one line, then flushes
		/// and closes it, so the file is not held open between calls. Any open writer is closed
		/// first. Exceptions from opening the file propagate to ExecuteCommand.
		/// </summary>
		public bool WriteToLogFile(string s)
		{
			if(fp!=null)
			{
				fp.Close();
			}

			fp = File.AppendText(m_strLogFilename);

			if(fp!=null)
			{
				fp.WriteLine(s);
				fp.Flush();
				fp.Close();
			}
			// Always returns true.
			return true;
		}

		
		/// <summary>
		/// Returning true marks a shortcut as handled so it does not reach the list view. Unmatched
		/// keys go to the base handler.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) 
		{
			// During capture, every key bypasses the shortcuts below.
			if(m_bState == true)
			{
				return(base.ProcessCmdKey(ref msg, keyData));
			}

			switch (keyData) 
			{
				case Keys.Control | Keys.A :
					{
						string strCopyData="";			
						if(listViewCallMonitor.CopyAll(out strCopyData)==true)
						{
							CopyToClipboard(strCopyData);
						}
					}
					break;
                    
				case Keys.Control | Keys.D :
					{
						string strCopyData="";			
						if(listViewCallMonitor.CopyCommandData(out strCopyData)==true)
						{
							CopyToClipboard(strCopyData);
						}
					}
					break;

				// Ctrl+C copies all rows, the same as Ctrl+A.
				case Keys.Control | Keys.C :
					{
						string strCopyData="";			
						if(listViewCallMonitor.CopyAll(out strCopyData)==true)
						{
							CopyToClipboard(strCopyData);
						}
					}
					break;

				case Keys.Control | Keys.S :
					{
						string strCopyData="";			
						if(listViewCallMonitor.CopySelected(out strCopyData)==true)
						{
							CopyToClipboard(strCopyData);
						}
					}
					break;

				// Delete clears the rows without touching menu items, because the Edit popup and
				// the right-click handler recompute those.
				case Keys.Delete:
					listViewCallMonitor.Items.Clear();
					break;
                    
				case Keys.Control | Keys.L :
					if(menuItemLogToFile.Checked.Equals(false))
					{
						menuItemLogToFile.Checked = true;
						m_bLogToFile = true;
						// Unlike the menu toggle, this path opens the log writer immediately.
						fp = File.AppendText(m_strLogFilename);
						m_bfpCreated = true;
					}
					else
					{
						menuItemLogToFile.Checked = false;
						m_bfpCreated = false;

						if(m_bLogToFile == true)
						{
							if(fp!=null)
							{
								fp.Close();
							}
							m_bLogToFile = false;
						}
					}
					break;
    
				default:
					return(base.ProcessCmdKey(ref msg, keyData));
			}
			return(true);
		}

	}
}
