/*
 * Describes a fixed set of VISA attributes as metadata rows. Each row pairs an attribute's
 * symbolic name and TekVISA attribute id with a data-type tag and a bit set of flags. The
 * VisaAttributeDataType enum supplies the type tags and the VISA_ATTRIB_F_* constants supply the
 * flag bits. GetVisaDataTypeDescription turns a type tag into the text held in its Description
 * attribute. Attributes is an instance field, so callers read the table from an object of this
 * class.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using LanteNor;

namespace TalkerListener
{
	/// <summary>
	/// Not static: Attributes, VISA_TIMEOUT_ATTRIB_INDEX and GetVisaDataTypeDescription are
	/// instance members and need an object, while the enum, the struct and the flag constants are
	/// reached through the class name.
	/// </summary>
	public class AttributeExplorerDefines
	{
		/// <summary>
		/// Type tag stored in each table entry; members have fixed values 0 to 8 and each carries a
		/// Description string that GetVisaDataTypeDescription returns, e.g. VisaType_UInt32 gives
		/// "viUInt32".
		/// </summary>
		public enum VisaAttributeDataType
		{
			/// <summary>
			/// Zero is the enum's default, so an entry created with
			/// default(VisaAttribMetadataTableEntry) reads as VisaType_Unknown.
			/// </summary>
			[Description("viDataType")]
			VisaType_Unknown = 0,
			[Description("viBoolean")]
			VisaType_Bool = 1,
			[Description("viInt08")]
			VisaType_Int08 = 2,
			[Description("viUint08")]
			VisaType_UInt08 = 3,
			[Description("viInt16")]
			VisaType_Int16 = 4,
			[Description("viUInt16")]
			VisaType_UInt16 = 5,
			[Description("viInt32")]
			VisaType_Int32 = 6,
			[Description("viUInt32")]
			VisaType_UInt32 = 7,
			[Description("viString")]
			VisaType_Str = 8
		}

		/// <summary>
		/// Flag bits for m_uFlags, combined with bitwise OR in the table, so a single property is
		/// tested by masking its bit, e.g. (flags &amp; VISA_ATTRIB_F_READONLY) != 0, rather than
		/// by comparing the whole value.
		/// </summary>
		public const ushort VISA_ATTRIB_F_GLOBAL = 1;
		public const ushort VISA_ATTRIB_F_READONLY = 2;
		/// <summary>
		/// Equals VISA_ATTRIB_F_GLOBAL | VISA_ATTRIB_F_READONLY (1 | 2 = 3), so an entry flagged
		/// with it has both bits set.
		/// </summary>
		public const ushort VISA_ATTRIB_F_GLOB_RO = 3;
		public const ushort VISA_ATTRIB_F_TRI_STATE = 4;
		/// <summary>
		/// Bit value 16, leaving 8 unused; combined with GLOB_RO, as in the VI_ATTR_RSRC_MANF_ID
		/// row, it gives 3 | 16 = 19.
		/// </summary>
		public const ushort VISA_ATTRIB_F_SHOW_IN_HEX = 16;

		/// <summary>
		/// Instance field rather than const, so its value can differ between objects.
		/// </summary>
		public uint VISA_TIMEOUT_ATTRIB_INDEX = 9;

		/// <summary>
		/// One metadata row. It is a value type with public fields, so copying an element out of
		/// Attributes copies the row, and changes to the copy leave the array unchanged.
		/// </summary>
		public struct VisaAttribMetadataTableEntry
		{
			/// <summary>
			/// Display name. In every row it is the same text as the name of the m_idAttrib enum
			/// member but is written out separately, so renaming one does not change the other.
			/// </summary>
			public string m_pszSymbolicName;
			public TekVISADefs.Attributes m_idAttrib;
			public VisaAttributeDataType m_fDataType;
			/// <summary>
			/// Bit set built from the VISA_ATTRIB_F_* constants; 0 means no flag bit is set, as for
			/// VI_ATTR_TMO_VALUE.
			/// </summary>
			public ushort m_uFlags;

			/// <summary>
			/// Copies the four arguments into the fields in order; nothing checks that flags holds
			/// only known bits or that the type tag fits the attribute.
			/// </summary>
			public VisaAttribMetadataTableEntry(string sym, TekVISADefs.Attributes attrid, VisaAttributeDataType vdatatype, ushort flags)
			{
				m_pszSymbolicName = sym;
				m_idAttrib = attrid;
				m_fDataType = vdatatype;
				m_uFlags = flags;
			}
		}

		/// <summary>
		/// 43 rows grouped by interface: generic interface and resource attributes first, then
		/// serial (ASRL), GPIB, END and termination-character settings, TCP/IP and USB, then the two
		/// TCP/IP socket options. A row's
		/// position is its array index, so inserting or reordering rows shifts the index of every
		/// later row.
		/// </summary>
		public VisaAttribMetadataTableEntry[] Attributes = new VisaAttribMetadataTableEntry[]
		{
			new VisaAttribMetadataTableEntry("VI_ATTR_INTF_INST_NAME", TekVISADefs.Attributes.VI_ATTR_INTF_INST_NAME, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_INTF_NUM", TekVISADefs.Attributes.VI_ATTR_INTF_NUM, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_INTF_TYPE", TekVISADefs.Attributes.VI_ATTR_INTF_TYPE, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_CLASS", TekVISADefs.Attributes.VI_ATTR_RSRC_CLASS, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_NAME", TekVISADefs.Attributes.VI_ATTR_RSRC_NAME, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_SPEC_VERSION", TekVISADefs.Attributes.VI_ATTR_RSRC_SPEC_VERSION, VisaAttributeDataType.VisaType_UInt32, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_IMPL_VERSION", TekVISADefs.Attributes.VI_ATTR_RSRC_IMPL_VERSION, VisaAttributeDataType.VisaType_UInt32, VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX),
			new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_MANF_ID", TekVISADefs.Attributes.VI_ATTR_RSRC_MANF_ID, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX),
			new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_MANF_NAME", TekVISADefs.Attributes.VI_ATTR_RSRC_MANF_NAME, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_TMO_VALUE", TekVISADefs.Attributes.VI_ATTR_TMO_VALUE, VisaAttributeDataType.VisaType_UInt32, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_BAUD", TekVISADefs.Attributes.VI_ATTR_ASRL_BAUD, VisaAttributeDataType.VisaType_UInt32, VISA_ATTRIB_F_GLOBAL),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_DATA_BITS", TekVISADefs.Attributes.VI_ATTR_ASRL_DATA_BITS, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOBAL),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_END_IN", TekVISADefs.Attributes.VI_ATTR_ASRL_END_IN, VisaAttributeDataType.VisaType_UInt16, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_END_OUT", TekVISADefs.Attributes.VI_ATTR_ASRL_END_OUT, VisaAttributeDataType.VisaType_UInt16, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_FLOW_CNTRL", TekVISADefs.Attributes.VI_ATTR_ASRL_FLOW_CNTRL, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOBAL),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_PARITY", TekVISADefs.Attributes.VI_ATTR_ASRL_PARITY, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOBAL),
			new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_STOP_BITS", TekVISADefs.Attributes.VI_ATTR_ASRL_STOP_BITS, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOBAL),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_ADDR_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_ADDR_STATE, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_ATN_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_ATN_STATE, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_TRI_STATE),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_CIC_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_CIC_STATE, VisaAttributeDataType.VisaType_Bool, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_HS488_CBL_LEN", TekVISADefs.Attributes.VI_ATTR_GPIB_HS488_CBL_LEN, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_NDAC_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_NDAC_STATE, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_TRI_STATE),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_PRIMARY_ADDR", TekVISADefs.Attributes.VI_ATTR_GPIB_PRIMARY_ADDR, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_READDR_EN", TekVISADefs.Attributes.VI_ATTR_GPIB_READDR_EN, VisaAttributeDataType.VisaType_Bool, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_RECV_CIC_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_RECV_CIC_STATE, VisaAttributeDataType.VisaType_Bool, VISA_ATTRIB_F_READONLY),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_REN_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_REN_STATE, VisaAttributeDataType.VisaType_Bool, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_SECONDARY_ADDR", TekVISADefs.Attributes.VI_ATTR_GPIB_SECONDARY_ADDR, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_SRQ_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_SRQ_STATE, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_SYS_CNTRL_STATE", TekVISADefs.Attributes.VI_ATTR_GPIB_SYS_CNTRL_STATE, VisaAttributeDataType.VisaType_Bool, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_UNADDR_EN", TekVISADefs.Attributes.VI_ATTR_GPIB_UNADDR_EN, VisaAttributeDataType.VisaType_Bool, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_SEND_END_EN", TekVISADefs.Attributes.VI_ATTR_SEND_END_EN, VisaAttributeDataType.VisaType_Bool, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_SUPPRESS_END_EN", TekVISADefs.Attributes.VI_ATTR_SUPPRESS_END_EN, VisaAttributeDataType.VisaType_Bool, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_TERMCHAR", TekVISADefs.Attributes.VI_ATTR_TERMCHAR, VisaAttributeDataType.VisaType_UInt08, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_TERMCHAR_EN", TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN, VisaAttributeDataType.VisaType_Bool, 0),
			new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_ADDR", TekVISADefs.Attributes.VI_ATTR_TCPIP_ADDR, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_DEVICE_NAME", TekVISADefs.Attributes.VI_ATTR_TCPIP_DEVICE_NAME, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_HOSTNAME", TekVISADefs.Attributes.VI_ATTR_TCPIP_HOSTNAME, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_PORT", TekVISADefs.Attributes.VI_ATTR_TCPIP_PORT, VisaAttributeDataType.VisaType_UInt16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_USB_SERIAL_NUM", TekVISADefs.Attributes.VI_ATTR_USB_SERIAL_NUM, VisaAttributeDataType.VisaType_Str, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_USB_INTFC_NUM", TekVISADefs.Attributes.VI_ATTR_USB_INTFC_NUM, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_USB_PROTOCOL", TekVISADefs.Attributes.VI_ATTR_USB_PROTOCOL, VisaAttributeDataType.VisaType_Int16, VISA_ATTRIB_F_GLOB_RO),
			new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_KEEPALIVE",         TekVISADefs.Attributes.VI_ATTR_TCPIP_KEEPALIVE,     VisaAttributeDataType.VisaType_UInt16,   0),
			new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_NODELAY",           TekVISADefs.Attributes.VI_ATTR_TCPIP_NODELAY,       VisaAttributeDataType.VisaType_UInt16,   0),
		};

		/// <summary>
		/// Reads the Description attribute from the enum field named by value. GetType gives the
		/// enum type, ToString gives the member name, GetField finds that field, and
		/// GetCustomAttributes collects its DescriptionAttribute instances, ignoring inherited
		/// ones. Any Enum is accepted, not only VisaAttributeDataType. Example: VisaType_Int16
		/// leads to the field "VisaType_Int16", which returns "viInt16".
		/// </summary>
		public string GetVisaDataTypeDescription(Enum value)
		{
			Type type = value.GetType();
			System.Reflection.FieldInfo fi = type.GetField(value.ToString());
			DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

			// A member without a Description attribute falls back to its plain name from ToString.
			if (attributes.Length > 0)
			{
				return attributes[0].Description;
			}
			else
			{
				return value.ToString();
			}
		}
	}
}
