using System;

namespace TalkerListener
{
	
	/// <summary>
	/// Shared constants, error messages and the last error code for the whole program.
	/// </summary>
	internal class CTalkerListenerDefines
	{			
		internal const int SW_RESTORE=9;		
		
		//Mouse Button Constants
		internal const int MOUSE_BUTTON_RIGHT=0;
		internal const int MOUSE_BUTTON_MIDDLE=1;
		internal const int MOUSE_BUTTON_LEFT=2;
		
		//Instrument Resource Icons

		internal const int ASRL_ICON=0;		
		internal const int GPIB_ICON=1;
		internal const int TCPIP_ICON=2;
		internal const int USB_ICON=3;
		internal const int VXI_ICON=4;
		internal const int GREEN_ICON=5;
		internal const int RED_ICON=6;

		internal const int TCPIP_SOCKET_ICON=7;
		internal const int TEKLINK_ICON=8;

		internal const int RWQ_BUTTON_UP=0;
		internal const int RWQ_BUTTON_DOWN=1;
		internal const int UPDATE_BUTTON_UP=2;
		internal const int UPDATE_BUTTON_DOWN=3;
		internal const int LOOP_BUTTON=4;
		
		//Array of Error strings
		internal static string[] s_strErrorMessagesArray={				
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
				"Error-Read"};
		/// <summary>
		/// Last error code set by any caller; read when the status is displayed.
		/// </summary>
		internal static int s_nErrorCode;

		
		//-------------------------------------------------------
		//Error Codes enumeration corresponding to the 
		//ErrorMessageString array above to map to the correct error message
		//-------------------------------------------------------

		internal enum ErrorCodes
		{
			/// <summary>
			/// Enum values double as indices into s_strErrorMessagesArray, so both must keep the
			/// same order and length.
			/// </summary>
			E100,//Operation Successful
			E101,//No resource is selected!
			E102,//No command is selected!
			E103,//Not a HEX character!
			E104,//File is not a Talker Listener Script!
			E105,//No command entered
			E106,//Command History empty
			E107,//Unable to print call monitor data
			E108,//Error while opening resource
			E109,//Error while closing resource
			E110,//Write operation failed
			E111//Read operation failed
				 //If new error strings are added make sure they
				 //are matched with order in the ErrorMessages array	
		};

		//------------------------------------------------------
		//Get Error message from corresponding code
		//------------------------------------------------------
		internal static string GetErrorMessage(int p_nErrorCode)
		{			
			// Looking up a message also records its code as the current error.
			s_nErrorCode=p_nErrorCode;
			return s_strErrorMessagesArray[p_nErrorCode];
		}
	}
}
