/*
 * Lets the user edit the main window's options in a modal dialog. The constructor that takes the
 * parent form copies its list size into the text box, and Options_Load fills the other controls
 * from the parent's option fields. OK (a click on the picture or Enter) runs StoreValue, which
 * writes the values back to the parent and closes with DialogResult.OK. Cancel or Escape closes
 * without writing anything. Typed and pasted timeout text is filtered through
 * CUtility.IsValidInteger, and the picture boxes act as buttons by swapping images on mouse down
 * and up.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace TalkerListener
{
	/// <summary>
	/// Summary description for Options.
	/// </summary>
	internal class COptions : System.Windows.Forms.Form
	{

        private const string strHelpfile = "TalkerListener.chm";

		/// <summary>
		/// Indexes into imageListButton: image 0 is the released look and image 1 is the pressed
		/// look of the OK and Cancel pictures.
		/// </summary>
		private const int BUTTON_UP = 0;
		private const int BUTTON_DOWN = 1;

		/// <summary>
		/// Both the source of the initial values and the target of StoreValue, so Options_Load and
		/// StoreValue need it set through the constructor that takes the parent.
		/// </summary>
		private TalkerListenerForm m_parentForm = null;

		private System.Windows.Forms.CheckBox checkBoxAutoQuery;
		private System.Windows.Forms.CheckBox checkBoxAppendTermChar;
		private System.Windows.Forms.RadioButton radioButtonLF;
		private System.Windows.Forms.Label labelAppendTermChar;
		private System.Windows.Forms.Label labelOK;
		private System.Windows.Forms.Label labelCancel;
		private System.Windows.Forms.Label labelseconds;
		private System.Windows.Forms.PictureBox pictureBoxOK;
		private System.Windows.Forms.PictureBox pictureBoxCancel;
		private System.Windows.Forms.PictureBox pictureBoxASCIIcolor;
		private System.Windows.Forms.Label labelASCII;
		private System.Windows.Forms.Label labelHex;
		private System.Windows.Forms.PictureBox pictureBoxHEXcolor;
		private System.Windows.Forms.ColorDialog ASCIIcolorDialog;
		private System.Windows.Forms.ColorDialog HEXcolorDialog;
		private System.Windows.Forms.GroupBox groupBoxTermChar;
		private System.Windows.Forms.GroupBox groupBoxTimeout;
		private System.Windows.Forms.GroupBox groupBoxAutoquery;
		private System.Windows.Forms.GroupBox groupBoxColors;
		private System.Windows.Forms.ImageList imageListButton;
		private System.Windows.Forms.Label labelMaxListSize;
		private System.Windows.Forms.TextBox textBoxMaxListSize;
		private System.Windows.Forms.TextBox textBoxTimeout;
		private System.Windows.Forms.RadioButton radioButtonCR;

        /// <summary>
        /// Starts at 1024 and is replaced by the parent's MAX_ITEM_COUNT in the constructor.
        /// StoreValue changes it only when the text box parses as a ushort.
        /// </summary>
        public ushort m_nMaxListSize = 1024;

		private System.ComponentModel.IContainer components;

		private void ShowHelp(string strKeyword)
        {
            // Opens the compiled help file at the topic named by strKeyword, with the parent form
            // as owner.
            Help.ShowHelp(m_parentForm, strHelpfile, strKeyword);
        }

		internal COptions()
		{
			InitializeComponent();
		}

		internal COptions(TalkerListenerForm parentForm)
		{
			InitializeComponent();
			m_parentForm = parentForm;

            // The list size is filled in here and not in Options_Load, which leaves this text box
            // alone.
            m_nMaxListSize = m_parentForm.MAX_ITEM_COUNT;
            textBoxMaxListSize.Text = m_nMaxListSize.ToString();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(COptions));
			this.ASCIIcolorDialog = new System.Windows.Forms.ColorDialog();
			this.checkBoxAutoQuery = new System.Windows.Forms.CheckBox();
			this.textBoxTimeout = new System.Windows.Forms.TextBox();
			this.groupBoxTermChar = new System.Windows.Forms.GroupBox();
			this.radioButtonLF = new System.Windows.Forms.RadioButton();
			this.radioButtonCR = new System.Windows.Forms.RadioButton();
			this.checkBoxAppendTermChar = new System.Windows.Forms.CheckBox();
			this.labelAppendTermChar = new System.Windows.Forms.Label();
			this.pictureBoxOK = new System.Windows.Forms.PictureBox();
			this.pictureBoxCancel = new System.Windows.Forms.PictureBox();
			this.labelOK = new System.Windows.Forms.Label();
			this.labelCancel = new System.Windows.Forms.Label();
			this.groupBoxTimeout = new System.Windows.Forms.GroupBox();
			this.labelseconds = new System.Windows.Forms.Label();
			this.groupBoxAutoquery = new System.Windows.Forms.GroupBox();
			this.groupBoxColors = new System.Windows.Forms.GroupBox();
			this.pictureBoxASCIIcolor = new System.Windows.Forms.PictureBox();
			this.labelASCII = new System.Windows.Forms.Label();
			this.labelHex = new System.Windows.Forms.Label();
			this.pictureBoxHEXcolor = new System.Windows.Forms.PictureBox();
			this.HEXcolorDialog = new System.Windows.Forms.ColorDialog();
			this.imageListButton = new System.Windows.Forms.ImageList(this.components);
			this.labelMaxListSize = new System.Windows.Forms.Label();
			this.textBoxMaxListSize = new System.Windows.Forms.TextBox();
			this.groupBoxTermChar.SuspendLayout();
			this.groupBoxTimeout.SuspendLayout();
			this.groupBoxAutoquery.SuspendLayout();
			this.groupBoxColors.SuspendLayout();
			this.SuspendLayout();
			// 
			// ASCIIcolorDialog
			// 
			this.ASCIIcolorDialog.AnyColor = true;
			// 
			// checkBoxAutoQuery
			// 
			this.checkBoxAutoQuery.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxAutoQuery.Location = new System.Drawing.Point(41, 24);
			this.checkBoxAutoQuery.Name = "checkBoxAutoQuery";
			this.checkBoxAutoQuery.Size = new System.Drawing.Size(16, 16);
			this.checkBoxAutoQuery.TabIndex = 0;
			// 
			// textBoxTimeout
			// 
			this.textBoxTimeout.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxTimeout.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.textBoxTimeout.Location = new System.Drawing.Point(6, 16);
			this.textBoxTimeout.Name = "textBoxTimeout";
			this.textBoxTimeout.Size = new System.Drawing.Size(44, 23);
			this.textBoxTimeout.TabIndex = 2;
			this.textBoxTimeout.Text = "10";
			this.textBoxTimeout.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxTimeout_KeyPress);
			// 
			// groupBoxTermChar
			// 
			this.groupBoxTermChar.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxTermChar.Controls.Add(this.radioButtonLF);
			this.groupBoxTermChar.Controls.Add(this.radioButtonCR);
			this.groupBoxTermChar.Controls.Add(this.checkBoxAppendTermChar);
			this.groupBoxTermChar.Controls.Add(this.labelAppendTermChar);
			this.groupBoxTermChar.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxTermChar.ForeColor = System.Drawing.Color.White;
			this.groupBoxTermChar.Location = new System.Drawing.Point(118, 8);
			this.groupBoxTermChar.Name = "groupBoxTermChar";
			this.groupBoxTermChar.Size = new System.Drawing.Size(170, 104);
			this.groupBoxTermChar.TabIndex = 4;
			this.groupBoxTermChar.TabStop = false;
			this.groupBoxTermChar.Text = "Termination Character";
			// 
			// radioButtonLF
			// 
			this.radioButtonLF.Checked = true;
			this.radioButtonLF.Location = new System.Drawing.Point(24, 32);
			this.radioButtonLF.Name = "radioButtonLF";
			this.radioButtonLF.Size = new System.Drawing.Size(40, 16);
			this.radioButtonLF.TabIndex = 0;
			this.radioButtonLF.TabStop = true;
			this.radioButtonLF.Text = "LF";
			// 
			// radioButtonCR
			// 
			this.radioButtonCR.Location = new System.Drawing.Point(96, 32);
			this.radioButtonCR.Name = "radioButtonCR";
			this.radioButtonCR.Size = new System.Drawing.Size(48, 16);
			this.radioButtonCR.TabIndex = 0;
			this.radioButtonCR.Text = "CR";
			// 
			// checkBoxAppendTermChar
			// 
			this.checkBoxAppendTermChar.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAppendTermChar.Checked = true;
            this.checkBoxAppendTermChar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAppendTermChar.ForeColor = System.Drawing.Color.Transparent;
			this.checkBoxAppendTermChar.Location = new System.Drawing.Point(144, 72);
			this.checkBoxAppendTermChar.Name = "checkBoxAppendTermChar";
			this.checkBoxAppendTermChar.Size = new System.Drawing.Size(16, 16);
			this.checkBoxAppendTermChar.TabIndex = 0;
			// 
			// labelAppendTermChar
			// 
			this.labelAppendTermChar.Font = new System.Drawing.Font("Arial", 10F);
			this.labelAppendTermChar.ForeColor = System.Drawing.Color.White;
			this.labelAppendTermChar.Location = new System.Drawing.Point(8, 72);
			this.labelAppendTermChar.Name = "labelAppendTermChar";
			this.labelAppendTermChar.Size = new System.Drawing.Size(128, 16);
			this.labelAppendTermChar.TabIndex = 3;
			this.labelAppendTermChar.Text = "Append Term Char";
			this.labelAppendTermChar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxOK
			// 
			this.pictureBoxOK.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxOK.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOK.Image")));
			this.pictureBoxOK.Location = new System.Drawing.Point(132, 136);
			this.pictureBoxOK.Name = "pictureBoxOK";
			this.pictureBoxOK.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxOK.TabIndex = 5;
			this.pictureBoxOK.TabStop = false;
			this.pictureBoxOK.Click += new System.EventHandler(this.pictureBoxOK_Click);
			this.pictureBoxOK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxOK_MouseUp);
			this.pictureBoxOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxOK_MouseDown);
			// 
			// pictureBoxCancel
			// 
			this.pictureBoxCancel.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxCancel.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCancel.Image")));
			this.pictureBoxCancel.Location = new System.Drawing.Point(188, 136);
			this.pictureBoxCancel.Name = "pictureBoxCancel";
			this.pictureBoxCancel.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxCancel.TabIndex = 5;
			this.pictureBoxCancel.TabStop = false;
			this.pictureBoxCancel.Click += new System.EventHandler(this.pictureBoxCancel_Click);
			this.pictureBoxCancel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxCancel_MouseUp);
			this.pictureBoxCancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxCancel_MouseDown);
			// 
			// labelOK
			// 
			this.labelOK.BackColor = System.Drawing.Color.Transparent;
			this.labelOK.Font = new System.Drawing.Font("Arial", 10F);
			this.labelOK.ForeColor = System.Drawing.Color.White;
			this.labelOK.Location = new System.Drawing.Point(132, 120);
			this.labelOK.Name = "labelOK";
			this.labelOK.Size = new System.Drawing.Size(50, 16);
			this.labelOK.TabIndex = 3;
			this.labelOK.Text = "OK";
			this.labelOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCancel
			// 
			this.labelCancel.BackColor = System.Drawing.Color.Transparent;
			this.labelCancel.Font = new System.Drawing.Font("Arial", 10F);
			this.labelCancel.ForeColor = System.Drawing.Color.White;
			this.labelCancel.Location = new System.Drawing.Point(188, 120);
			this.labelCancel.Name = "labelCancel";
			this.labelCancel.Size = new System.Drawing.Size(50, 16);
			this.labelCancel.TabIndex = 3;
			this.labelCancel.Text = "Cancel";
			this.labelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBoxTimeout
			// 
			this.groupBoxTimeout.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxTimeout.Controls.Add(this.labelseconds);
			this.groupBoxTimeout.Controls.Add(this.textBoxTimeout);
			this.groupBoxTimeout.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxTimeout.ForeColor = System.Drawing.Color.White;
			this.groupBoxTimeout.Location = new System.Drawing.Point(9, 8);
			this.groupBoxTimeout.Name = "groupBoxTimeout";
			this.groupBoxTimeout.Size = new System.Drawing.Size(100, 48);
			this.groupBoxTimeout.TabIndex = 6;
			this.groupBoxTimeout.TabStop = false;
			this.groupBoxTimeout.Text = "Timeout";
			// 
			// labelseconds
			// 
			this.labelseconds.Location = new System.Drawing.Point(43, 16);
			this.labelseconds.Name = "labelseconds";
			this.labelseconds.Size = new System.Drawing.Size(56, 23);
			this.labelseconds.TabIndex = 3;
			this.labelseconds.Text = "seconds";
			this.labelseconds.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxAutoquery
			// 
			this.groupBoxAutoquery.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxAutoquery.Controls.Add(this.checkBoxAutoQuery);
			this.groupBoxAutoquery.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxAutoquery.ForeColor = System.Drawing.Color.White;
			this.groupBoxAutoquery.Location = new System.Drawing.Point(9, 64);
			this.groupBoxAutoquery.Name = "groupBoxAutoquery";
			this.groupBoxAutoquery.Size = new System.Drawing.Size(100, 48);
			this.groupBoxAutoquery.TabIndex = 6;
			this.groupBoxAutoquery.TabStop = false;
			this.groupBoxAutoquery.Text = "AutoQuery";
			// 
			// groupBoxColors
			// 
			this.groupBoxColors.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxColors.Controls.Add(this.pictureBoxASCIIcolor);
			this.groupBoxColors.Controls.Add(this.labelASCII);
			this.groupBoxColors.Controls.Add(this.labelHex);
			this.groupBoxColors.Controls.Add(this.pictureBoxHEXcolor);
			this.groupBoxColors.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxColors.ForeColor = System.Drawing.Color.White;
			this.groupBoxColors.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.groupBoxColors.Location = new System.Drawing.Point(296, 8);
			this.groupBoxColors.Name = "groupBoxColors";
			this.groupBoxColors.Size = new System.Drawing.Size(68, 104);
			this.groupBoxColors.TabIndex = 8;
			this.groupBoxColors.TabStop = false;
			this.groupBoxColors.Text = "Colors";
			// 
			// pictureBoxASCIIcolor
			// 
			this.pictureBoxASCIIcolor.BackColor = System.Drawing.Color.Black;
			this.pictureBoxASCIIcolor.Location = new System.Drawing.Point(9, 32);
			this.pictureBoxASCIIcolor.Name = "pictureBoxASCIIcolor";
			this.pictureBoxASCIIcolor.Size = new System.Drawing.Size(48, 16);
			this.pictureBoxASCIIcolor.TabIndex = 0;
			this.pictureBoxASCIIcolor.TabStop = false;
			this.pictureBoxASCIIcolor.Click += new System.EventHandler(this.pictureBoxASCIIcolor_Click);
			// 
			// labelASCII
			// 
			this.labelASCII.Font = new System.Drawing.Font("Arial", 10F);
			this.labelASCII.ForeColor = System.Drawing.Color.White;
			this.labelASCII.Location = new System.Drawing.Point(9, 16);
			this.labelASCII.Name = "labelASCII";
			this.labelASCII.Size = new System.Drawing.Size(48, 20);
			this.labelASCII.TabIndex = 3;
			this.labelASCII.Text = "ASCII";
			this.labelASCII.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelHex
			// 
			this.labelHex.Font = new System.Drawing.Font("Arial", 10F);
			this.labelHex.ForeColor = System.Drawing.Color.White;
			this.labelHex.Location = new System.Drawing.Point(9, 56);
			this.labelHex.Name = "labelHex";
			this.labelHex.Size = new System.Drawing.Size(48, 16);
			this.labelHex.TabIndex = 3;
			this.labelHex.Text = "HEX";
			this.labelHex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxHEXcolor
			// 
			this.pictureBoxHEXcolor.BackColor = System.Drawing.Color.RoyalBlue;
			this.pictureBoxHEXcolor.Location = new System.Drawing.Point(9, 72);
			this.pictureBoxHEXcolor.Name = "pictureBoxHEXcolor";
			this.pictureBoxHEXcolor.Size = new System.Drawing.Size(48, 16);
			this.pictureBoxHEXcolor.TabIndex = 0;
			this.pictureBoxHEXcolor.TabStop = false;
			this.pictureBoxHEXcolor.Click += new System.EventHandler(this.pictureBoxHEXcolor_Click);
			// 
			// HEXcolorDialog
			// 
			this.HEXcolorDialog.AnyColor = true;
			this.HEXcolorDialog.Color = System.Drawing.Color.RoyalBlue;
			// 
			// imageListButton
			// 
			this.imageListButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListButton.ImageSize = new System.Drawing.Size(51, 25);
			this.imageListButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButton.ImageStream")));
			this.imageListButton.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelMaxListSize
			// 
			this.labelMaxListSize.BackColor = System.Drawing.Color.Transparent;
			this.labelMaxListSize.Font = new System.Drawing.Font("Arial", 10F);
			this.labelMaxListSize.ForeColor = System.Drawing.Color.White;
			this.labelMaxListSize.Location = new System.Drawing.Point(9, 120);
			this.labelMaxListSize.Name = "labelMaxListSize";
			this.labelMaxListSize.Size = new System.Drawing.Size(88, 16);
			this.labelMaxListSize.TabIndex = 15;
			this.labelMaxListSize.Text = "Max List Size";
			this.labelMaxListSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textBoxMaxListSize
			// 
			this.textBoxMaxListSize.Location = new System.Drawing.Point(9, 136);
			this.textBoxMaxListSize.MaxLength = 5;
			this.textBoxMaxListSize.Name = "textBoxMaxListSize";
			this.textBoxMaxListSize.Size = new System.Drawing.Size(88, 20);
			this.textBoxMaxListSize.TabIndex = 14;
			this.textBoxMaxListSize.Text = "1024";
			// 
			// COptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(371, 166);
			this.Controls.Add(this.labelMaxListSize);
			this.Controls.Add(this.textBoxMaxListSize);
			this.Controls.Add(this.groupBoxColors);
			this.Controls.Add(this.groupBoxTimeout);
			this.Controls.Add(this.pictureBoxOK);
			this.Controls.Add(this.groupBoxTermChar);
			this.Controls.Add(this.pictureBoxCancel);
			this.Controls.Add(this.labelOK);
			this.Controls.Add(this.labelCancel);
			this.Controls.Add(this.groupBoxAutoquery);
			this.Font = new System.Drawing.Font("Arial", 8F);
			this.ForeColor = System.Drawing.Color.White;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(379, 200);
			this.Name = "COptions";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Talker Listener Options";
			this.Load += new System.EventHandler(this.Options_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.COptions_HelpRequested);
			this.groupBoxTermChar.ResumeLayout(false);
			this.groupBoxTimeout.ResumeLayout(false);
			this.groupBoxAutoquery.ResumeLayout(false);
			this.groupBoxColors.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void pictureBoxASCIIcolor_Click(object sender, System.EventArgs e)
		{
			// The swatch's BackColor, not the dialog, is what StoreValue passes to the parent.
			if (this.ASCIIcolorDialog.ShowDialog() == DialogResult.OK)
			{
				this.pictureBoxASCIIcolor.BackColor = this.ASCIIcolorDialog.Color;
			}
		}

		private void pictureBoxHEXcolor_Click(object sender, System.EventArgs e)
		{
			if (this.HEXcolorDialog.ShowDialog() == DialogResult.OK)
			{
				this.pictureBoxHEXcolor.BackColor = this.HEXcolorDialog.Color;
			}
		}

		private void pictureBoxOK_Click(object sender, System.EventArgs e)
		{
			if (this.StoreValue())
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// The list size must be 1 to 65535. "0", "70000", an empty box or "-1" shows the
		/// message, none of the parent's fields are written, and false keeps the dialog open.
		/// </summary>
		private bool StoreValue()
		{
			bool bOutOfRange = false;

			try
			{
				this.m_nMaxListSize = ushort.Parse(this.textBoxMaxListSize.Text);
				bOutOfRange = this.m_nMaxListSize == 0;
			}
			catch
			{
				bOutOfRange = true;
			}
			if (bOutOfRange)
			{
				MessageBox.Show("Not a Valid List Size");
			}

			if(!bOutOfRange)
			{
				this.m_parentForm.MAX_ITEM_COUNT = this.m_nMaxListSize;
				this.m_parentForm.m_strTimeoutOption = this.textBoxTimeout.Text;
				this.m_parentForm.m_bAutoQueryOption = this.checkBoxAutoQuery.Checked;
				this.m_parentForm.m_bAppendTermCharOption = this.checkBoxAppendTermChar.Checked;
				this.m_parentForm.m_objASCIIColorOption = this.pictureBoxASCIIcolor.BackColor;
				this.m_parentForm.m_objHexColorOption = this.pictureBoxHEXcolor.BackColor;
				// Both radio buttons sit in groupBoxTermChar, so only one can be checked. LF is
				// checked by default.
				if(this.radioButtonCR.Checked)
				{
					this.m_parentForm.m_strTermCharOption = "\r";
				}
				else if (this.radioButtonLF.Checked)
				{
					this.m_parentForm.m_strTermCharOption = "\n";
				}
			}
			return !bOutOfRange;
		}

		private void pictureBoxCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void Options_Load(object sender, System.EventArgs e)
		{
			this.textBoxTimeout.Text = this.m_parentForm.m_strTimeoutOption;
			this.checkBoxAutoQuery.Checked = this.m_parentForm.m_bAutoQueryOption;
			// Any stored terminator other than "\r" or "\n" leaves the radio buttons as they were,
			// which is LF from the designer.
			if(this.m_parentForm.m_strTermCharOption.Equals("\r"))
			{
				this.radioButtonCR.Checked = true;
			}
			else if(this.m_parentForm.m_strTermCharOption.Equals("\n"))
			{
				this.radioButtonLF.Checked = true;
			}
			this.checkBoxAppendTermChar.Checked = this.m_parentForm.m_bAppendTermCharOption;
			this.pictureBoxASCIIcolor.BackColor = this.m_parentForm.m_objASCIIColorOption;
			this.pictureBoxHEXcolor.BackColor = this.m_parentForm.m_objHexColorOption;

			//disable content menu
			this.textBoxTimeout.ContextMenu = new ContextMenu();
		}

		private void textBoxTimeout_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//if the pressed key is not a control character, check if the result 
			//is a valid integer
			char ch = e.KeyChar;
			// Control characters such as Backspace pass through without any check.
			if(!char.IsControl(ch))
			{
				if(ch.ToString() == " ")
				{
					e.Handled = true;
					return;
				}
				//create a temporary string to store the new value of the TextBox, ignoring
				//any input that is not valid for a timeout
				string strTemp = this.textBoxTimeout.Text.Substring(0, 
					this.textBoxTimeout.SelectionStart) 
					+ ch 
					+this.textBoxTimeout.Text.Substring(this.textBoxTimeout.SelectionStart 
					+ this.textBoxTimeout.SelectionLength);
				if(!CUtility.IsValidInteger(strTemp))
				{
					//ignore any input that will lead to an invalid integer
					e.Handled = true;
				}
			}
			base.OnKeyPress(e);
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
			// A paste into the timeout box is checked against the box's text and selection.
			// Returning true swallows the keystroke, so an invalid paste never reaches the control.
			if((keyData == (Keys.Control | Keys.V)
				|| keyData == (Keys.Shift | Keys.Insert)) && this.textBoxTimeout.Focused)
			{
				IDataObject clipObj = Clipboard.GetDataObject();
				string strTemp = this.textBoxTimeout.Text.Substring(0, this.textBoxTimeout.SelectionStart) + (string)clipObj.GetData(DataFormats.Text) +
					this.textBoxTimeout.Text.Substring(this.textBoxTimeout.SelectionStart + this.textBoxTimeout.SelectionLength);
				if(!CUtility.IsValidInteger(strTemp))
				{
					//if an invalid operation is performed, eat the key
					return true;
				}
			}
			// Return ENTER key as OK button
			else if(keyData == Keys.Enter)
			{
				if (this.StoreValue())
				{
					this.DialogResult = DialogResult.OK;
					Close();
				}
			}
			// Return ESC key as Cancel button
			else if(keyData == Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
				Close();
			}

			return base.ProcessCmdKey (ref msg, keyData);
		}
		private void pictureBoxOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button swaps the image. The matching MouseUp handler restores
			// BUTTON_UP, so the picture looks pressed only while the button is held.
			if(e.Button.Equals(MouseButtons.Left))
			{
				this.pictureBoxOK.Image = this.imageListButton.Images[BUTTON_DOWN];
			}
		}

		private void pictureBoxCancel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button.Equals(MouseButtons.Left))
			{
				this.pictureBoxCancel.Image = this.imageListButton.Images[BUTTON_DOWN];
			}	
		}

		private void pictureBoxOK_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button.Equals(MouseButtons.Left))
			{
				this.pictureBoxOK.Image = this.imageListButton.Images[BUTTON_UP];
			}	
		}

		private void pictureBoxCancel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button.Equals(MouseButtons.Left))
			{
				this.pictureBoxCancel.Image = this.imageListButton.Images[BUTTON_UP];
			}
		}

        private void COptions_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The keyword is a topic path inside the help file that ShowHelp opens.
            this.ShowHelp("/Operating_Basics/Talker_Listener_Options.htm");
        }
	}	

}
