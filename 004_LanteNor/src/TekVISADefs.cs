/*
 * VISA constants used by the wrapper's callers: attribute ids, the definitions they compare
 * against and the event type. The values are those of the VISA specification.
 */
namespace LanteNor
{
    public class TekVISADefs
    {
        public enum Attributes : uint
        {
            VI_ATTR_RSRC_CLASS = 0xBFFF0001,
            VI_ATTR_RSRC_NAME = 0xBFFF0002,
            VI_ATTR_RSRC_IMPL_VERSION = 0x3FFF0003,
            VI_ATTR_SEND_END_EN = 0x3FFF0016,
            VI_ATTR_TERMCHAR = 0x3FFF0018,
            VI_ATTR_TMO_VALUE = 0x3FFF001A,
            VI_ATTR_GPIB_READDR_EN = 0x3FFF001B,
            VI_ATTR_ASRL_BAUD = 0x3FFF0021,
            VI_ATTR_ASRL_DATA_BITS = 0x3FFF0022,
            VI_ATTR_ASRL_PARITY = 0x3FFF0023,
            VI_ATTR_ASRL_STOP_BITS = 0x3FFF0024,
            VI_ATTR_ASRL_FLOW_CNTRL = 0x3FFF0025,
            VI_ATTR_SUPPRESS_END_EN = 0x3FFF0036,
            VI_ATTR_TERMCHAR_EN = 0x3FFF0038,
            VI_ATTR_GPIB_ATN_STATE = 0x3FFF0057,
            VI_ATTR_GPIB_ADDR_STATE = 0x3FFF005C,
            VI_ATTR_GPIB_CIC_STATE = 0x3FFF005E,
            VI_ATTR_GPIB_NDAC_STATE = 0x3FFF0062,
            VI_ATTR_GPIB_SRQ_STATE = 0x3FFF0067,
            VI_ATTR_GPIB_SYS_CNTRL_STATE = 0x3FFF0068,
            VI_ATTR_GPIB_HS488_CBL_LEN = 0x3FFF0069,
            VI_ATTR_ASRL_END_IN = 0x3FFF00B3,
            VI_ATTR_ASRL_END_OUT = 0x3FFF00B4,
            VI_ATTR_INTF_INST_NAME = 0xBFFF00E9,
            VI_ATTR_RSRC_SPEC_VERSION = 0x3FFF0170,
            VI_ATTR_INTF_TYPE = 0x3FFF0171,
            VI_ATTR_GPIB_PRIMARY_ADDR = 0x3FFF0172,
            VI_ATTR_GPIB_SECONDARY_ADDR = 0x3FFF0173,
            VI_ATTR_RSRC_MANF_NAME = 0xBFFF0174,
            VI_ATTR_RSRC_MANF_ID = 0x3FFF0175,
            VI_ATTR_INTF_NUM = 0x3FFF0176,
            VI_ATTR_GPIB_REN_STATE = 0x3FFF0181,
            VI_ATTR_GPIB_UNADDR_EN = 0x3FFF0184,
            VI_ATTR_TCPIP_ADDR = 0xBFFF0195,
            VI_ATTR_TCPIP_HOSTNAME = 0xBFFF0196,
            VI_ATTR_TCPIP_PORT = 0x3FFF0197,
            VI_ATTR_TCPIP_DEVICE_NAME = 0xBFFF0199,
            VI_ATTR_TCPIP_NODELAY = 0x3FFF019A,
            VI_ATTR_TCPIP_KEEPALIVE = 0x3FFF019B,
            VI_ATTR_USB_SERIAL_NUM = 0xBFFF01A0,
            VI_ATTR_USB_INTFC_NUM = 0x3FFF01A1,
            VI_ATTR_USB_PROTOCOL = 0x3FFF01A7,
            VI_ATTR_GPIB_RECV_CIC_STATE = 0x3FFF4193
        }

        public enum Definitions : uint
        {
            VI_ASRL_END_TERMCHAR = 2,
            VI_INTF_ASRL = 4
        }

        /// <summary>
        /// Named only as a type, by the BeltaraVISAEventHandler delegate; no member is used.
        /// </summary>
        public enum EventTypes : uint
        {
        }
    }
}
