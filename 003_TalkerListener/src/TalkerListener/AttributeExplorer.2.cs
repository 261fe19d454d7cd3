/*
 * Provides a dialog that lists the VISA attributes from an AttributeExplorerDefines table, shows
 * each one's scope and access, reads its current value from the parent form's instrument and
 * writes a new value back. On load the combo box is filled in table order, so the selected index
 * doubles as the table index in every handler. Selecting an entry sets the scope and access labels
 * and enables only the input that fits its data type: radio buttons for Boolean, a text box for
 * numbers. The Get and Set picture boxes act as buttons, swapping images on mouse down and up, and
 * their click handlers dispatch on the entry's data type to the matching instrument call.
 */
namespace TalkerListener
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using LanteNor;
	
    /// <summary>
    /// The attribute explorer lets the user enumerate through all VISA Global Attributes.
    /// It also allows the user to get back detailed information about each of the instrument’s VISA 
    /// attributes and good information on how the instrument is communicating with the PC. VISA Attribute 
    /// information includes things such as status of the instrument’s EOI and Service Request lines, Termination 
    /// Character, Timeout value in milliseconds, max queue length, and buffer sizes.
    /// </summary>
	internal class AttributeExplorer : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox VisaAttribute;
		private System.Windows.Forms.ComboBox ComboBoxAttribute;
		private System.Windows.Forms.Label LabelScope;
		private System.Windows.Forms.Label LabelAccess;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBoxGetAttribute;
		private System.Windows.Forms.TextBox textBoxGetAttribute;
		private System.Windows.Forms.PictureBox pictureBoxGetAttribute;
		private System.Windows.Forms.Label labelGetAttribute;
		private System.Windows.Forms.GroupBox groupBoxSetAttribute;
		private System.Windows.Forms.Label labelSetAttribute;
		private System.Windows.Forms.Label labelviBoolean;
		private System.Windows.Forms.RadioButton radioButtonVI_TRUE;
		private System.Windows.Forms.RadioButton radioButtonVI_FALSE;
		private System.Windows.Forms.Label labelviType;
		private System.Windows.Forms.TextBox textBoxNewAttributeValue;
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Table of attribute entries; each entry supplies the symbolic name, flag bits, data type
        /// and attribute id used by the handlers below.
        /// </summary>
        private AttributeExplorerDefines AttributeDefines = new AttributeExplorerDefines();

        private string strAllSession = "All Sessions";
        private string strThisSession = "This Session";
        private string strAccessReadOnly = "Read Only";
        private string strAccessReadWrite = "Read Write";

        /// <summary>
        /// Member names are compared as text against each entry's m_fDataType, so an entry matches
        /// a branch only when its ToString yields the same name.
        /// </summary>
        private enum VisaAttributeDataType
        {
            VisaType_Unknown = 0,
            VisaType_Bool,
            VisaType_Int08,
            VisaType_UInt08,
            VisaType_Int16,
            VisaType_UInt16,
            VisaType_Int32,
            VisaType_UInt32,
            VisaType_Str
        };										

        /// <summary>
        /// Source of the instrument object for every get and set call and the owner window for
        /// help; only the second constructor assigns it.
        /// </summary>
        private TalkerListenerForm m_parentForm;
        // Help filename
        private const string strHelpfile = "TalkerListener.chm";
        private System.Windows.Forms.PictureBox pictureBoxSetAttribute;
        private System.Windows.Forms.ImageList imageListButton;
        /// <summary>
        /// Indices into imageListButton for the released and pressed button images.
        /// </summary>
        private const int BUTTON_UP                  = 0;
		private const int BUTTON_DOWN                = 1;

		// VISA Attributes defines
		internal const System.UInt16 VISA_ATTRIB_F_GLOBAL = 1;
		/// <summary>
		/// Bit flags combined in an entry's m_uFlags; VISA_ATTRIB_F_GLOB_RO is GLOBAL | READONLY,
		/// so 1 | 2 = 3.
		/// </summary>
		internal const System.UInt16 VISA_ATTRIB_F_READONLY = 2;
		internal const System.UInt16 VISA_ATTRIB_F_GLOB_RO = 3;
		internal const System.UInt16 VISA_ATTRIB_F_TRI_STATE = 4;
		/// <summary>
		/// Tests on SHOW_IN_HEX and TRI_STATE below compare whole flag values, so 19 (3 | 16) or 7
		/// (3 | 4) is needed, not just the bit.
		/// </summary>
		internal const System.UInt16 VISA_ATTRIB_F_SHOW_IN_HEX = 16;

		internal AttributeExplorer()
		{
			InitializeComponent();
		}

		internal AttributeExplorer(TalkerListenerForm parentForm)
		{
            m_parentForm = parentForm;
			InitializeComponent();			
		}

        /// <summary>
        /// Function to display help
        /// </summary>
        /// <param name="strKeyword"></param>
        private void ShowHelp(string strKeyword)
        {
            // Opens the compiled help file at the given topic, owned by the parent form.
            Help.ShowHelp(m_parentForm, strHelpfile, strKeyword);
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AttributeExplorer));
			this.VisaAttribute = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.LabelAccess = new System.Windows.Forms.Label();
			this.LabelScope = new System.Windows.Forms.Label();
			this.ComboBoxAttribute = new System.Windows.Forms.ComboBox();
			this.groupBoxGetAttribute = new System.Windows.Forms.GroupBox();
			this.labelGetAttribute = new System.Windows.Forms.Label();
			this.pictureBoxGetAttribute = new System.Windows.Forms.PictureBox();
			this.textBoxGetAttribute = new System.Windows.Forms.TextBox();
			this.groupBoxSetAttribute = new System.Windows.Forms.GroupBox();
			this.textBoxNewAttributeValue = new System.Windows.Forms.TextBox();
			this.labelviType = new System.Windows.Forms.Label();
			this.radioButtonVI_FALSE = new System.Windows.Forms.RadioButton();
			this.radioButtonVI_TRUE = new System.Windows.Forms.RadioButton();
			this.labelviBoolean = new System.Windows.Forms.Label();
			this.pictureBoxSetAttribute = new System.Windows.Forms.PictureBox();
			this.labelSetAttribute = new System.Windows.Forms.Label();
			this.imageListButton = new System.Windows.Forms.ImageList(this.components);
			this.VisaAttribute.SuspendLayout();
			this.groupBoxGetAttribute.SuspendLayout();
			this.groupBoxSetAttribute.SuspendLayout();
			this.SuspendLayout();
			// 
			// VisaAttribute
			// 
			this.VisaAttribute.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.VisaAttribute.Controls.Add(this.label4);
			this.VisaAttribute.Controls.Add(this.label3);
			this.VisaAttribute.Controls.Add(this.LabelAccess);
			this.VisaAttribute.Controls.Add(this.LabelScope);
			this.VisaAttribute.Controls.Add(this.ComboBoxAttribute);
			this.VisaAttribute.Font = new System.Drawing.Font("Arial", 10F);
			this.VisaAttribute.ForeColor = System.Drawing.Color.White;
			this.VisaAttribute.Location = new System.Drawing.Point(12, 16);
			this.VisaAttribute.Name = "VisaAttribute";
			this.VisaAttribute.Size = new System.Drawing.Size(418, 86);
			this.VisaAttribute.TabIndex = 0;
			this.VisaAttribute.TabStop = false;
			this.VisaAttribute.Text = "VISA Attribute";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(216, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 22);
			this.label4.TabIndex = 4;
			this.label4.Text = "Access:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 22);
			this.label3.TabIndex = 3;
			this.label3.Text = "Scope:";
			// 
			// LabelAccess
			// 
			this.LabelAccess.Location = new System.Drawing.Point(280, 56);
			this.LabelAccess.Name = "LabelAccess";
			this.LabelAccess.Size = new System.Drawing.Size(128, 22);
			this.LabelAccess.TabIndex = 2;
			// 
			// LabelScope
			// 
			this.LabelScope.Location = new System.Drawing.Point(72, 56);
			this.LabelScope.Name = "LabelScope";
			this.LabelScope.Size = new System.Drawing.Size(136, 22);
			this.LabelScope.TabIndex = 1;
			// 
			// ComboBoxAttribute
			// 
			this.ComboBoxAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxAttribute.Location = new System.Drawing.Point(16, 24);
			this.ComboBoxAttribute.Name = "ComboBoxAttribute";
			this.ComboBoxAttribute.Size = new System.Drawing.Size(392, 24);
			this.ComboBoxAttribute.TabIndex = 0;
		    this.ComboBoxAttribute.SelectedIndexChanged +=new EventHandler(ComboBoxAttribute_SelectedIndexChanged);
		
			// 
			// groupBoxGetAttribute
			// 
			this.groupBoxGetAttribute.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxGetAttribute.Controls.Add(this.labelGetAttribute);
			this.groupBoxGetAttribute.Controls.Add(this.pictureBoxGetAttribute);
			this.groupBoxGetAttribute.Controls.Add(this.textBoxGetAttribute);
			this.groupBoxGetAttribute.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxGetAttribute.ForeColor = System.Drawing.Color.White;
			this.groupBoxGetAttribute.Location = new System.Drawing.Point(12, 112);
			this.groupBoxGetAttribute.Name = "groupBoxGetAttribute";
			this.groupBoxGetAttribute.Size = new System.Drawing.Size(418, 88);
			this.groupBoxGetAttribute.TabIndex = 1;
			this.groupBoxGetAttribute.TabStop = false;
			this.groupBoxGetAttribute.Text = "Get Attribute";
			// 
			// labelGetAttribute
			// 
			this.labelGetAttribute.Location = new System.Drawing.Point(328, 32);
			this.labelGetAttribute.Name = "labelGetAttribute";
			this.labelGetAttribute.Size = new System.Drawing.Size(88, 16);
			this.labelGetAttribute.TabIndex = 2;
			this.labelGetAttribute.Text = "GetAttribute";
			// 
			// pictureBoxGetAttribute
			// 
			this.pictureBoxGetAttribute.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGetAttribute.Image")));
			this.pictureBoxGetAttribute.Location = new System.Drawing.Point(347, 48);
			this.pictureBoxGetAttribute.Name = "pictureBoxGetAttribute";
			this.pictureBoxGetAttribute.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxGetAttribute.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxGetAttribute.TabIndex = 1;
			this.pictureBoxGetAttribute.TabStop = false;
			this.pictureBoxGetAttribute.Click +=new EventHandler(pictureBoxGetAttribute_Click);
            this.pictureBoxGetAttribute.MouseUp +=new MouseEventHandler(pictureBoxGetAttribute_MouseUp);
            this.pictureBoxGetAttribute.MouseDown +=new MouseEventHandler(pictureBoxGetAttribute_MouseDown);
			// 
			// textBoxGetAttribute
			// 
			this.textBoxGetAttribute.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.textBoxGetAttribute.ForeColor = System.Drawing.Color.White;
			this.textBoxGetAttribute.Location = new System.Drawing.Point(16, 24);
			this.textBoxGetAttribute.Multiline = true;
			this.textBoxGetAttribute.Name = "textBoxGetAttribute";
			this.textBoxGetAttribute.ReadOnly = true;
			this.textBoxGetAttribute.Size = new System.Drawing.Size(304, 56);
			this.textBoxGetAttribute.TabIndex = 0;
			this.textBoxGetAttribute.Text = "";
			// 
			// groupBoxSetAttribute
			// 
			this.groupBoxSetAttribute.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(119)), ((System.Byte)(141)), ((System.Byte)(185)));
			this.groupBoxSetAttribute.Controls.Add(this.textBoxNewAttributeValue);
			this.groupBoxSetAttribute.Controls.Add(this.labelviType);
			this.groupBoxSetAttribute.Controls.Add(this.radioButtonVI_FALSE);
			this.groupBoxSetAttribute.Controls.Add(this.radioButtonVI_TRUE);
			this.groupBoxSetAttribute.Controls.Add(this.labelviBoolean);
			this.groupBoxSetAttribute.Controls.Add(this.pictureBoxSetAttribute);
			this.groupBoxSetAttribute.Controls.Add(this.labelSetAttribute);
			this.groupBoxSetAttribute.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBoxSetAttribute.ForeColor = System.Drawing.Color.White;
			this.groupBoxSetAttribute.Location = new System.Drawing.Point(12, 208);
			this.groupBoxSetAttribute.Name = "groupBoxSetAttribute";
			this.groupBoxSetAttribute.Size = new System.Drawing.Size(418, 88);
			this.groupBoxSetAttribute.TabIndex = 2;
			this.groupBoxSetAttribute.TabStop = false;
			this.groupBoxSetAttribute.Text = "Set Attribute";
			// 
			// textBoxNewAttributeValue
			// 
			this.textBoxNewAttributeValue.Location = new System.Drawing.Point(96, 56);
			this.textBoxNewAttributeValue.Name = "textBoxNewAttributeValue";
			this.textBoxNewAttributeValue.Size = new System.Drawing.Size(176, 23);
			this.textBoxNewAttributeValue.TabIndex = 8;
			this.textBoxNewAttributeValue.Text = "";
			this.textBoxNewAttributeValue.KeyPress +=new KeyPressEventHandler(textBoxNewAttributeValue_KeyPress);
			// 
			// labelviType
			// 
			this.labelviType.Location = new System.Drawing.Point(16, 59);
			this.labelviType.Name = "labelviType";
			this.labelviType.Size = new System.Drawing.Size(64, 16);
			this.labelviType.TabIndex = 7;
			this.labelviType.Text = "Type";
			// 
			// radioButtonVI_FALSE
			// 
			this.radioButtonVI_FALSE.Location = new System.Drawing.Point(192, 24);
			this.radioButtonVI_FALSE.Name = "radioButtonVI_FALSE";
			this.radioButtonVI_FALSE.Size = new System.Drawing.Size(88, 16);
			this.radioButtonVI_FALSE.TabIndex = 6;
			this.radioButtonVI_FALSE.Text = "VI_FALSE";
			// 
			// radioButtonVI_TRUE
			// 
			this.radioButtonVI_TRUE.Checked = true;
			this.radioButtonVI_TRUE.Location = new System.Drawing.Point(96, 24);
			this.radioButtonVI_TRUE.Name = "radioButtonVI_TRUE";
			this.radioButtonVI_TRUE.Size = new System.Drawing.Size(88, 16);
			this.radioButtonVI_TRUE.TabIndex = 5;
			this.radioButtonVI_TRUE.TabStop = true;
			this.radioButtonVI_TRUE.Text = "VI_TRUE";
			// 
			// labelviBoolean
			// 
			this.labelviBoolean.Location = new System.Drawing.Point(16, 24);
			this.labelviBoolean.Name = "labelviBoolean";
			this.labelviBoolean.Size = new System.Drawing.Size(72, 16);
			this.labelviBoolean.TabIndex = 4;
			this.labelviBoolean.Text = "Boolean";
			// 
			// pictureBoxSetAttribute
			// 
			this.pictureBoxSetAttribute.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSetAttribute.Image")));
			this.pictureBoxSetAttribute.Location = new System.Drawing.Point(347, 48);
			this.pictureBoxSetAttribute.Name = "pictureBoxSetAttribute";
			this.pictureBoxSetAttribute.Size = new System.Drawing.Size(50, 25);
			this.pictureBoxSetAttribute.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxSetAttribute.TabIndex = 3;
			this.pictureBoxSetAttribute.TabStop = false;
			this.pictureBoxSetAttribute.Click +=new EventHandler(pictureBoxSetAttribute_Click);
			this.pictureBoxSetAttribute.MouseUp +=new MouseEventHandler(pictureBoxSetAttribute_MouseUp);
            this.pictureBoxSetAttribute.MouseDown +=new MouseEventHandler(pictureBoxSetAttribute_MouseDown);
            // 
            // labelSetAttribute
            // 
            this.labelSetAttribute.Location = new System.Drawing.Point(328, 32);
			this.labelSetAttribute.Name = "labelSetAttribute";
			this.labelSetAttribute.Size = new System.Drawing.Size(88, 16);
			this.labelSetAttribute.TabIndex = 3;
			this.labelSetAttribute.Text = "SetAttribute";
			// 
			// imageListButton
			// 
			this.imageListButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListButton.ImageSize = new System.Drawing.Size(51, 25);
			this.imageListButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButton.ImageStream")));
			this.imageListButton.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// AttributeExplorer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(441, 309);
			this.Controls.Add(this.groupBoxSetAttribute);
			this.Controls.Add(this.groupBoxGetAttribute);
			this.Controls.Add(this.VisaAttribute);
			this.Font = new System.Drawing.Font("Arial", 8F);
			this.ForeColor = System.Drawing.Color.White;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(449, 336);
			this.Name = "AttributeExplorer";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AttributeExplorer";  
		    this.Load +=new EventHandler (AttributeExplorer_Load);      
		    this.HelpRequested +=new HelpEventHandler(AttributeExplorer_HelpRequested);
		    
			this.VisaAttribute.ResumeLayout(false);
			this.groupBoxGetAttribute.ResumeLayout(false);
			this.groupBoxSetAttribute.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting SelectedIndex here raises SelectedIndexChanged, so the scope, access and input
		/// controls are set up before the user picks anything.
		/// </summary>
		private void AttributeExplorer_Load(object sender, System.EventArgs e)
		{
			int idx;

			// Add the strings to the combo box.
			for (idx = 0; idx < AttributeDefines.Attributes.GetLength(0); idx++)
			{
				// Items are added in table order; the handlers rely on combo index i naming
				// Attributes[i].
				ComboBoxAttribute.Items.Add(AttributeDefines.Attributes[idx].m_pszSymbolicName);
			}
			ComboBoxAttribute.SelectedIndex = (int)AttributeDefines.VISA_TIMEOUT_ATTRIB_INDEX;
		}

		/// <summary>
		/// Works in three passes: scope from the GLOBAL bit, access from the read-only test, then
		/// an override for entries that are both global and read only.
		/// </summary>
		private void ComboBoxAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// paint how this attribute can be accessed.
			if ((AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags & VISA_ATTRIB_F_GLOBAL) == VISA_ATTRIB_F_GLOBAL)
				LabelScope.Text = strAllSession;
			else
				LabelScope.Text = strThisSession;

			// Check if it's read only or read/write; global read-only entries are handled last.
			if ((AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags & VISA_ATTRIB_F_GLOB_RO) == VISA_ATTRIB_F_READONLY)
			{
				// Reached only when (flags & 3) == 2, i.e. read only but not global; for flags 3
				// or 19, (flags & 3) is 3, so that entry falls into the read/write branch first.
				LabelAccess.Text = strAccessReadOnly;
				// ok. it’s read only. disable SetAttribute and new value controls.
				pictureBoxSetAttribute.Enabled = false;
				radioButtonVI_TRUE.Enabled = false;
				radioButtonVI_FALSE.Enabled = false;
				textBoxNewAttributeValue.Enabled = false;
			}			
			else
			{
				LabelAccess.Text = strAccessReadWrite;
				// OK. It’s read/write. so enable the SetAttribute and write attribute controls.
				pictureBoxSetAttribute.Enabled = true;
				// Boolean entries take their new value from the radio buttons; all others use the
				// text box, labelled with the type description from the defines table.
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Bool.ToString()))
				{
					// the new attribute value is BOOLEAN type. we need 2 radio buttons for user to choose.
					radioButtonVI_TRUE.Enabled = true;
					radioButtonVI_FALSE.Enabled = true;
					textBoxNewAttributeValue.Enabled = false;
					labelviType.Enabled = false;
					labelviBoolean.Enabled = true;
				}
				else
				{
					// use textbox for user to enter the new attribute value and show its data type.
					radioButtonVI_TRUE.Enabled = false;
					radioButtonVI_FALSE.Enabled = false;
					textBoxNewAttributeValue.Enabled = true;
					labelviType.Text = AttributeDefines.GetVisaDataTypeDescription(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType);    
					labelviType.Enabled = true;
					labelviBoolean.Enabled = false;
				}
				pictureBoxSetAttribute.Enabled = true;
			}

			// Entries with both VISA_ATTRIB_F_GLOB_RO bits, whatever other bits they carry, are
			// global and read only.
			if ((AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags & VISA_ATTRIB_F_GLOB_RO) == VISA_ATTRIB_F_GLOB_RO)
			{
				// Example: flags 19 give 19 & 3 = 3, so whatever the earlier branch enabled is
				// turned off here and the labels read All Sessions and Read Only.
				LabelScope.Text = strAllSession;
				LabelAccess.Text = strAccessReadOnly;
				// ensure setattribute and write attribute controls are disabled.
				pictureBoxSetAttribute.Enabled = false;
				radioButtonVI_TRUE.Enabled = false;
				radioButtonVI_FALSE.Enabled = false;
				textBoxNewAttributeValue.Enabled = false;
			}
						
		}   

		/// <summary>
		/// Runs a series of independent type tests; the one whose name matches the entry's data
		/// type reads the value and writes it into textBoxGetAttribute, and a type with no branch
		/// leaves the box as it was.
		/// </summary>
		private void pictureBoxGetAttribute_Click(object sender, System.EventArgs e)
		{			         
			UInt32 uint32Value;

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt32.ToString()))
			{
				uint32Value = 0;
				uint32Value = m_parentForm.m_objInstrument.GetUint32VisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				// Hex form only when the flags equal exactly 19; e.g. a value of 255 then shows as
				// "FF Hex", otherwise as "255".
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX).ToString()))
				{
					textBoxGetAttribute.Text = uint32Value.ToString("X") + " Hex";
				}
			    else
				{
					textBoxGetAttribute.Text = uint32Value.ToString();
				}
			}

			UInt16 uint16Value;

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt16.ToString()))
			{	
				uint16Value = 0;
				uint16Value = m_parentForm.m_objInstrument.GetUint16VisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX).ToString()))
				{
					textBoxGetAttribute.Text = uint16Value.ToString("X") + " Hex";
				}
				else
				{
					textBoxGetAttribute.Text = uint16Value.ToString();
				}
			}

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Str.ToString()))
			{				
				textBoxGetAttribute.Text = m_parentForm.m_objInstrument.GetstrVisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
			}

			int int32Value ;

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt08.ToString()))
			{		
		
				int32Value = 0;
				// Unsigned 8-bit values are held in an int and shown in decimal; no hex or
				// tri-state formatting applies.
				int32Value = m_parentForm.m_objInstrument.GetUint08VisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				textBoxGetAttribute.Text = int32Value.ToString();
			}

			short int16Value ;

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int16.ToString()))
			{				
				int16Value = 0;
				int16Value = m_parentForm.m_objInstrument.Getint16VisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);

				//special customization for display TriState values.
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_TRI_STATE).ToString()))
				{
					// Used only when the flags equal exactly 7 (global, read only, tri-state); -1,
					// 0 and 1 get their state names and any other value shows as a plain number.
					switch (int16Value)
					{
						case -1:
							textBoxGetAttribute.Text = "VI_STATE_UNKNOWN(-1)";
							break;
						case 0:
							textBoxGetAttribute.Text = "VI_STATE_UNASSERTED(0)";
							break;
						case 1:
							textBoxGetAttribute.Text = "VI_STATE_ASSERTED(1)";
							break;
						default:
							textBoxGetAttribute.Text = int16Value.ToString();
							break;
					}
				}
				else 
				{
					if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX).ToString()))
					{
						// Signed hex formatting shows the two's-complement form, e.g. -1 as
						// "FFFF", with no " Hex" suffix.
						textBoxGetAttribute.Text = int16Value.ToString("X");
					}
					else
					{
						textBoxGetAttribute.Text = int16Value.ToString();
					}
				}
			}

		    bool boolValue;

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Bool.ToString()))
			{				
				boolValue = false;
				boolValue = m_parentForm.m_objInstrument.GetboolVisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				textBoxGetAttribute.Text = boolValue.ToString();
			}
 		}
		
		/// <summary>
		/// Every integer type, signed or unsigned and of any width, is written through
		/// SetUint32VisaAttribute; Boolean types use the radio buttons.
		/// </summary>
		private void pictureBoxSetAttribute_Click(object sender, System.EventArgs e)
		{
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt32.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt16.ToString()) || 
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt08.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int32.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int16.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int08.ToString()))
			{
				if (IsValidInteger(textBoxNewAttributeValue.Text))
				{
					// The text is parsed as Int32 and reinterpreted bit for bit, so "-1" is sent
					// as 4294967295 and "4294967295" never reaches here because Int32.Parse
					// rejects it.
					m_parentForm.m_objInstrument.SetUint32VisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib, unchecked((System.UInt32)System.Int32.Parse(textBoxNewAttributeValue.Text)));
				}
				else
				{
					// Invalid or empty input clears the box and stops before the Boolean test.
					textBoxNewAttributeValue.Text = "";
				    return;
				}
			}

			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Bool.ToString()))
			{
				if(radioButtonVI_TRUE.Checked == true)
				{
					m_parentForm.m_objInstrument.SetBoolVisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib, true);
				} 
				else 
				{
					m_parentForm.m_objInstrument.SetBoolVisaAttribute(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib, false);
				}
			}
		}

		/// <summary>
		/// Filters typing only for UInt32 attributes; other types accept any key.
		/// </summary>
		private void textBoxNewAttributeValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt32.ToString()))
			{
				char key = e.KeyChar;
				// Control keys such as Backspace pass without checks.
				if (!Char.IsControl(key))
				{
                    // Spaces are rejected outright because Int32.Parse accepts leading and
                    // trailing white space, so "12 " would otherwise pass the check.
                    if (key.ToString() == " ")
                    {
                        e.Handled = true;
                        return;
                    }
					// Builds the text as it would be after the key replaces the current selection;
					// e.g. "12" with the caret at 2 and "a" typed gives "12a", which fails and is
					// discarded, while a lone "-" in an empty box also fails and is discarded.
					String val = textBoxNewAttributeValue.Text.Substring(0,textBoxNewAttributeValue.SelectionStart) + key.ToString() + textBoxNewAttributeValue.Text.Substring(textBoxNewAttributeValue.SelectionStart+textBoxNewAttributeValue.SelectionLength);

					if (!IsValidInteger(val))
					{
						e.Handled = true;
					}
				}
				// Hands the event to the form's own OnKeyPress after the filtering decision.
				base.OnKeyPress(e);
			}
		}
		/// <summary>
		/// True only when the whole string parses as an Int32 in -2147483648..2147483647; empty
		/// text returns false before parsing and any parse exception yields false.
		/// </summary>
		internal static bool IsValidInteger(String val)
		{
			bool valid = false;
			if (val.Equals("") || val.Equals(System.String.Empty))
				return valid;
			try
			{
				System.Int32.Parse(val);
				valid = true;
			}
			catch
			{
				return valid ;
			}
			return valid ;
		}

		private void pictureBoxGetAttribute_MouseDown(object sender, MouseEventArgs e)
		{
			if ( e.Button.Equals(MouseButtons.Left) )
			{
				// Shows the pressed image while the left button is held; MouseUp restores the
				// released one.
				pictureBoxGetAttribute.Image = imageListButton.Images[BUTTON_DOWN];
			}
		}

		private void pictureBoxGetAttribute_MouseUp(object sender, MouseEventArgs e)
		{
			if ( e.Button.Equals(MouseButtons.Left) )
			{
				pictureBoxGetAttribute.Image = imageListButton.Images[BUTTON_UP];
			}
		}

		private void pictureBoxSetAttribute_MouseDown(object sender, MouseEventArgs e)
		{
			if ( e.Button.Equals(MouseButtons.Left) )
			{
				pictureBoxSetAttribute.Image = imageListButton.Images[BUTTON_DOWN];
			}
		}

		private void pictureBoxSetAttribute_MouseUp(object sender, MouseEventArgs e)
		{
			if ( e.Button.Equals(MouseButtons.Left) )
			{
				pictureBoxSetAttribute.Image = imageListButton.Images[BUTTON_UP];
			}
		}
		private void AttributeExplorer_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the Attribute Explorer topic when the user asks for help in this dialog.
            ShowHelp("/Operating_Basics/Attribute_Explorer.htm");
        }                
	}
}
