/*
 * Maps numeric error codes to user-facing messages and supplies shared index constants;
 * GetErrorMessage records each code it is asked for before returning its message.
 */
using System;

namespace TalkerListener
{
    class CTalkerListenerDefines
    {
        internal const int SW_RESTORE = 9;
        internal const int MOUSE_BUTTON_RIGHT = 0;
        internal const int MOUSE_BUTTON_MIDDLE = 1;
        internal const int MOUSE_BUTTON_LEFT = 2;
        internal const int ASRL_ICON = 0;
        internal const int GPIB_ICON = 1;
        internal const int TCPIP_ICON = 2;
        internal const int USB_ICON = 3;
        internal const int VXI_ICON = 4;
        internal const int GREEN_ICON = 5;
        internal const int RED_ICON = 6;
        internal const int RWQ_BUTTON_UP = 0;
        internal const int RWQ_BUTTON_DOWN = 1;
        internal const int UPDATE_BUTTON_UP = 2;
        internal const int UPDATE_BUTTON_DOWN = 3;
        internal const int LOOP_BUTTON = 4;

        /// <summary>
        /// Written only by GetErrorMessage, so it holds the most recently requested code.
        /// </summary>
        internal static int s_nErrorCode;
        /// <summary>
        /// Array position is the error code, so entries must stay in the same order as ErrorCodes.
        /// </summary>
        internal static String[] s_strErrorMessagesArray = new String[] 
        {                        
            "Operation Successful",
            "No resource is selected!",
            "No command is selected!",
            "Not a HEX character!",
            "File is not a Talker Listener Script!",
            "No Command entered!",
            "Command History empty!",
            "Unable to print call monitor data!",

            "Error-Open",
            "Error-Close",
            "Error-Write",
            "Error-Read",
        };
        /// <summary>
        /// Members take the values 0 to 11 in declaration order. For example, (int)ErrorCodes.E105
        /// is 5, which indexes "No Command entered!".
        /// </summary>
        internal enum ErrorCodes
        {
            E100,
            E101,
            E102,
            E103,
            E104,
            E105,
            E106,
            E107,

            E108,
            E109,
            E110,
            E111,
        }
        internal static String GetErrorMessage(int p_nErrorCode) 
        {
            // The code is stored before indexing, so a code below 0 or above 11 is still recorded
            // before the array access throws IndexOutOfRangeException.
            s_nErrorCode = p_nErrorCode;
            return s_strErrorMessagesArray[p_nErrorCode];
        }
    }
}
