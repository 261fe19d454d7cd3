/*
 * Builds a modal options dialog that takes the parent form's display color, logging flag,
 * list-size limit and log filename into its controls. Clicking OK or pressing Enter runs
 * StoreValue, which returns true on bad list-size input so the dialog stays open. Clicking Cancel
 * or pressing Escape closes with Cancel. The log checkbox writes the parent's logging flag at
 * once, and unchecking it closes the parent's file stream, so those changes hold even if the
 * dialog is cancelled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CallMonitor
{
	public class Options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxOK;
		private System.Windows.Forms.PictureBox pictureBoxCancel;
		private System.Windows.Forms.Label labelOK;
		private System.Windows.Forms.Label labelCancel;
		private System.Windows.Forms.GroupBox groupBoxColors;
		private System.Windows.Forms.PictureBox pictureBoxASCIIcolor;
		private System.Windows.Forms.ColorDialog DisplaycolorDialog;
		private System.Windows.Forms.CheckBox checkBoxLogToFile;
		private System.Windows.Forms.TextBox textBoxMaxListSize;
		private System.Windows.Forms.Label labelMaxListSize;
		private System.Windows.Forms.TextBox textBoxLogFilePath;
		private System.Windows.Forms.Button buttonFileOpen;
		/// <summary>
		/// Pending log path, taken from the parent and updated by the save dialog or the text box;
		/// it reaches the parent only when StoreValue succeeds with logging checked.
		/// </summary>
		public string m_strLogFilename;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		internal CallMonitorForm m_parentForm = null;
		/// <summary>
		/// Being a ushort, the accepted range is 0 to 65535, and zero is rejected in StoreValue.
		/// </summary>
		public ushort m_nMaxListSize = 1024;

		/// <summary>
		/// This constructor leaves m_parentForm null, while StoreValue and the checkbox handler
		/// read it.
		/// </summary>
		public Options()
		{
			InitializeComponent();
		}

		public Options(CallMonitorForm parentForm)
		{
			components = null;
			m_parentForm = null;
			m_nMaxListSize = 1024;

			InitializeComponent();
			// The parent must be set before Checked is assigned, because a change from the default
			// unchecked state raises CheckStateChanged, whose handler reads m_parentForm.
			this.m_parentForm = parentForm;
			pictureBoxASCIIcolor.BackColor = m_parentForm.m_DisplayColor;
			checkBoxLogToFile.Checked = m_parentForm.m_bLogToFile;
			if(checkBoxLogToFile.CheckState.Equals(CheckState.Checked))
			{
				m_parentForm.m_bLogToFile = true;
				textBoxLogFilePath.Enabled = true;
				buttonFileOpen.Enabled = true;
			}
			else
			{
				textBoxLogFilePath.Enabled = false;
				buttonFileOpen.Enabled = false;
				if(true == m_parentForm.m_bLogToFile)
				{
					if(m_parentForm.fp != null)
						m_parentForm.fp.Close();
					m_parentForm.m_bLogToFile = false;
				}
			}

			m_nMaxListSize = m_parentForm.MAX_ITEM_COUNT;
			textBoxMaxListSize.Text = m_nMaxListSize.ToString();
			textBoxLogFilePath.Text = m_parentForm.m_strLogFilename;
			m_strLogFilename = m_parentForm.m_strLogFilename;
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Options));
			this.pictureBoxOK = new System.Windows.Forms.PictureBox();
			this.pictureBoxCancel = new System.Windows.Forms.PictureBox();
			this.labelOK = new System.Windows.Forms.Label();
			this.labelCancel = new System.Windows.Forms.Label();
			this.groupBoxColors = new System.Windows.Forms.GroupBox();
			this.pictureBoxASCIIcolor = new System.Windows.Forms.PictureBox();
			this.DisplaycolorDialog = new System.Windows.Forms.ColorDialog();
			this.checkBoxLogToFile = new System.Windows.Forms.CheckBox();
			this.textBoxMaxListSize = new System.Windows.Forms.TextBox();
			this.labelMaxListSize = new System.Windows.Forms.Label();
			this.textBoxLogFilePath = new System.Windows.Forms.TextBox();
			this.buttonFileOpen = new System.Windows.Forms.Button();
			this.groupBoxColors.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBoxOK
			// 
			this.pictureBoxOK.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxOK.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOK.Image")));
			this.pictureBoxOK.Location = new System.Drawing.Point(139, 120);
			this.pictureBoxOK.Name = "pictureBoxOK";
			this.pictureBoxOK.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxOK.TabIndex = 8;
			this.pictureBoxOK.TabStop = false;
			this.pictureBoxOK.Click += new System.EventHandler(this.pictureBoxOK_Click);
			// 
			// pictureBoxCancel
			// 
			this.pictureBoxCancel.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxCancel.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCancel.Image")));
			this.pictureBoxCancel.Location = new System.Drawing.Point(195, 120);
			this.pictureBoxCancel.Name = "pictureBoxCancel";
			this.pictureBoxCancel.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxCancel.TabIndex = 9;
			this.pictureBoxCancel.TabStop = false;
			this.pictureBoxCancel.Click += new System.EventHandler(this.pictureBoxCancel_Click);
			// 
			// labelOK
			// 
			this.labelOK.BackColor = System.Drawing.Color.Transparent;
			this.labelOK.Font = new System.Drawing.Font("Arial", 10F);
			this.labelOK.ForeColor = System.Drawing.Color.White;
			this.labelOK.Location = new System.Drawing.Point(139, 104);
			this.labelOK.Name = "labelOK";
			this.labelOK.Size = new System.Drawing.Size(50, 16);
			this.labelOK.TabIndex = 6;
			this.labelOK.Text = "OK";
			this.labelOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCancel
			// 
			this.labelCancel.BackColor = System.Drawing.Color.Transparent;
			this.labelCancel.Font = new System.Drawing.Font("Arial", 10F);
			this.labelCancel.ForeColor = System.Drawing.Color.White;
			this.labelCancel.Location = new System.Drawing.Point(195, 104);
			this.labelCancel.Name = "labelCancel";
			this.labelCancel.Size = new System.Drawing.Size(50, 16);
			this.labelCancel.TabIndex = 7;
			this.labelCancel.Text = "Cancel";
			this.labelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBoxColors
			// 
			this.groupBoxColors.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxColors.Controls.Add(this.pictureBoxASCIIcolor);
			this.groupBoxColors.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxColors.ForeColor = System.Drawing.Color.White;
			this.groupBoxColors.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.groupBoxColors.Location = new System.Drawing.Point(56, 8);
			this.groupBoxColors.Name = "groupBoxColors";
			this.groupBoxColors.Size = new System.Drawing.Size(104, 54);
			this.groupBoxColors.TabIndex = 10;
			this.groupBoxColors.TabStop = false;
			this.groupBoxColors.Text = "Display Color";
			// 
			// pictureBoxASCIIcolor
			// 
			this.pictureBoxASCIIcolor.BackColor = System.Drawing.SystemColors.WindowText;
			this.pictureBoxASCIIcolor.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxASCIIcolor.Name = "pictureBoxASCIIcolor";
			this.pictureBoxASCIIcolor.Size = new System.Drawing.Size(56, 24);
			this.pictureBoxASCIIcolor.TabIndex = 0;
			this.pictureBoxASCIIcolor.TabStop = false;
			this.pictureBoxASCIIcolor.Click += new System.EventHandler(this.pictureBoxASCIIcolor_Click);
			// 
			// DisplaycolorDialog
			// 
			this.DisplaycolorDialog.AnyColor = true;
			// 
			// checkBoxLogToFile
			// 
			this.checkBoxLogToFile.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxLogToFile.Font = new System.Drawing.Font("Arial", 10F);
			this.checkBoxLogToFile.ForeColor = System.Drawing.Color.White;
			this.checkBoxLogToFile.Location = new System.Drawing.Point(8, 72);
			this.checkBoxLogToFile.Name = "checkBoxLogToFile";
			this.checkBoxLogToFile.TabIndex = 11;
			this.checkBoxLogToFile.Text = "Log to File";
			this.checkBoxLogToFile.CheckStateChanged += new System.EventHandler(this.checkBoxLogToFile_CheckStateChanged);
			// 
			// textBoxMaxListSize
			// 
			this.textBoxMaxListSize.Location = new System.Drawing.Point(200, 32);
			this.textBoxMaxListSize.MaxLength = 5;
			this.textBoxMaxListSize.Name = "textBoxMaxListSize";
			this.textBoxMaxListSize.Size = new System.Drawing.Size(88, 20);
			this.textBoxMaxListSize.TabIndex = 12;
			this.textBoxMaxListSize.Text = "1024";
			// 
			// labelMaxListSize
			// 
			this.labelMaxListSize.BackColor = System.Drawing.Color.Transparent;
			this.labelMaxListSize.Font = new System.Drawing.Font("Arial", 10F);
			this.labelMaxListSize.ForeColor = System.Drawing.Color.White;
			this.labelMaxListSize.Location = new System.Drawing.Point(200, 16);
			this.labelMaxListSize.Name = "labelMaxListSize";
			this.labelMaxListSize.Size = new System.Drawing.Size(88, 16);
			this.labelMaxListSize.TabIndex = 13;
			this.labelMaxListSize.Text = "Max List Size";
			this.labelMaxListSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textBoxLogFilePath
			// 
			this.textBoxLogFilePath.Location = new System.Drawing.Point(96, 72);
			this.textBoxLogFilePath.Name = "textBoxLogFilePath";
			this.textBoxLogFilePath.Size = new System.Drawing.Size(256, 20);
			this.textBoxLogFilePath.TabIndex = 14;
			this.textBoxLogFilePath.Text = "C:\\VXIpnp\\WINNT\\TekVISA\\Bin\\CallMonitor.log";
			// 
			// buttonFileOpen
			// 
			this.buttonFileOpen.Location = new System.Drawing.Point(352, 72);
			this.buttonFileOpen.Name = "buttonFileOpen";
			this.buttonFileOpen.Size = new System.Drawing.Size(24, 24);
			this.buttonFileOpen.TabIndex = 15;
			this.buttonFileOpen.Text = "...";
			this.buttonFileOpen.Click += new System.EventHandler(this.buttonFileOpen_Click);
			// 
			// Options
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(384, 154);
			this.Controls.Add(this.buttonFileOpen);
			this.Controls.Add(this.textBoxLogFilePath);
			this.Controls.Add(this.labelMaxListSize);
			this.Controls.Add(this.textBoxMaxListSize);
			this.Controls.Add(this.checkBoxLogToFile);
			this.Controls.Add(this.groupBoxColors);
			this.Controls.Add(this.pictureBoxOK);
			this.Controls.Add(this.pictureBoxCancel);
			this.Controls.Add(this.labelOK);
			this.Controls.Add(this.labelCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(208, 188);
			this.Name = "Options";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Call Monitor Options";
			this.groupBoxColors.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void pictureBoxASCIIcolor_Click(object sender, System.EventArgs e)
		{
			if(DisplaycolorDialog.ShowDialog() == DialogResult.OK)
			{
				pictureBoxASCIIcolor.BackColor = DisplaycolorDialog.Color;
			}
		}

		private void pictureBoxOK_Click(object sender, System.EventArgs e)
		{
			// StoreValue returns true on invalid input, so the dialog closes only on false.
			if(false == StoreValue())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private bool StoreValue()
		{
			bool bInvalidInput = false;
			// The color is written back before the list size is checked, so it is stored even when
			// validation fails.
			m_parentForm.m_DisplayColor = pictureBoxASCIIcolor.BackColor;
			try
			{
				// For example, "abc" throws FormatException and "70000" throws OverflowException.
				// On failure the field keeps its previous value.
				m_nMaxListSize = ushort.Parse(textBoxMaxListSize.Text);
			}
			catch
			{
				MessageBox.Show("Not a Valid List Size");
				bInvalidInput = true;
			}
			// A ushort cannot be negative, so this rejects only a parsed or kept value of 0.
			if(m_nMaxListSize <= 0)
			{
				MessageBox.Show("Not a Valid List Size");
				bInvalidInput = true;
			}

			// Logging settings and the filename are applied only when the list size is valid.
			if(false == bInvalidInput)
			{
				if(checkBoxLogToFile.CheckState.Equals(CheckState.Checked))
				{
					m_parentForm.m_bLogToFile = true;
					textBoxLogFilePath.Enabled = true;
					buttonFileOpen.Enabled = true;
					// The text box holds the path the save dialog chose or the one typed in.
					m_strLogFilename = textBoxLogFilePath.Text;
					m_parentForm.m_strLogFilename = m_strLogFilename;
				}
				else
				{
					if(true == m_parentForm.m_bLogToFile)
					{
						if(m_parentForm.fp != null)
							m_parentForm.fp.Close();
						m_parentForm.m_bLogToFile = false;
					}
					textBoxLogFilePath.Enabled = false;
					buttonFileOpen.Enabled = false;
				}
			}
			return bInvalidInput;
		}
		private void pictureBoxCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void checkBoxLogToFile_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(checkBoxLogToFile.CheckState.Equals(CheckState.Checked))
			{
				m_parentForm.m_bLogToFile = true;
				textBoxLogFilePath.Enabled = true;
				buttonFileOpen.Enabled = true;
			}
			else
			{
				// The stream is closed only while the flag is set, which keeps repeated unchecking
				// from closing it again.
				if(true == m_parentForm.m_bLogToFile)
				{
					if(m_parentForm.fp != null)
						m_parentForm.fp.Close();
					m_parentForm.m_bLogToFile = false;
				}
				textBoxLogFilePath.Enabled = false;
				buttonFileOpen.Enabled = false;
			}
		}

		/// <summary>
		/// Enter and Escape are caught here before any control handles them. The base call still
		/// runs after Close.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(keyData == Keys.Enter)
			{
				if(false == StoreValue())
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			else if(keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}

			return base.ProcessCmdKey (ref msg, keyData);
		}

		private void buttonFileOpen_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveAsDlg = new SaveFileDialog();
			saveAsDlg.InitialDirectory = textBoxLogFilePath.Text;
			saveAsDlg.Filter = "Call Monitor Log (*.log)|*.log";
			saveAsDlg.FileName = textBoxLogFilePath.Text;
			saveAsDlg.FilterIndex = 2;
			saveAsDlg.RestoreDirectory = true;

			// If the save dialog is cancelled, the text box and m_strLogFilename keep the old
			// path.
			if(saveAsDlg.ShowDialog() == DialogResult.OK)
			{
				textBoxLogFilePath.Text = saveAsDlg.FileName;
				m_strLogFilename = textBoxLogFilePath.Text;
			}
			saveAsDlg.Dispose();
		}
	}
}
