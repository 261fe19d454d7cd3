/*
 * Static helpers for the instrument-talker UI with no shared state beyond one constant header
 * marker: each method takes a value from a control, the clipboard or a string and returns a
 * formatted string, a flag or a small integer code. Callers decide what to do with the returned
 * codes, so each method's return range is the contract.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace TalkerListener
{
    class CUtility
    {
        const string strExpectedHeader = "Talker Listener Script";

        #region Public Methods
        /// <summary>
        /// This Method gets the current date and time.
        /// </summary>
        internal static string GetCurrentTime(Boolean bMilliSeconds)
        {
            DateTime dt = DateTime.Now;
            string strTimeStamp = dt.ToShortDateString() + " " + dt.ToShortTimeString();
            if (bMilliSeconds)
            {
                // Seconds are padded to two digits and milliseconds to three, so 5 s 42 ms
                // appends " 05.042".
                strTimeStamp += " " + dt.Second.ToString().PadLeft(2, '0') 
                    + "." + dt.Millisecond.ToString().PadLeft(3, '0');
            }
            return strTimeStamp;
        }

        internal static string GetFromClipboard()
        {
            IDataObject iData = Clipboard.GetDataObject();
            String strClipboardData = "";

            // If the clipboard holds no text, an empty string is returned rather than null.
            if (iData.GetDataPresent(DataFormats.Text))
            {
                strClipboardData = (string)iData.GetData(DataFormats.Text, true);
            }
            return strClipboardData;
        }

        internal static Boolean CopyToClipboard(string strData)
        {
            Boolean bSuccess = false;
            // An empty string returns false and leaves the clipboard untouched; a null argument
            // throws here.
            if (strData.Length != 0)
            {
                IDataObject iData = new DataObject();
                iData.SetData(DataFormats.Text, strData);
                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(iData, true);
                bSuccess = true;
            }

            return bSuccess;
        }

        internal static string ConvertASCIIToHEX(string strASCII)
        { 
            StringBuilder strBuild = new StringBuilder();
			
            for(int index = 0; index < strASCII.Length; index ++)
            {
                // Each UTF-16 code is written as unpadded uppercase hex plus a space, so "A\n"
                // gives "41 A " with a trailing space.
                int iValue = (int)strASCII[index];
                strBuild.Append(iValue.ToString("X"));
                strBuild.Append(" ");
            }
            return strBuild.ToString();
        }

        internal static int GetCommandType(string strCommand)
        {
            int nCommandType = -1;
            // Returns -1 for empty input, otherwise 1 if a '?' appears anywhere ("*IDN?" gives 1)
            // and 0 if none does.
            if (strCommand.Length != 0)
            {
                int iPosn = strCommand.IndexOf("?");
                if (iPosn == -1)
                {
                    nCommandType = 0; //Command
                }
                else
                {
                    nCommandType = 1; //Query
                }
            }
            return nCommandType;
        }

        internal static int GetNodeType(TreeNode treeNode)
        {
            int nType = -1;
            if (treeNode != null)
            {
                // Only direct children are counted; any node with children is 2 whatever its
                // parent, and a leaf is 0 or 1 depending on whether it has a parent.
                int iChildNodes = treeNode.GetNodeCount(false);
                if (iChildNodes == 0)
                {
                    if (treeNode.Parent == null)
                    {
                        nType = 0; //Root
                    }
                    else
                    {
                        nType = 1; //Child
                    }
                }
                else
                {
                    nType = 2; //Section
                }
            }
            return nType;
        }

        internal static Boolean IsValidScriptFile(String strHeader)
        {
            Boolean bIsValid = false;
            if ((strHeader == null) || (strHeader.Length == 0))
            {
                return bIsValid;
            }
            // The marker may appear anywhere in the text, not only at its start.
            int iHeaderLoc = strHeader.IndexOf(strExpectedHeader);
            if (iHeaderLoc != -1)
            {
                bIsValid = true;
            }
            return bIsValid;
        }
        
        internal static bool IsValidHex(char ckey)
    	{
    		// Whitespace is accepted so spaced output such as "41 42" passes; Char.IsDigit also
    		// accepts Unicode decimal digits beyond 0-9.
    		if (Char.IsDigit(ckey) || Char.IsWhiteSpace(ckey) || 
    		    (ckey >= 'A' && ckey <= 'F') || ( ckey >= 'a' && ckey <= 'f'))
    		{
    			return true;
    		}
    		else
    		{
    			return false;		
    		}  		
    	}
    	 
        internal static bool ValidateHexData(string strHexData)
    	{
            bool bIsValid = true;

    		// Empty input counts as valid; a null argument throws before the try block.
    		if (strHexData.Equals("") || strHexData.Equals(string.Empty))
    		{
    			return bIsValid;
    		}
    		try
    		{
    			// Only single characters are checked, not digit pairing or count, so "4 1G" fails
    			// at 'G' while "ABC" passes.
    			for (int ts = 0; ts < strHexData.Length; ts++)
    			{
                    // If any character is invalid, stop the loop & return false
    				if (IsValidHex(strHexData[ts]) == false)
    				{
    					return false;
    				}
    			}
    		}
            catch
            {
                bIsValid = false;
            }
            return bIsValid;
    	}

        internal static Boolean IsValidInteger(string val)
        {
            Boolean bSuccess = false;
            if (val.Equals("") || val.Equals(string.Empty))
            {
                return bSuccess;
            }
            try
            {
                // Parse uses the current culture and allows surrounding whitespace and a sign;
                // values outside the Int32 range, such as "2147483648", throw and give false.
                Int32 result = Int32.Parse(val);
            }
            catch
            {
                return bSuccess;
            }
            return true;
        }

        internal static string GetTermCharAsString(string strTermChar)
        {
            string strChar = "";

            // Only a lone "\r" or "\n" is named; "\r\n" or any other string yields an empty
            // string.
            if (strTermChar.Equals("\r"))
            {
                strChar = "CR";
            }
            else if (strTermChar.Equals("\n"))
            {
                strChar = "LF";
            }

            return strChar;
        }
        
        #endregion Public Methods
    }
}
