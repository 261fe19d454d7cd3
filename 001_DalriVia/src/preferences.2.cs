/*
 * Runs a small settings dialog for three on/off options that are stored as strings through
 * CRemoteAPI under the keys "ScanOnStartup", "DetailedStatus" and "Popup". The constructor loads
 * the stored values into the three public string fields and then ticks the matching checkboxes.
 * After that, each checkbox change rewrites its field as "1" or "0" and saves all three values
 * again. Clicking the picture box, or pressing Escape or Enter, closes and disposes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TekVRAPI;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalriVia
{
	public class Preferences : Form
	{
		/// <summary>
		/// Index into imageListForButtons for the image shown while the picture box is held down
		/// with the left button.
		/// </summary>
		private static int PREF_BUTTON_DOWN = 1;
		private System.Windows.Forms.CheckBox popUpCheckBox;
		private System.Windows.Forms.CheckBox detStatuscheckBox;
		private System.Windows.Forms.CheckBox strtUpcheckBox;
		private System.Windows.Forms.PictureBox DonPrefPicBox;
		private System.Windows.Forms.Label SCDoneLabel;
		private System.Windows.Forms.ToolTip PrefToolTip;
		private IContainer components;
		private ImageList imageListForButtons;
		/// <summary>
		/// These three fields mirror the checkboxes: only the exact string "1" counts as on, and
		/// any other value, null included, shows the box unticked.
		/// </summary>
		public string strtUp;
		public string detStatPref;
		public string popUpPref;
		private CManageXML mngXML = new CManageXML();

        public Preferences()
		{
			this.InitializeComponent();
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.strtUp = "0";
			this.detStatPref = "0";
			this.popUpPref = "0";
			// Loading must come before SetPrefUI, because SetPrefUI reads these fields to set the
			// boxes.
			this.GetPreferences();
			this.SetPrefUI();
		}
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
		}

        protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
			GC.Collect();
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Preferences));
			this.components = new System.ComponentModel.Container();
            this.popUpCheckBox = new System.Windows.Forms.CheckBox();
            this.detStatuscheckBox = new System.Windows.Forms.CheckBox();
            this.strtUpcheckBox = new System.Windows.Forms.CheckBox();
            this.DonPrefPicBox = new System.Windows.Forms.PictureBox();
            this.SCDoneLabel = new System.Windows.Forms.Label();
            this.PrefToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.imageListForButtons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            resources.ApplyResources(this.popUpCheckBox, "popUpCheckBox");
            this.popUpCheckBox.BackColor = Color.Transparent;
            this.popUpCheckBox.ForeColor = Color.White;
            this.popUpCheckBox.Name = "popUpCheckBox";
            this.PrefToolTip.SetToolTip(this.popUpCheckBox, resources.GetString("popUpCheckBox.ToolTip"));
            this.popUpCheckBox.MouseHover += new System.EventHandler(this.popUpCheckBox_MouseHover);
            this.popUpCheckBox.CheckedChanged += new System.EventHandler(this.popUpCheckBox_CheckedChanged);
            resources.ApplyResources(this.detStatuscheckBox, "detStatuscheckBox");
			this.detStatuscheckBox.BackColor = Color.Transparent;
			this.detStatuscheckBox.ForeColor = Color.White;
            this.detStatuscheckBox.Name = "detStatuscheckBox";
            this.PrefToolTip.SetToolTip(this.detStatuscheckBox, resources.GetString("detStatuscheckBox.ToolTip"));
			this.detStatuscheckBox.MouseHover += new System.EventHandler(this.detStatuscheckBox_MouseHover);
            this.detStatuscheckBox.CheckedChanged += new System.EventHandler(this.detStatuscheckBox_CheckedChanged);
            resources.ApplyResources(this.strtUpcheckBox, "strtUpcheckBox");
			this.strtUpcheckBox.BackColor = Color.Transparent;
			this.strtUpcheckBox.ForeColor = Color.White;
            this.strtUpcheckBox.Name = "strtUpcheckBox";
            this.PrefToolTip.SetToolTip(this.strtUpcheckBox, resources.GetString("strtUpcheckBox.ToolTip"));
			this.strtUpcheckBox.MouseHover += new System.EventHandler(this.strtUpcheckBox_MouseHover);
            this.strtUpcheckBox.CheckedChanged += new System.EventHandler(this.strtUpcheckBox_CheckedChanged);
            resources.ApplyResources(this.DonPrefPicBox, "DonPrefPicBox");
            this.DonPrefPicBox.BackColor = Color.Transparent;
            this.DonPrefPicBox.Name = "DonPrefPicBox";
            this.DonPrefPicBox.TabStop = false;
            this.PrefToolTip.SetToolTip(this.DonPrefPicBox, resources.GetString("DonPrefPicBox.ToolTip"));
            this.DonPrefPicBox.Click += new System.EventHandler(this.DonPrefPicBox_Click);
            this.DonPrefPicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DonPrefPicBox_MouseDown);
            resources.ApplyResources(this.SCDoneLabel, "SCDoneLabel");
            this.SCDoneLabel.BackColor = Color.Transparent;
            this.SCDoneLabel.ForeColor = Color.White;
            this.SCDoneLabel.Name = "SCDoneLabel";
            this.PrefToolTip.SetToolTip(this.SCDoneLabel, resources.GetString("SCDoneLabel.ToolTip"));
			this.PrefToolTip.AutoPopDelay = 15000;
			this.PrefToolTip.InitialDelay = 500;
			this.PrefToolTip.ReshowDelay = 100;
            this.imageListForButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListForButtons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListForButtons.ImageSize")));
            this.imageListForButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForButtons.ImageStream")));
			this.imageListForButtons.TransparentColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.BackColor = Color.White;
            this.CausesValidation = false;
            this.Controls.Add(this.SCDoneLabel);
            this.Controls.Add(this.DonPrefPicBox);
            this.Controls.Add(this.popUpCheckBox);
            this.Controls.Add(this.detStatuscheckBox);
            this.Controls.Add(this.strtUpcheckBox);
            this.ForeColor = Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Name = "Preferences";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.PrefToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
		}

        /// <summary>
        /// Each call fills a field through its out parameter, replacing the "0" the constructor
        /// set.
        /// </summary>
        private void GetPreferences()
        {
            CRemoteAPI remApi = new CRemoteAPI();
            remApi.TekVGetPreferences("ScanOnStartup", out this.strtUp);
            remApi.TekVGetPreferences("DetailedStatus", out this.detStatPref);
            remApi.TekVGetPreferences("Popup", out this.popUpPref);
        }

        /// <summary>
        /// Writes all three keys on every call, not only the one that changed, and skips any field
        /// left null by the load.
        /// </summary>
        private void SetPreferences()
        {
            CRemoteAPI remApi = new CRemoteAPI();
            if (this.strtUp != null)
            {
                remApi.TekVSetPreferences("ScanOnStartup", this.strtUp);
            }
            if (this.detStatPref != null)
            {
                remApi.TekVSetPreferences("DetailedStatus", this.detStatPref);
            }
            if (this.popUpPref != null)
            {
                remApi.TekVSetPreferences("Popup", this.popUpPref);
            }
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged only when the value changes. A stored "1" on an
        /// unticked box therefore fires the handler, which calls SetPreferences and writes all
        /// three keys back while the constructor is still running.
        /// </summary>
        private void SetPrefUI()
		{
			if (this.strtUp == "1")
			{
				this.strtUpcheckBox.Checked = true;
			}
			else
			{
				this.strtUpcheckBox.Checked = false;
			}
			if (this.detStatPref == "1")
			{
				this.detStatuscheckBox.Checked = true;
			}
			else
			{
				this.detStatuscheckBox.Checked = false;
			}
			if (this.popUpPref == "1")
			{
				this.popUpCheckBox.Checked = true;
			}
			else
			{
				this.popUpCheckBox.Checked = false;
			}
		}
		/// <summary>
		/// The same pattern is used by the other two handlers: normalise the field to "1" or "0",
		/// then save.
		/// </summary>
		private void strtUpcheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.strtUpcheckBox.Checked)
			{
				this.strtUp = "1";
			}
			else
			{
				this.strtUp = "0";
			}
			this.SetPreferences();
		}

        private void detStatuscheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.detStatuscheckBox.Checked)
			{
				this.detStatPref = "1";
			}
			else
			{
				this.detStatPref = "0";
			}
			this.SetPreferences();
		}

        private void popUpCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.popUpCheckBox.Checked)
			{
				this.popUpPref = "1";
			}
			else
			{
				this.popUpPref = "0";
			}
			this.SetPreferences();
		}

        private void DonPrefPicBox_Click(object sender, EventArgs e)
		{
			this.Close();
			this.Dispose(true);
		}

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form gets these keys even while a
        /// checkbox has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
			{
				this.Close();
				this.Dispose(true);
			}
		}

        /// <summary>
        /// Each hover reloads the tip text from CManageXML and replaces the resource tooltip that
        /// InitializeComponent set.
        /// </summary>
        private void strtUpcheckBox_MouseHover(object sender, EventArgs e)
		{
			this.PrefToolTip.SetToolTip(this.strtUpcheckBox, this.mngXML.GetValueFromKey("STARTUP_MSG"));
		}

        private void popUpCheckBox_MouseHover(object sender, EventArgs e)
		{
			this.PrefToolTip.SetToolTip(this.popUpCheckBox, this.mngXML.GetValueFromKey("POPUP_MSG"));
		}

        private void detStatuscheckBox_MouseHover(object sender, EventArgs e)
		{
			this.PrefToolTip.SetToolTip(this.detStatuscheckBox, this.mngXML.GetValueFromKey("DETAIL_MSG"));
		}

        private void DonPrefPicBox_MouseDown(object sender, MouseEventArgs e)
		{
			// A disabled picture box or any button other than the left one leaves the image
			// unchanged.
			if (this.DonPrefPicBox.Enabled && e.Button == MouseButtons.Left)
			{
				this.DonPrefPicBox.Image = this.imageListForButtons.Images[PREF_BUTTON_DOWN];
			}
		}
	}
}
