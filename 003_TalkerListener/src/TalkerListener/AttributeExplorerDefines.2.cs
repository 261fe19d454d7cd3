/*
 * Defines a fixed metadata table of VISA attributes to read from a device, where each entry ties a
 * symbolic name to an attribute id, an expected data type and a bit set of flags. The flag
 * constants are single bits except VISA_ATTRIB_F_GLOB_RO, and entries OR them together. The
 * data-type enum carries Description attributes, which GetVisaDataTypeDescription reads by
 * reflection to turn a type into its label. VISA_TIMEOUT_ATTRIB_INDEX is a position inside the
 * Attributes array, so the two must change together. Nothing here talks to a device; it only holds
 * data and a lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LanteNor;

namespace TalkerListener
{
    #region Visa Attribute Defines
    /// <summary>
    /// These values were pulled from the visaatr.h file within the TekVISA includes directory
    /// </summary>
    public class AttributeExplorerDefines
    {
        /// <summary>
        /// Flag bits for an entry's m_uFlags; rows combine them with |, so VISA_ATTRIB_F_GLOB_RO |
        /// VISA_ATTRIB_F_SHOW_IN_HEX gives 0x0013.
        /// </summary>
        public const ushort VISA_ATTRIB_F_GLOBAL = 0x0001;
        public const ushort VISA_ATTRIB_F_READONLY = 0x0002;
        /// <summary>
        /// Equals VISA_ATTRIB_F_GLOBAL | VISA_ATTRIB_F_READONLY (0x0001 | 0x0002 = 0x0003), so a
        /// row marked with it has both bits set and a test for either bit succeeds.
        /// </summary>
        public const ushort VISA_ATTRIB_F_GLOB_RO = 0x0003;
        /// <summary>
        /// In the table only the GPIB ATN and NDAC state rows carry this bit, both typed as Int16.
        /// </summary>
        public const ushort VISA_ATTRIB_F_TRI_STATE = 0x0004;
        /// <summary>
        /// Bit 0x0010 does not overlap the low three bits, so it adds cleanly to
        /// VISA_ATTRIB_F_GLOB_RO; in the table only the implementation-version and manufacturer-id
        /// rows carry it.
        /// </summary>
        public const ushort VISA_ATTRIB_F_SHOW_IN_HEX = 0x0010;


        /// <summary>
        /// Defines the supported VISA Attribute types
        /// </summary>
        public enum VisaAttributeDataType
        {
            /// <summary>
            /// The Description text, not the member name, is what GetVisaDataTypeDescription
            /// returns; Unknown is 0, so it is the value an unset field of this type holds, for
            /// example m_fDataType in a default-constructed entry.
            /// </summary>
            [Description("viDataType")]
            VisaType_Unknown = 0,

            [Description("viBoolean")]
            VisaType_Bool = 1,

            [Description("viInt08")]
            VisaType_Int08 = 2,

            /// <summary>
            /// The label is returned with the case written here, "viUint08" with a lower-case i,
            /// unlike "viUInt16"; code matching these labels must use the exact text.
            /// </summary>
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

            /// <summary>
            /// Type of every text attribute in the table, such as the resource name, manufacturer
            /// name and TCP/IP host name.
            /// </summary>
            [Description("viString")]
            VisaType_Str = 8,
        }

        /// <summary>
        /// Defines a queryable VISA Attribute
        /// </summary>
        public struct VisaAttribMetadataTableEntry
        {
            /// <summary>
            /// In every row of Attributes this text is the same as the member name of m_idAttrib.
            /// </summary>
            public string m_pszSymbolicName;
            public TekVISADefs.Attributes m_idAttrib;
            /// <summary>
            /// Expected type of the attribute's value; a default-constructed entry has
            /// VisaType_Unknown here because that member is 0.
            /// </summary>
            public VisaAttributeDataType m_fDataType;
            /// <summary>
            /// Bit set of the VISA_ATTRIB_F_* constants; 0 means no flag, as on the timeout,
            /// termination-character and END rows.
            /// </summary>
            public ushort m_uFlags;

            /// <summary>
            /// Stores all four values unchanged; since this is a struct, an entry read from
            /// Attributes into a local is a copy, so changing the copy leaves the table row as it
            /// was.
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
        /// List of visa resource / session attributes to be read from the device
        /// </summary>
        public VisaAttribMetadataTableEntry[] Attributes =
        {
            new VisaAttribMetadataTableEntry("VI_ATTR_INTF_INST_NAME",          TekVISADefs.Attributes.VI_ATTR_INTF_INST_NAME,      VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_INTF_NUM",                TekVISADefs.Attributes.VI_ATTR_INTF_NUM,            VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_INTF_TYPE",               TekVISADefs.Attributes.VI_ATTR_INTF_TYPE,           VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_CLASS",              TekVISADefs.Attributes.VI_ATTR_RSRC_CLASS,          VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_NAME",               TekVISADefs.Attributes.VI_ATTR_RSRC_NAME,           VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_SPEC_VERSION",       TekVISADefs.Attributes.VI_ATTR_RSRC_SPEC_VERSION,   VisaAttributeDataType.VisaType_UInt32,  VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_IMPL_VERSION",       TekVISADefs.Attributes.VI_ATTR_RSRC_IMPL_VERSION,   VisaAttributeDataType.VisaType_UInt32,  VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX),
            new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_MANF_ID",            TekVISADefs.Attributes.VI_ATTR_RSRC_MANF_ID,        VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_SHOW_IN_HEX),
            new VisaAttribMetadataTableEntry("VI_ATTR_RSRC_MANF_NAME",          TekVISADefs.Attributes.VI_ATTR_RSRC_MANF_NAME,      VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_TMO_VALUE",               TekVISADefs.Attributes.VI_ATTR_TMO_VALUE,           VisaAttributeDataType.VisaType_UInt32,   0),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_BAUD",               TekVISADefs.Attributes.VI_ATTR_ASRL_BAUD,           VisaAttributeDataType.VisaType_UInt32,   VISA_ATTRIB_F_GLOBAL),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_DATA_BITS",          TekVISADefs.Attributes.VI_ATTR_ASRL_DATA_BITS,      VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOBAL),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_END_IN",             TekVISADefs.Attributes.VI_ATTR_ASRL_END_IN,         VisaAttributeDataType.VisaType_UInt16,   0),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_END_OUT",            TekVISADefs.Attributes.VI_ATTR_ASRL_END_OUT,        VisaAttributeDataType.VisaType_UInt16,   0),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_FLOW_CNTRL",         TekVISADefs.Attributes.VI_ATTR_ASRL_FLOW_CNTRL,     VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOBAL),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_PARITY",             TekVISADefs.Attributes.VI_ATTR_ASRL_PARITY,         VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOBAL),
            new VisaAttribMetadataTableEntry("VI_ATTR_ASRL_STOP_BITS",          TekVISADefs.Attributes.VI_ATTR_ASRL_STOP_BITS,      VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOBAL),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_ADDR_STATE",         TekVISADefs.Attributes.VI_ATTR_GPIB_ADDR_STATE,     VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_ATN_STATE",          TekVISADefs.Attributes.VI_ATTR_GPIB_ATN_STATE,      VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_TRI_STATE),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_CIC_STATE",          TekVISADefs.Attributes.VI_ATTR_GPIB_CIC_STATE,      VisaAttributeDataType.VisaType_Bool,     VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_HS488_CBL_LEN",      TekVISADefs.Attributes.VI_ATTR_GPIB_HS488_CBL_LEN,  VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_NDAC_STATE",         TekVISADefs.Attributes.VI_ATTR_GPIB_NDAC_STATE,     VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO | VISA_ATTRIB_F_TRI_STATE),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_PRIMARY_ADDR",       TekVISADefs.Attributes.VI_ATTR_GPIB_PRIMARY_ADDR,   VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_READDR_EN",          TekVISADefs.Attributes.VI_ATTR_GPIB_READDR_EN,      VisaAttributeDataType.VisaType_Bool,     0),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_RECV_CIC_STATE",     TekVISADefs.Attributes.VI_ATTR_GPIB_RECV_CIC_STATE, VisaAttributeDataType.VisaType_Bool,     VISA_ATTRIB_F_READONLY),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_REN_STATE",          TekVISADefs.Attributes.VI_ATTR_GPIB_REN_STATE,      VisaAttributeDataType.VisaType_Bool,     0),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_SECONDARY_ADDR",     TekVISADefs.Attributes.VI_ATTR_GPIB_SECONDARY_ADDR, VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_SRQ_STATE",          TekVISADefs.Attributes.VI_ATTR_GPIB_SRQ_STATE,      VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_SYS_CNTRL_STATE",    TekVISADefs.Attributes.VI_ATTR_GPIB_SYS_CNTRL_STATE,VisaAttributeDataType.VisaType_Bool,     VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_GPIB_UNADDR_EN",          TekVISADefs.Attributes.VI_ATTR_GPIB_UNADDR_EN,      VisaAttributeDataType.VisaType_Bool,     0),
            new VisaAttribMetadataTableEntry("VI_ATTR_SEND_END_EN",             TekVISADefs.Attributes.VI_ATTR_SEND_END_EN,         VisaAttributeDataType.VisaType_Bool,     0),
            new VisaAttribMetadataTableEntry("VI_ATTR_SUPPRESS_END_EN",         TekVISADefs.Attributes.VI_ATTR_SUPPRESS_END_EN,     VisaAttributeDataType.VisaType_Bool,     0),
            new VisaAttribMetadataTableEntry("VI_ATTR_TERMCHAR",                TekVISADefs.Attributes.VI_ATTR_TERMCHAR,            VisaAttributeDataType.VisaType_UInt08,   0),
            new VisaAttribMetadataTableEntry("VI_ATTR_TERMCHAR_EN",             TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN,         VisaAttributeDataType.VisaType_Bool,     0),
            new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_ADDR",              TekVISADefs.Attributes.VI_ATTR_TCPIP_ADDR,          VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_DEVICE_NAME",       TekVISADefs.Attributes.VI_ATTR_TCPIP_DEVICE_NAME,   VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_HOSTNAME",          TekVISADefs.Attributes.VI_ATTR_TCPIP_HOSTNAME,      VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_TCPIP_PORT",              TekVISADefs.Attributes.VI_ATTR_TCPIP_PORT,          VisaAttributeDataType.VisaType_UInt16,   VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_USB_SERIAL_NUM",          TekVISADefs.Attributes.VI_ATTR_USB_SERIAL_NUM,      VisaAttributeDataType.VisaType_Str,      VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_USB_INTFC_NUM",           TekVISADefs.Attributes.VI_ATTR_USB_INTFC_NUM,       VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO),
            new VisaAttribMetadataTableEntry("VI_ATTR_USB_PROTOCOL",            TekVISADefs.Attributes.VI_ATTR_USB_PROTOCOL,        VisaAttributeDataType.VisaType_Int16,    VISA_ATTRIB_F_GLOB_RO),
        };

        /// <summary>
        /// Index of the VI_ATTR_TMO_VALUE row in Attributes, which follows the nine interface and
        /// resource rows at 0 to 8; inserting or removing a row before it shifts the timeout row,
        /// so this number must move with it.
        /// </summary>
        public uint VISA_TIMEOUT_ATTRIB_INDEX = 9;

        /// <summary>
        /// Finds the enum member's field by its name through reflection and returns the text of its
        /// DescriptionAttribute, e.g. VisaType_Bool gives "viBoolean"; a member with no Description
        /// gives its own name. Any enum type can be passed, not only VisaAttributeDataType.
        /// </summary>
        public string GetVisaDataTypeDescription(Enum value)
        {
            // value must be a declared member: for an unnamed number ToString gives digits,
            // GetField finds no field and returns null, and the next line then throws.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            // At most one DescriptionAttribute can sit on a member, so the first element below is
            // the only one there is.
            DescriptionAttribute[] atts = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (atts.Length > 0)
                return atts[0].Description;
            else
                return value.ToString();
        }

    }
    #endregion
}
