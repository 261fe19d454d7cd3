/*
 * Implements a modal-style dialog for inspecting and changing VISA attributes on the instrument
 * held by the parent TalkerListenerForm. On load it fills a drop-down from the AttributeDefines
 * table, and each selection sets the scope and access labels and enables the matching input
 * controls. The Get picture-button reads the value with the typed getter chosen by the attribute's
 * data type and formats it for display. The Set picture-button validates the text or radio choice
 * and writes it back. Every handler indexes the table with the combo's SelectedIndex, so combo
 * order must match table order.
 */
namespace TalkerListener
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	internal class AttributeExplorer : System.Windows.Forms.Form
	{
		private const string strHelpfile = "TalkerListener.chm";

		// Definition of some flags ..
		internal const ushort VISA_ATTRIB_F_GLOBAL			= 0x01;
		internal const ushort VISA_ATTRIB_F_READONLY		= 0x02;
		internal const ushort VISA_ATTRIB_F_GLOB_RO			= VISA_ATTRIB_F_GLOBAL | VISA_ATTRIB_F_READONLY;
		internal const ushort VISA_ATTRIB_F_TRI_STATE		= 0x04;
		internal const ushort VISA_ATTRIB_F_SHOW_IN_HEX		= 0x10;

		/// <summary>
		/// Member names here are compared as strings against the ToString() of each entry's
		/// m_fDataType, so the names must match that type's member names exactly.
		/// </summary>
		private enum VisaAttributeDataType
		{
			VisaType_Unknown,
			VisaType_Bool,
			VisaType_Int08,
			VisaType_UInt08,
			VisaType_Int16,
			VisaType_UInt16,
			VisaType_Int32,
			VisaType_UInt32,
			VisaType_Str,
		};
		
		/// <summary>
		/// These match the image list slots used by the mouse handlers: slot 0 is the released
		/// picture, slot 1 the pressed one.
		/// </summary>
		private const int BUTTON_UP = 0;
		private const int BUTTON_DOWN = 1;
		
		/// <summary>
		/// Leaves m_parentForm null, so the Get and Set clicks, which go through
		/// m_parentForm.m_objInstrument, need the other constructor.
		/// </summary>
		internal AttributeExplorer()
		{
			InitializeComponent();
		}

		internal AttributeExplorer( TalkerListenerForm parentForm )
		{
			m_parentForm = parentForm;
			InitializeComponent();
		}

		/// <summary>
		/// Opens the help file with the keyword used as the topic path inside it, parented to the
		/// main form.
		/// </summary>
		private void ShowHelp(string strKeyword)
		{
			// check online help file
			System.Windows.Forms.Help.ShowHelp(m_parentForm, strHelpfile, strKeyword);
		}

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
		private System.Windows.Forms.PictureBox pictureBoxSetAttribute;
		private System.Windows.Forms.ImageList imageListButton;

		// Member variables
		private TalkerListenerForm m_parentForm = null;
		/// <summary>
		/// The attribute table; its array order defines the combo's item order, and every handler
		/// relies on the two indices being the same.
		/// </summary>
		private AttributeExplorerDefines AttributeDefines = new AttributeExplorerDefines();

		private string strAllSession = "All Sessions";
		private string strThisSession = "This Session";

		private string strAccessReadOnly = "Read Only";
		private string strAccessReadWrite = "Read Write";

		private System.ComponentModel.IContainer components;

		// Private Member Functions
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AttributeExplorer));
			this.VisaAttribute = new System.Windows.Forms.GroupBox ();
			this.label4 = new System.Windows.Forms.Label ();
			this.label3 = new System.Windows.Forms.Label ();
			this.LabelAccess = new System.Windows.Forms.Label ();
			this.LabelScope = new System.Windows.Forms.Label ();
			this.ComboBoxAttribute = new System.Windows.Forms.ComboBox ();
			this.groupBoxGetAttribute = new System.Windows.Forms.GroupBox ();
			this.labelGetAttribute = new System.Windows.Forms.Label ();
			this.pictureBoxGetAttribute = new System.Windows.Forms.PictureBox ();
			this.textBoxGetAttribute = new System.Windows.Forms.TextBox ();
			this.groupBoxSetAttribute = new System.Windows.Forms.GroupBox ();
			this.textBoxNewAttributeValue = new System.Windows.Forms.TextBox ();
			this.labelviType = new System.Windows.Forms.Label ();
			this.radioButtonVI_FALSE = new System.Windows.Forms.RadioButton ();
			this.radioButtonVI_TRUE = new System.Windows.Forms.RadioButton ();
			this.labelviBoolean = new System.Windows.Forms.Label ();
			this.pictureBoxSetAttribute = new System.Windows.Forms.PictureBox ();
			this.labelSetAttribute = new System.Windows.Forms.Label ();
			this.imageListButton = new System.Windows.Forms.ImageList (this.components);
			this.VisaAttribute.SuspendLayout ();
			this.groupBoxGetAttribute.SuspendLayout ();
			this.groupBoxSetAttribute.SuspendLayout ();
			this.SuspendLayout ();
				// 
				// VisaAttribute
				// 
			this.VisaAttribute.BackColor = System.Drawing.Color.FromArgb (((System.Byte) (119)), ((System.Byte) (141)), ((System.Byte) (185)));
			this.VisaAttribute.Controls.Add (this.label4);
			this.VisaAttribute.Controls.Add (this.label3);
			this.VisaAttribute.Controls.Add (this.LabelAccess);
			this.VisaAttribute.Controls.Add (this.LabelScope);
			this.VisaAttribute.Controls.Add (this.ComboBoxAttribute);
			this.VisaAttribute.Font = new System.Drawing.Font ("Arial", 10F);
			this.VisaAttribute.ForeColor = System.Drawing.Color.White;
			this.VisaAttribute.Location = new System.Drawing.Point (12, 16);
			this.VisaAttribute.Name = "VisaAttribute";
			this.VisaAttribute.Size = new System.Drawing.Size (418, 86);
			this.VisaAttribute.TabIndex = 0;
			this.VisaAttribute.TabStop = false;
			this.VisaAttribute.Text = "VISA Attribute";
				// 
				// label4
				// 
			this.label4.Location = new System.Drawing.Point (216, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size (56, 22);
			this.label4.TabIndex = 4;
			this.label4.Text = "Access:";
				// 
				// label3
				// 
			this.label3.Location = new System.Drawing.Point (16, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size (48, 22);
			this.label3.TabIndex = 3;
			this.label3.Text = "Scope:";
				// 
				// LabelAccess
				// 
			this.LabelAccess.Location = new System.Drawing.Point (280, 56);
			this.LabelAccess.Name = "LabelAccess";
			this.LabelAccess.Size = new System.Drawing.Size (128, 22);
			this.LabelAccess.TabIndex = 2;
				// 
				// LabelScope
				// 
			this.LabelScope.Location = new System.Drawing.Point (72, 56);
			this.LabelScope.Name = "LabelScope";
			this.LabelScope.Size = new System.Drawing.Size (136, 22);
			this.LabelScope.TabIndex = 1;
				// 
				// ComboBoxAttribute
				// 
			this.ComboBoxAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxAttribute.Location = new System.Drawing.Point (16, 24);
			this.ComboBoxAttribute.Name = "ComboBoxAttribute";
			this.ComboBoxAttribute.Size = new System.Drawing.Size (392, 24);
			this.ComboBoxAttribute.TabIndex = 0;
			this.ComboBoxAttribute.SelectedIndexChanged += new System.EventHandler (this.ComboBoxAttribute_SelectedIndexChanged);
				// 
				// groupBoxGetAttribute
				// 
			this.groupBoxGetAttribute.BackColor = System.Drawing.Color.FromArgb (((System.Byte) (119)), ((System.Byte) (141)), ((System.Byte) (185)));
			this.groupBoxGetAttribute.Controls.Add (this.labelGetAttribute);
			this.groupBoxGetAttribute.Controls.Add (this.pictureBoxGetAttribute);
			this.groupBoxGetAttribute.Controls.Add (this.textBoxGetAttribute);
			this.groupBoxGetAttribute.Font = new System.Drawing.Font ("Arial", 10F);
			this.groupBoxGetAttribute.ForeColor = System.Drawing.Color.White;
			this.groupBoxGetAttribute.Location = new System.Drawing.Point (12, 112);
			this.groupBoxGetAttribute.Name = "groupBoxGetAttribute";
			this.groupBoxGetAttribute.Size = new System.Drawing.Size (418, 88);
			this.groupBoxGetAttribute.TabIndex = 1;
			this.groupBoxGetAttribute.TabStop = false;
			this.groupBoxGetAttribute.Text = "Get Attribute";
				// 
				// labelGetAttribute
				// 
			this.labelGetAttribute.Location = new System.Drawing.Point (328, 32);
			this.labelGetAttribute.Name = "labelGetAttribute";
			this.labelGetAttribute.Size = new System.Drawing.Size (88, 16);
			this.labelGetAttribute.TabIndex = 2;
			this.labelGetAttribute.Text = "GetAttribute";
				// 
				// pictureBoxGetAttribute
				// 
			this.pictureBoxGetAttribute.Image = ((System.Drawing.Image) (resources.GetObject ("pictureBoxGetAttribute.Image")));
			this.pictureBoxGetAttribute.Location = new System.Drawing.Point (347, 48);
			this.pictureBoxGetAttribute.Name = "pictureBoxGetAttribute";
			this.pictureBoxGetAttribute.Size = new System.Drawing.Size (50, 25);
			this.pictureBoxGetAttribute.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxGetAttribute.TabIndex = 1;
			this.pictureBoxGetAttribute.TabStop = false;
			this.pictureBoxGetAttribute.Click += new System.EventHandler (this.pictureBoxGetAttribute_Click);
			this.pictureBoxGetAttribute.MouseUp += new System.Windows.Forms.MouseEventHandler (this.pictureBoxGetAttribute_MouseUp);
			this.pictureBoxGetAttribute.MouseDown += new System.Windows.Forms.MouseEventHandler (this.pictureBoxGetAttribute_MouseDown);
				// 
				// textBoxGetAttribute
				// 
			this.textBoxGetAttribute.BackColor = System.Drawing.Color.FromArgb (((System.Byte) (119)), ((System.Byte) (141)), ((System.Byte) (185)));
			this.textBoxGetAttribute.ForeColor = System.Drawing.Color.White;
			this.textBoxGetAttribute.Location = new System.Drawing.Point (16, 24);
			this.textBoxGetAttribute.Multiline = true;
			this.textBoxGetAttribute.Name = "textBoxGetAttribute";
			this.textBoxGetAttribute.ReadOnly = true;
			this.textBoxGetAttribute.Size = new System.Drawing.Size (304, 56);
			this.textBoxGetAttribute.TabIndex = 0;
			this.textBoxGetAttribute.Text = "";
				// 
				// groupBoxSetAttribute
				// 
			this.groupBoxSetAttribute.BackColor = System.Drawing.Color.FromArgb (((System.Byte) (119)), ((System.Byte) (141)), ((System.Byte) (185)));
			this.groupBoxSetAttribute.Controls.Add (this.textBoxNewAttributeValue);
			this.groupBoxSetAttribute.Controls.Add (this.labelviType);
			this.groupBoxSetAttribute.Controls.Add (this.radioButtonVI_FALSE);
			this.groupBoxSetAttribute.Controls.Add (this.radioButtonVI_TRUE);
			this.groupBoxSetAttribute.Controls.Add (this.labelviBoolean);
			this.groupBoxSetAttribute.Controls.Add (this.pictureBoxSetAttribute);
			this.groupBoxSetAttribute.Controls.Add (this.labelSetAttribute);
			this.groupBoxSetAttribute.Font = new System.Drawing.Font ("Arial", 10F);
			this.groupBoxSetAttribute.ForeColor = System.Drawing.Color.White;
			this.groupBoxSetAttribute.Location = new System.Drawing.Point (12, 208);
			this.groupBoxSetAttribute.Name = "groupBoxSetAttribute";
			this.groupBoxSetAttribute.Size = new System.Drawing.Size (418, 88);
			this.groupBoxSetAttribute.TabIndex = 2;
			this.groupBoxSetAttribute.TabStop = false;
			this.groupBoxSetAttribute.Text = "Set Attribute";
				// 
				// textBoxNewAttributeValue
				// 
			this.textBoxNewAttributeValue.Location = new System.Drawing.Point (96, 56);
			this.textBoxNewAttributeValue.Name = "textBoxNewAttributeValue";
			this.textBoxNewAttributeValue.Size = new System.Drawing.Size (176, 23);
			this.textBoxNewAttributeValue.TabIndex = 8;
			this.textBoxNewAttributeValue.Text = "";
			this.textBoxNewAttributeValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.textBoxNewAttributeValue_KeyPress);
				// 
				// labelviType
				// 
			this.labelviType.Location = new System.Drawing.Point (16, 59);
			this.labelviType.Name = "labelviType";
			this.labelviType.Size = new System.Drawing.Size (64, 16);
			this.labelviType.TabIndex = 7;
			this.labelviType.Text = "Type";
				// 
				// radioButtonVI_FALSE
				// 
			this.radioButtonVI_FALSE.Location = new System.Drawing.Point (192, 24);
			this.radioButtonVI_FALSE.Name = "radioButtonVI_FALSE";
			this.radioButtonVI_FALSE.Size = new System.Drawing.Size (88, 16);
			this.radioButtonVI_FALSE.TabIndex = 6;
			this.radioButtonVI_FALSE.Text = "VI_FALSE";
				// 
				// radioButtonVI_TRUE
				// 
			this.radioButtonVI_TRUE.Checked = true;
			this.radioButtonVI_TRUE.Location = new System.Drawing.Point (96, 24);
			this.radioButtonVI_TRUE.Name = "radioButtonVI_TRUE";
			this.radioButtonVI_TRUE.Size = new System.Drawing.Size (88, 16);
			this.radioButtonVI_TRUE.TabIndex = 5;
			this.radioButtonVI_TRUE.TabStop = true;
			this.radioButtonVI_TRUE.Text = "VI_TRUE";
				// 
				// labelviBoolean
				// 
			this.labelviBoolean.Location = new System.Drawing.Point (16, 24);
			this.labelviBoolean.Name = "labelviBoolean";
			this.labelviBoolean.Size = new System.Drawing.Size (72, 16);
			this.labelviBoolean.TabIndex = 4;
			this.labelviBoolean.Text = "Boolean";
				// 
				// pictureBoxSetAttribute
				// 
			this.pictureBoxSetAttribute.Image = ((System.Drawing.Image) (resources.GetObject ("pictureBoxSetAttribute.Image")));
			this.pictureBoxSetAttribute.Location = new System.Drawing.Point (347, 48);
			this.pictureBoxSetAttribute.Name = "pictureBoxSetAttribute";
			this.pictureBoxSetAttribute.Size = new System.Drawing.Size (50, 25);
			this.pictureBoxSetAttribute.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxSetAttribute.TabIndex = 3;
			this.pictureBoxSetAttribute.TabStop = false;
			this.pictureBoxSetAttribute.Click += new System.EventHandler (this.pictureBoxSetAttribute_Click);
			this.pictureBoxSetAttribute.MouseUp += new System.Windows.Forms.MouseEventHandler (this.pictureBoxSetAttribute_MouseUp);
			this.pictureBoxSetAttribute.MouseDown += new System.Windows.Forms.MouseEventHandler (this.pictureBoxSetAttribute_MouseDown);
				// 
				// labelSetAttribute
				// 
			this.labelSetAttribute.Location = new System.Drawing.Point (328, 32);
			this.labelSetAttribute.Name = "labelSetAttribute";
			this.labelSetAttribute.Size = new System.Drawing.Size (88, 16);
			this.labelSetAttribute.TabIndex = 3;
			this.labelSetAttribute.Text = "SetAttribute";
				// 
				// imageListButton
				// 
			this.imageListButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListButton.ImageSize = new System.Drawing.Size (51, 25);
			this.imageListButton.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject ("imageListButton.ImageStream")));
			this.imageListButton.TransparentColor = System.Drawing.Color.Transparent;
				// 
				// AttributeExplorer
				// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size (441, 309);
			this.Controls.Add (this.groupBoxSetAttribute);
			this.Controls.Add (this.groupBoxGetAttribute);
			this.Controls.Add (this.VisaAttribute);
			this.Font = new System.Drawing.Font ("Arial", 8F);
			this.ForeColor = System.Drawing.Color.White;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon) (resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size (449, 336);
			this.Name = "AttributeExplorer";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AttributeExplorer";
			this.Load += new System.EventHandler (this.AttributeExplorer_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler (this.AttributeExplorer_HelpRequested);
			this.VisaAttribute.ResumeLayout (false);
			this.groupBoxGetAttribute.ResumeLayout (false);
			this.groupBoxSetAttribute.ResumeLayout (false);
			this.ResumeLayout (false);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds the names in table order, so combo index N is table entry N. Setting SelectedIndex
		/// afterwards fires SelectedIndexChanged, so the labels and controls are set up before the
		/// dialog is first shown.
		/// </summary>
		private void AttributeExplorer_Load(object sender, System.EventArgs e)
		{
			for (int index=0; index < AttributeDefines.Attributes.GetLength(0); index++ ) 
			{
				this.ComboBoxAttribute.Items.Add(AttributeDefines.Attributes[index].m_pszSymbolicName);
			}
			this.ComboBoxAttribute.SelectedIndex = (int)AttributeDefines.VISA_TIMEOUT_ATTRIB_INDEX;  
		}
		
		/// <summary>
		/// The global bit gives "All Sessions" and the read-only bit gives read-only, whatever other
		/// bits the flags carry; for example 3, 0x13 or 0x07 gives both.
		/// </summary>
		private void ComboBoxAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//Scope
			if ((AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags & VISA_ATTRIB_F_GLOBAL) == VISA_ATTRIB_F_GLOBAL) 
			{
				this.LabelScope.Text = strAllSession;
			}
			else 
			{
				this.LabelScope.Text = strThisSession;
			}
			// For writable entries, boolean attributes use the VI_TRUE/VI_FALSE radios and every
			// other type uses the text box, whose caption shows the type description. Entries with
			// both the global and read-only bits are handled last.
			if ((AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags & VISA_ATTRIB_F_GLOB_RO) == VISA_ATTRIB_F_READONLY) 
			{
				this.LabelAccess.Text = strAccessReadOnly;
				this.pictureBoxSetAttribute.Enabled = false;
				this.radioButtonVI_TRUE.Enabled = false;
				this.radioButtonVI_FALSE.Enabled = false; 
				this.textBoxNewAttributeValue.Enabled = false;
			}
			else 
			{
				this.LabelAccess.Text = strAccessReadWrite;
				this.pictureBoxSetAttribute.Enabled = true;
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Bool.ToString())) 
				{
					this.radioButtonVI_TRUE.Enabled = true;
					this.radioButtonVI_FALSE.Enabled = true; 
					this.textBoxNewAttributeValue.Enabled = false;
					this.labelviType.Enabled = false;
					this.labelviBoolean.Enabled = true;
				}
				else 
				{
					this.radioButtonVI_TRUE.Enabled = false;
					this.radioButtonVI_FALSE.Enabled = false; 
					this.textBoxNewAttributeValue.Enabled = true;
					this.labelviType.Text = AttributeDefines.GetVisaDataTypeDescription(AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType);
					this.labelviType.Enabled = true;  
					this.labelviBoolean.Enabled = false;
				}
				this.pictureBoxSetAttribute.Enabled = true; 
			}
			// Runs last so that global read-only entries (both bits set, whatever other bits they
			// carry) override the read-write state set by the else branch above.
			if ((AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags & VISA_ATTRIB_F_GLOB_RO) == VISA_ATTRIB_F_GLOB_RO) 
			{
				this.LabelScope.Text = strAllSession;
				this.LabelAccess.Text = strAccessReadOnly;
				this.pictureBoxSetAttribute.Enabled = false;
				this.radioButtonVI_TRUE.Enabled = false;
				this.radioButtonVI_FALSE.Enabled = false; 
				this.textBoxNewAttributeValue.Enabled = false;
			}
		}

		/// <summary>
		/// Each type check is a separate if, and at most one matches. Unknown types match none, so
		/// the text box keeps its previous contents.
		/// </summary>
		private void pictureBoxGetAttribute_Click(object sender, System.EventArgs e)
		{
			uint	uInt32Data;
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt32.ToString()))
			{
				uInt32Data = 0;
				uInt32Data = m_parentForm.m_objInstrument.GetUint32VisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				// Hex is used only when the flags equal exactly 0x13. For example, a reading of
				// 255 shows as "FF Hex"; with any other flags it shows as "255".
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_SHOW_IN_HEX | VISA_ATTRIB_F_GLOB_RO).ToString()))
				{
					this.textBoxGetAttribute.Text = uInt32Data.ToString("X") + " Hex";
				}
				else
				{
					this.textBoxGetAttribute.Text = uInt32Data.ToString();
				}
			}

			ushort	uInt16Data;
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt16.ToString()))
			{
				uInt16Data = 0;
				uInt16Data = m_parentForm.m_objInstrument.GetUint16VisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_SHOW_IN_HEX | VISA_ATTRIB_F_GLOB_RO).ToString()))
				{
					this.textBoxGetAttribute.Text = uInt16Data.ToString("X") + " Hex";
				}
				else
				{
					this.textBoxGetAttribute.Text = uInt16Data.ToString();
				}
			}
			
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Str.ToString()))
			{
				this.textBoxGetAttribute.Text = m_parentForm.m_objInstrument.GetstrVisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
			}
			int	Int32Data;
			// An 8-bit reading is held in an int and shown in decimal.
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt08.ToString()))
			{
				Int32Data = 0;
				Int32Data = m_parentForm.m_objInstrument.GetUint08VisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				this.textBoxGetAttribute.Text = Int32Data.ToString();
			}
			// Signed 32-bit and 8-bit readings keep their sign.
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int32.ToString()))
			{
				Int32Data = (int)m_parentForm.m_objInstrument.GetUint32VisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				this.textBoxGetAttribute.Text = Int32Data.ToString();
			}
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int08.ToString()))
			{
				Int32Data = (sbyte)m_parentForm.m_objInstrument.GetUint08VisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				this.textBoxGetAttribute.Text = Int32Data.ToString();
			}
			Int16	Int16Data;
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int16.ToString()))
			{
				Int16Data = 0;
				Int16Data = m_parentForm.m_objInstrument.Getint16VisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				// Tri-state wording applies only when the flags equal exactly 0x07. The values -1,
				// 0 and 1 get their state names and any other value prints as a number. The hex
				// branch here adds no " Hex" suffix.
				if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_TRI_STATE | VISA_ATTRIB_F_GLOB_RO).ToString()))
				{
					switch(Int16Data)
					{
						case -1:
							this.textBoxGetAttribute.Text = "VI_STATE_UNKNOWN(-1)";
							break;
						case 0:
							this.textBoxGetAttribute.Text = "VI_STATE_UNASSERTED(0)";
							break;
						case 1:
							this.textBoxGetAttribute.Text = "VI_STATE_ASSERTED(1)";
							break;
						default:
							this.textBoxGetAttribute.Text = Int16Data.ToString();
							break;
					}
				}
				else if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_uFlags.ToString().Equals((VISA_ATTRIB_F_SHOW_IN_HEX | VISA_ATTRIB_F_GLOB_RO).ToString()))
				{
					this.textBoxGetAttribute.Text = Int16Data.ToString("X");
				}
				else
				{
					this.textBoxGetAttribute.Text = Int16Data.ToString();
				}
			}
			bool	boolDataType;
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Bool.ToString()))
			{
				boolDataType = false;
				boolDataType = m_parentForm.m_objInstrument.GetboolVisaAttribute(
					AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib);
				// A boolean shows as "True" or "False".
				this.textBoxGetAttribute.Text = boolDataType.ToString();
			}
		}

		private void pictureBoxSetAttribute_Click(object sender, System.EventArgs e)
		{
			// All six integer types are written through the 32-bit unsigned setter. Text that does
			// not parse as an int clears the box and stops without writing. Boolean attributes
			// instead take the value of the VI_TRUE radio.
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt32.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt16.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt08.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int32.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int16.ToString()) ||
				AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Int08.ToString()))
			{
				if (IsValidInteger(this.textBoxNewAttributeValue.Text))
				{
					// long.Parse accepts a sign, and the cast to uint (unchecked by default) keeps
					// the bit pattern, so "-1" is sent as 4294967295.
					m_parentForm.m_objInstrument.SetUint32VisaAttribute(
						AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib,(uint)long.Parse(textBoxNewAttributeValue.Text));
				}
				else 
				{
					this.textBoxNewAttributeValue.Text = "";
					return;
				}
			}
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_Bool.ToString()))
			{
				if (this.radioButtonVI_TRUE.Checked)
				{
					m_parentForm.m_objInstrument.SetBoolVisaAttribute(
						AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib,true);
				}
				else
				{
					m_parentForm.m_objInstrument.SetBoolVisaAttribute(
						AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_idAttrib,false);
				}
			}
		}

		/// <summary>
		/// Keystrokes are filtered only for UInt32 attributes; other types accept any typed text,
		/// which the Set click then checks.
		/// </summary>
		private void textBoxNewAttributeValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (AttributeDefines.Attributes[ComboBoxAttribute.SelectedIndex].m_fDataType.ToString().Equals(VisaAttributeDataType.VisaType_UInt32.ToString()))
			{
				char keyVal = e.KeyChar;
				if (!char.IsControl(keyVal))
				{
					// A space is refused outright because long.Parse tolerates leading and trailing
					// whitespace, which the check below would otherwise let through.
					if (keyVal.ToString().Equals(" "))
					{
						e.Handled = true;
						return;
					}
					// Builds the text as it would look after the key replaces the current
					// selection. For example, with "12" and the caret after "1", typing "a" gives
					// "1a2", which fails to parse and is blocked. Typing "-" into an empty box
					// gives "-", which also fails, so a leading minus can't be typed this way.
					string val = this.textBoxNewAttributeValue.Text.Substring(0, this.textBoxNewAttributeValue.SelectionStart) +
						keyVal +
						this.textBoxNewAttributeValue.Text.Substring(this.textBoxNewAttributeValue.SelectionStart + 
						this.textBoxNewAttributeValue.SelectionLength);
					if (!IsValidInteger(val))
					{
						e.Handled = true;
					}
				}
				// Passes the event to the form's own OnKeyPress handling after the filter has
				// decided whether to mark it handled.
				base.OnKeyPress(e);
			}
		}
		/// <summary>
		/// Returns true only for a number from int.MinValue to uint.MaxValue. Empty text and text
		/// that lies outside or isn't a number return false, and a null argument throws at the first
		/// Equals call.
		/// </summary>
		internal static bool IsValidInteger(string val)
		{
			bool	isValid = false;
			if (val.Equals("") || val.Equals(string.Empty)) {
				return isValid;
			}
			try 
			{
				long nValue = long.Parse(val);
				isValid = (nValue >= int.MinValue) && (nValue <= uint.MaxValue);
			} 
			catch 
			{
				return isValid;
			}
			return isValid;
		}

		/// <summary>
		/// The left button shows the pressed picture on press and the released picture on release,
		/// giving the picture boxes a button-like look. Other mouse buttons leave the image
		/// unchanged.
		/// </summary>
		private void pictureBoxGetAttribute_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button.Equals(MouseButtons.Left))
			{
				pictureBoxGetAttribute.Image = imageListButton.Images[BUTTON_DOWN];
			}
		}

		private void pictureBoxGetAttribute_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button.Equals(MouseButtons.Left))
			{
				pictureBoxGetAttribute.Image = imageListButton.Images[BUTTON_UP];
			}
		}

		private void pictureBoxSetAttribute_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button.Equals(MouseButtons.Left)) 
			{
				pictureBoxSetAttribute.Image = imageListButton.Images[BUTTON_DOWN];
			}
		}

		private void pictureBoxSetAttribute_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button.Equals(MouseButtons.Left))
			{
				pictureBoxSetAttribute.Image = imageListButton.Images[BUTTON_UP];
			}
		}

		/// <summary>
		/// Any help request, from the title-bar help button or F1, opens the same Attribute
		/// Explorer topic.
		/// </summary>
		private void AttributeExplorer_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			ShowHelp(@"/Operating_Basics/Attribute_Explorer.htm");
		}

	} // end of AttributeExplorer class

} // end of TalkerListener namespace
