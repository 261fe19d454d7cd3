/*
 * Shows a small Windows Forms dialog that keeps three on/off preferences as the strings "1" and
 * "0". The constructor builds the controls, reads the three stored values through the remote API,
 * and then sets the check boxes to match. Each check box change updates its string and sends all
 * three values back through a new remote API object. Hovering a box loads its tooltip text from
 * XML by key. The Done picture box, Escape or Enter closes and disposes the form.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
#endregion

namespace DalriVia
{
	/// <summary>
	/// Dialog for editing the application preferences.
	/// </summary>
	public class Preferences : System.Windows.Forms.Form
	{ 
		private System.Windows.Forms.CheckBox popUpCheckBox;
		private System.Windows.Forms.CheckBox detStatuscheckBox;
		private System.Windows.Forms.CheckBox strtUpcheckBox;
		private System.Windows.Forms.PictureBox DonPrefPicBox;
		/// <summary>
		/// Index into imageListForButtons of the image shown while the Done picture box is pressed.
		/// </summary>
		private static int PREF_BUTTON_DOWN = 1;
		
		//Buttons Tool Tip
		private System.Windows.Forms.Label SCDoneLabel;
		private System.Windows.Forms.ToolTip PrefToolTip; 
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// A value of "1" shows the box checked. Any other value, null included, shows it
		/// unchecked.
		/// </summary>
		public string strtUp="0";
		public string detStatPref="0";
		public string popUpPref="0";
		private System.Windows.Forms.ImageList imageListForButtons;
		/// <summary>
		/// Used only by the hover handlers to look up tooltip text by key.
		/// </summary>
		CManageXML mngXML =  new CManageXML();

		public Preferences() : base()
		{
			// GetPreferences must run before SetPrefUI, or the boxes reflect the "0" field
			// defaults instead of the stored values.
			InitializeComponent();

			AutoScaleBaseSize = new System.Drawing.Size(5,13);
			
			// These three styles together paint the form into an off-screen buffer, which reduces
			// flicker.
			this.SetStyle ( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle ( ControlStyles.UserPaint, true );
			this.SetStyle ( ControlStyles.DoubleBuffer, true );

			//Get the stored preferences
			GetPreferences();
			//Set the UI
			SetPrefUI();
		}

		protected override void OnPaintBackground ( System.Windows.Forms.PaintEventArgs pevent ) 
		{
			base.OnPaintBackground ( pevent ); 
		}	
		
		/// Dispose
		///
		/// <param name='disposing'>Is the process going to dispose of stuff?</param>
		///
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
			GC.Collect();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Preferences));
			this.popUpCheckBox = new System.Windows.Forms.CheckBox();
			this.detStatuscheckBox = new System.Windows.Forms.CheckBox();
			this.strtUpcheckBox = new System.Windows.Forms.CheckBox();
			this.DonPrefPicBox = new System.Windows.Forms.PictureBox();
			this.SCDoneLabel = new System.Windows.Forms.Label();
			this.PrefToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.imageListForButtons = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// popUpCheckBox
			// 
			this.popUpCheckBox.AccessibleDescription = resources.GetString("popUpCheckBox.AccessibleDescription");
			this.popUpCheckBox.AccessibleName = resources.GetString("popUpCheckBox.AccessibleName");
			this.popUpCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("popUpCheckBox.Anchor")));
			this.popUpCheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("popUpCheckBox.Appearance")));
			this.popUpCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.popUpCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("popUpCheckBox.BackgroundImage")));
			this.popUpCheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("popUpCheckBox.CheckAlign")));
			this.popUpCheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("popUpCheckBox.Dock")));
			this.popUpCheckBox.Enabled = ((bool)(resources.GetObject("popUpCheckBox.Enabled")));
			this.popUpCheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("popUpCheckBox.FlatStyle")));
			this.popUpCheckBox.Font = ((System.Drawing.Font)(resources.GetObject("popUpCheckBox.Font")));
			this.popUpCheckBox.ForeColor = System.Drawing.Color.White;
			this.popUpCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("popUpCheckBox.Image")));
			this.popUpCheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("popUpCheckBox.ImageAlign")));
			this.popUpCheckBox.ImageIndex = ((int)(resources.GetObject("popUpCheckBox.ImageIndex")));
			this.popUpCheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("popUpCheckBox.ImeMode")));
			this.popUpCheckBox.Location = ((System.Drawing.Point)(resources.GetObject("popUpCheckBox.Location")));
			this.popUpCheckBox.Name = "popUpCheckBox";
			this.popUpCheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("popUpCheckBox.RightToLeft")));
			this.popUpCheckBox.Size = ((System.Drawing.Size)(resources.GetObject("popUpCheckBox.Size")));
			this.popUpCheckBox.TabIndex = ((int)(resources.GetObject("popUpCheckBox.TabIndex")));
			this.popUpCheckBox.Text = resources.GetString("popUpCheckBox.Text");
			this.popUpCheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("popUpCheckBox.TextAlign")));
			this.PrefToolTip.SetToolTip(this.popUpCheckBox, resources.GetString("popUpCheckBox.ToolTip"));
			this.popUpCheckBox.Visible = ((bool)(resources.GetObject("popUpCheckBox.Visible")));
			this.popUpCheckBox.MouseHover += new System.EventHandler(this.popUpCheckBox_MouseHover);
			this.popUpCheckBox.CheckedChanged += new System.EventHandler(this.popUpCheckBox_CheckedChanged);
			// 
			// detStatuscheckBox
			// 
			this.detStatuscheckBox.AccessibleDescription = resources.GetString("detStatuscheckBox.AccessibleDescription");
			this.detStatuscheckBox.AccessibleName = resources.GetString("detStatuscheckBox.AccessibleName");
			this.detStatuscheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("detStatuscheckBox.Anchor")));
			this.detStatuscheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("detStatuscheckBox.Appearance")));
			this.detStatuscheckBox.BackColor = System.Drawing.Color.Transparent;
			this.detStatuscheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("detStatuscheckBox.BackgroundImage")));
			this.detStatuscheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("detStatuscheckBox.CheckAlign")));
			this.detStatuscheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("detStatuscheckBox.Dock")));
			this.detStatuscheckBox.Enabled = ((bool)(resources.GetObject("detStatuscheckBox.Enabled")));
			this.detStatuscheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("detStatuscheckBox.FlatStyle")));
			this.detStatuscheckBox.Font = ((System.Drawing.Font)(resources.GetObject("detStatuscheckBox.Font")));
			this.detStatuscheckBox.ForeColor = System.Drawing.Color.White;
			this.detStatuscheckBox.Image = ((System.Drawing.Image)(resources.GetObject("detStatuscheckBox.Image")));
			this.detStatuscheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("detStatuscheckBox.ImageAlign")));
			this.detStatuscheckBox.ImageIndex = ((int)(resources.GetObject("detStatuscheckBox.ImageIndex")));
			this.detStatuscheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("detStatuscheckBox.ImeMode")));
			this.detStatuscheckBox.Location = ((System.Drawing.Point)(resources.GetObject("detStatuscheckBox.Location")));
			this.detStatuscheckBox.Name = "detStatuscheckBox";
			this.detStatuscheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("detStatuscheckBox.RightToLeft")));
			this.detStatuscheckBox.Size = ((System.Drawing.Size)(resources.GetObject("detStatuscheckBox.Size")));
			this.detStatuscheckBox.TabIndex = ((int)(resources.GetObject("detStatuscheckBox.TabIndex")));
			this.detStatuscheckBox.Text = resources.GetString("detStatuscheckBox.Text");
			this.detStatuscheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("detStatuscheckBox.TextAlign")));
			this.PrefToolTip.SetToolTip(this.detStatuscheckBox, resources.GetString("detStatuscheckBox.ToolTip"));
			this.detStatuscheckBox.Visible = ((bool)(resources.GetObject("detStatuscheckBox.Visible")));
			this.detStatuscheckBox.MouseHover += new System.EventHandler(this.detStatuscheckBox_MouseHover);
			this.detStatuscheckBox.CheckedChanged += new System.EventHandler(this.detStatuscheckBox_CheckedChanged);
			// 
			// strtUpcheckBox
			// 
			this.strtUpcheckBox.AccessibleDescription = resources.GetString("strtUpcheckBox.AccessibleDescription");
			this.strtUpcheckBox.AccessibleName = resources.GetString("strtUpcheckBox.AccessibleName");
			this.strtUpcheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("strtUpcheckBox.Anchor")));
			this.strtUpcheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("strtUpcheckBox.Appearance")));
			this.strtUpcheckBox.BackColor = System.Drawing.Color.Transparent;
			this.strtUpcheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("strtUpcheckBox.BackgroundImage")));
			this.strtUpcheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("strtUpcheckBox.CheckAlign")));
			this.strtUpcheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("strtUpcheckBox.Dock")));
			this.strtUpcheckBox.Enabled = ((bool)(resources.GetObject("strtUpcheckBox.Enabled")));
			this.strtUpcheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("strtUpcheckBox.FlatStyle")));
			this.strtUpcheckBox.Font = ((System.Drawing.Font)(resources.GetObject("strtUpcheckBox.Font")));
			this.strtUpcheckBox.ForeColor = System.Drawing.Color.White;
			this.strtUpcheckBox.Image = ((System.Drawing.Image)(resources.GetObject("strtUpcheckBox.Image")));
			this.strtUpcheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("strtUpcheckBox.ImageAlign")));
			this.strtUpcheckBox.ImageIndex = ((int)(resources.GetObject("strtUpcheckBox.ImageIndex")));
			this.strtUpcheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("strtUpcheckBox.ImeMode")));
			this.strtUpcheckBox.Location = ((System.Drawing.Point)(resources.GetObject("strtUpcheckBox.Location")));
			this.strtUpcheckBox.Name = "strtUpcheckBox";
			this.strtUpcheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("strtUpcheckBox.RightToLeft")));
			this.strtUpcheckBox.Size = ((System.Drawing.Size)(resources.GetObject("strtUpcheckBox.Size")));
			this.strtUpcheckBox.TabIndex = ((int)(resources.GetObject("strtUpcheckBox.TabIndex")));
			this.strtUpcheckBox.Text = resources.GetString("strtUpcheckBox.Text");
			this.strtUpcheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("strtUpcheckBox.TextAlign")));
			this.PrefToolTip.SetToolTip(this.strtUpcheckBox, resources.GetString("strtUpcheckBox.ToolTip"));
			this.strtUpcheckBox.Visible = ((bool)(resources.GetObject("strtUpcheckBox.Visible")));
			this.strtUpcheckBox.MouseHover += new System.EventHandler(this.strtUpcheckBox_MouseHover);
			this.strtUpcheckBox.CheckedChanged += new System.EventHandler(this.strtUpcheckBox_CheckedChanged);
			// 
			// DonPrefPicBox
			// 
			this.DonPrefPicBox.AccessibleDescription = resources.GetString("DonPrefPicBox.AccessibleDescription");
			this.DonPrefPicBox.AccessibleName = resources.GetString("DonPrefPicBox.AccessibleName");
			this.DonPrefPicBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("DonPrefPicBox.Anchor")));
			this.DonPrefPicBox.BackColor = System.Drawing.Color.Transparent;
			this.DonPrefPicBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("DonPrefPicBox.BackgroundImage")));
			this.DonPrefPicBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("DonPrefPicBox.Dock")));
			this.DonPrefPicBox.Enabled = ((bool)(resources.GetObject("DonPrefPicBox.Enabled")));
			this.DonPrefPicBox.Font = ((System.Drawing.Font)(resources.GetObject("DonPrefPicBox.Font")));
			this.DonPrefPicBox.Image = ((System.Drawing.Image)(resources.GetObject("DonPrefPicBox.Image")));
			this.DonPrefPicBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("DonPrefPicBox.ImeMode")));
			this.DonPrefPicBox.Location = ((System.Drawing.Point)(resources.GetObject("DonPrefPicBox.Location")));
			this.DonPrefPicBox.Name = "DonPrefPicBox";
			this.DonPrefPicBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("DonPrefPicBox.RightToLeft")));
			this.DonPrefPicBox.Size = ((System.Drawing.Size)(resources.GetObject("DonPrefPicBox.Size")));
			this.DonPrefPicBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("DonPrefPicBox.SizeMode")));
			this.DonPrefPicBox.TabIndex = ((int)(resources.GetObject("DonPrefPicBox.TabIndex")));
			this.DonPrefPicBox.TabStop = false;
			this.DonPrefPicBox.Text = resources.GetString("DonPrefPicBox.Text");
			this.PrefToolTip.SetToolTip(this.DonPrefPicBox, resources.GetString("DonPrefPicBox.ToolTip"));
			this.DonPrefPicBox.Visible = ((bool)(resources.GetObject("DonPrefPicBox.Visible")));
			this.DonPrefPicBox.Click += new System.EventHandler(this.DonPrefPicBox_Click);
			this.DonPrefPicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DonPrefPicBox_MouseDown);
			// 
			// SCDoneLabel
			// 
			this.SCDoneLabel.AccessibleDescription = resources.GetString("SCDoneLabel.AccessibleDescription");
			this.SCDoneLabel.AccessibleName = resources.GetString("SCDoneLabel.AccessibleName");
			this.SCDoneLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("SCDoneLabel.Anchor")));
			this.SCDoneLabel.AutoSize = ((bool)(resources.GetObject("SCDoneLabel.AutoSize")));
			this.SCDoneLabel.BackColor = System.Drawing.Color.Transparent;
			this.SCDoneLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("SCDoneLabel.Dock")));
			this.SCDoneLabel.Enabled = ((bool)(resources.GetObject("SCDoneLabel.Enabled")));
			this.SCDoneLabel.Font = ((System.Drawing.Font)(resources.GetObject("SCDoneLabel.Font")));
			this.SCDoneLabel.ForeColor = System.Drawing.Color.White;
			this.SCDoneLabel.Image = ((System.Drawing.Image)(resources.GetObject("SCDoneLabel.Image")));
			this.SCDoneLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("SCDoneLabel.ImageAlign")));
			this.SCDoneLabel.ImageIndex = ((int)(resources.GetObject("SCDoneLabel.ImageIndex")));
			this.SCDoneLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("SCDoneLabel.ImeMode")));
			this.SCDoneLabel.Location = ((System.Drawing.Point)(resources.GetObject("SCDoneLabel.Location")));
			this.SCDoneLabel.Name = "SCDoneLabel";
			this.SCDoneLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("SCDoneLabel.RightToLeft")));
			this.SCDoneLabel.Size = ((System.Drawing.Size)(resources.GetObject("SCDoneLabel.Size")));
			this.SCDoneLabel.TabIndex = ((int)(resources.GetObject("SCDoneLabel.TabIndex")));
			this.SCDoneLabel.Text = resources.GetString("SCDoneLabel.Text");
			this.SCDoneLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("SCDoneLabel.TextAlign")));
			this.PrefToolTip.SetToolTip(this.SCDoneLabel, resources.GetString("SCDoneLabel.ToolTip"));
			this.SCDoneLabel.Visible = ((bool)(resources.GetObject("SCDoneLabel.Visible")));
			this.SCDoneLabel.Click += new System.EventHandler(this.DonPrefPicBox_Click);
			this.SCDoneLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DonPrefPicBox_MouseDown);
			// 
			// PrefToolTip
			// 
			this.PrefToolTip.AutoPopDelay = 15000;
			this.PrefToolTip.InitialDelay = 500;
			this.PrefToolTip.ReshowDelay = 100;
			// 
			// imageListForButtons
			// 
			this.imageListForButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListForButtons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListForButtons.ImageSize")));
			this.imageListForButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForButtons.ImageStream")));
			this.imageListForButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Preferences
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScale = false;
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CausesValidation = false;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.SCDoneLabel);
			this.Controls.Add(this.DonPrefPicBox);
			this.Controls.Add(this.popUpCheckBox);
			this.Controls.Add(this.detStatuscheckBox);
			this.Controls.Add(this.strtUpcheckBox);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.KeyPreview = true;
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "Preferences";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.PrefToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Get the preferences from the RemoteAPI
		/// 
		/// This method reads the preferences for:
		/// 1) ScanOnStartup
		/// 2) DetailedStatus
		/// 3) Popup
		/// </summary>
		private void GetPreferences()
		{
			// The out arguments overwrite the field defaults, so whatever each call returns
			// decides the initial box state.
			TekVRAPI.CRemoteAPI remApi = new TekVRAPI.CRemoteAPI();
			remApi.TekVGetPreferences("ScanOnStartup",out strtUp);
			remApi.TekVGetPreferences("DetailedStatus",out detStatPref);
			remApi.TekVGetPreferences("Popup",out popUpPref);
		}

		/// <summary>
		/// Set the preferences for the RemoteAPI
		/// 
		/// This method sets the preferences for:
		/// 1) ScanOnStartup
		/// 2) DetailedStatus
		/// 3) Popup
		/// </summary>
		private void SetPreferences()
		{
			TekVRAPI.CRemoteAPI remApi = new TekVRAPI.CRemoteAPI();
			// Every change sends all three preferences, not just the one that changed. A field
			// that is null is skipped, so it is not written.
			if(strtUp!=null)
			{
				remApi.TekVSetPreferences("ScanOnStartup",strtUp);
			}
			if(detStatPref!=null)
			{
				remApi.TekVSetPreferences("DetailedStatus",detStatPref);
			}
			if(popUpPref!=null)
			{
				remApi.TekVSetPreferences("Popup",popUpPref);
			}
		}
		
		/// <summary>
		/// Set the UI to the current state of the preferences
		/// </summary>
		private void SetPrefUI()
		{
			// Setting Checked raises CheckedChanged only when the value actually changes. A stored
			// "1" therefore turns its box on and triggers the handler, which sends all three
			// values straight back.
			if(strtUp == "1")
			{
				strtUpcheckBox.Checked = true;
			}
			else
			{
				strtUpcheckBox.Checked = false;
			}

			if(detStatPref == "1")
			{
				detStatuscheckBox.Checked = true;
			}
			else
			{
				detStatuscheckBox.Checked = false;
			}

			if(popUpPref == "1")
			{
				popUpCheckBox.Checked = true;
			}
			else
			{
				popUpCheckBox.Checked = false;
			}
		}
		
		/// <summary>
		/// Store the scan on startup preference when the check box changes.
		///
		/// <param name="sender">The object that sent the message</param>
		/// <param name="e">A structure that contains the event data.</param>
		/// </summary> 
		private void strtUpcheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ticking this box sets strtUp to "1", then sends ScanOnStartup=1 together with the
			// current detailed-status and popup strings.
			if(strtUpcheckBox.Checked)
			{
				strtUp="1";	
			}
			else
			{
				strtUp="0";	
			}

			SetPreferences();
		}
		
		/// <summary>
		/// Store the detailed status preference when the check box changes.
		///
		/// <param name="sender">The object that sent the message</param>
		/// <param name="e">A structure that contains the event data.</param>
		/// </summary> 
		private void detStatuscheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same pattern as the start-up box, for the DetailedStatus key.
			if(detStatuscheckBox.Checked)
			{
				detStatPref="1";	
			}
			else
			{
				detStatPref="0";	
			}

			SetPreferences();
		}
		
		/// <summary>
		/// Store the popup preference when the check box changes.
		///
		/// <param name="sender">The object that sent the message</param>
		/// <param name="e">A structure that contains the event data.</param>
		/// </summary> 
		private void popUpCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same pattern again, for the Popup key.
			if(popUpCheckBox.Checked)
			{
				popUpPref="1";	
			}
			else
			{
				popUpPref="0";	
			}

			SetPreferences();
		}

		/// <summary>
		/// Close the form when the done button is clicked.
		/// </summary>
		private void DonPrefPicBox_Click(object sender,System.EventArgs e)
		{
			// Dispose(true) also disposes the components container, which owns the tooltip and the
			// image list.
			this.Close();
			Dispose(true); 
		}

		/// <summary>
		/// windows forms system event notification override.
		///
		///		
		/// <param name="e">The KeyEventArgs being passed by OS.</param>
		/// </summary> 
		override protected void OnKeyDown(KeyEventArgs e)
		{
	
			// KeyPreview is set in InitializeComponent, so these keys reach the form even while a
			// check box has focus.
			if(e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)	// if the user presses escape or enter; close the form.
			{
				this.Close();
				Dispose(true); 
			}
		}

		/// <summary>
		/// Provide Tooltip functionality for buttons.
		/// </summary>
		private void strtUpcheckBox_MouseHover(object sender, System.EventArgs e)
		{
			// Replaces the resource tooltip on every hover with the XML text for this key.
			PrefToolTip.SetToolTip(strtUpcheckBox,mngXML.GetValueFromKey("STARTUP_MSG"));
		}

		/// <summary>
		/// Provide Tooltip functionality for buttons.
		/// </summary>
		private void popUpCheckBox_MouseHover(object sender, System.EventArgs e)
		{
			// Same as above, using the popup message key.
			PrefToolTip.SetToolTip(popUpCheckBox,mngXML.GetValueFromKey("POPUP_MSG"));
		}

		/// <summary>
		/// Provide Tooltip functionality for buttons.
		/// </summary>
		private void detStatuscheckBox_MouseHover(object sender, System.EventArgs e)
		{
			// Same as above, using the detailed-status message key.
			PrefToolTip.SetToolTip(detStatuscheckBox,mngXML.GetValueFromKey("DETAIL_MSG"));
		}


		private void DonPrefPicBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Change Button appearance for MouseDown
			if (this.DonPrefPicBox.Enabled && (e.Button == System.Windows.Forms.MouseButtons.Left))
			{
				// Only a left press on an enabled box swaps in the pressed image.
				this.DonPrefPicBox.Image = imageListForButtons.Images[PREF_BUTTON_DOWN];
			}
		}
	}
}
