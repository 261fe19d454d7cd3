using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TalkerListener;
using System.Text.RegularExpressions;

namespace TalkerListener {
	internal class CUtility	
	{	
		private const string strExpectedHeader = "Talker Listener Script";
		internal static string GetCurrentTime(bool bMilliSeconds)
		{	
			// Date and minutes come from the short culture formats; with milliseconds the seconds
			// are added as "ss.fff", e.g. 7 s 45 ms gives " 07.045".
			DateTime DateTimeObject=DateTime.Now;			
			string strCurrentTime=DateTimeObject.ToShortDateString()+" "+DateTimeObject.ToShortTimeString();
			
			if(bMilliSeconds)
				strCurrentTime+=" "+DateTimeObject.Second.ToString().PadLeft(2, '0')+"."+DateTimeObject.Millisecond.ToString().PadLeft(3,'0');				
			return strCurrentTime;
		}

		//--------------------------------------------------------------
		///<summary>
		/// Get the contents of the Windows Clipboard
		/// </summary>

		internal static string GetFromClipboard()
		{
			// Returns an empty string when the clipboard holds no text.
			IDataObject iData = Clipboard.GetDataObject();
			string strObject="";
			if (iData.GetDataPresent (DataFormats.Text)) 
				strObject=(string)iData.GetData( DataFormats.Text, true );

			return strObject;
		}
		//--------------------------------------------------------------
		///<summary>
		/// Copy the contents to the Windows Clipboard
		/// </summary>
		internal static bool CopyToClipboard(string strData)
		{
			// An empty string is not copied and returns false; a null string throws, which is
			// caught and shown in a message box.
			bool bRetVal=false;
			try
			{
				if(strData.Length!=0)
				{
					IDataObject iData=new System.Windows.Forms.DataObject();
					iData.SetData(System.Windows.Forms.DataFormats.Text, strData);
					// Passing true keeps the data on the clipboard after the application exits.
					Clipboard.SetDataObject(iData, true);
					bRetVal=true;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return bRetVal;
		}

	
		//--------------------------------------------------------------
		///<summary>
		/// Convert an ASCII string into a HEX string
		/// </summary>
		internal static string ConvertASCIIToHEX(string  strASCII)
		{			
			StringBuilder strBuilderHEX=new StringBuilder();			
			for(int i=0;i< strASCII.Length;i++)
			{
				// Each char becomes its UTF-16 code in uppercase hex without padding, followed by
				// a space, e.g. "A\n" gives "41 A ".
				int iSingleChar=(int)strASCII[i];				
				strBuilderHEX.Append(iSingleChar.ToString("X"));//Get hex string
				strBuilderHEX.Append(" ");
			}			
			return strBuilderHEX.ToString();		
		}

		//--------------------------------------------------------------
		///<summary>
		/// Get the CommandType of the given command
		/// Return 0 for Command type
		/// Return 1 for Query type
		/// Return -1 for invalid command
		/// </summary>
		internal static int GetCommandType(string strCommand)
		{
			int iRetVal=-1;
			// Any "?" anywhere in the text makes it a query; an empty string gives -1 and null
			// throws.
			if(strCommand.Length!=0)
			{
				int iIndex=strCommand.IndexOf("?");
				if(iIndex==-1)//If character not found
					 iRetVal=0;
				else			
					 iRetVal=1;				 
			}
			return iRetVal;
		}

		//--------------------------------------------------------------
		///<summary>
		/// Get the Node Type
		///  Return 0 for Group
		///  Return 1 for TestCase
		///  Return 2 for PlaceHolder
		///  Return -1 for invalid Node
		///</summary>
		internal static int  GetNodeType(TreeNode treeNode)
		{
			int iRetVal=-1;
			int iNodeCount=0;
			if(treeNode!=null)
			{
				// Only direct children are counted, so any node with children is a PlaceHolder
				// whatever its depth.
				iNodeCount=treeNode.GetNodeCount(false);//Get 1st level
				if(iNodeCount==0)//no child
				{
					if(treeNode.Parent==null)
						iRetVal=0;//It is Group
					else
						iRetVal=1;//It is Testcase
				}
				else
					iRetVal=2;//It is a PlaceHolder
			}
			return iRetVal;
		}
		
		//-----------------------------------------------------------
		//Checks the header for valid strHeader File
		//-----------------------------------------------------------
		internal static bool IsValidScriptFile(string strHeader)
		{		
			bool bRetVal=false;
			if(strHeader==null || strHeader.Length==0)
				return bRetVal;
			
			// The header only has to contain the expected text somewhere, not start with it.
			int iIndex=strHeader.IndexOf(strExpectedHeader);
			if(iIndex!=-1)
			{
				bRetVal=true;
			}
			return bRetVal;
		}
		

		//-----------------------------------------------------------
		//Checks for i Hex Character
		//-----------------------------------------------------------
		internal static bool  IsValidHex(char ckey)
		{
			// Accepts 0-9, A-F, a-f and any whitespace, so spaced hex such as "41 0A" is valid.
			if( char.IsDigit( ckey ) || char.IsWhiteSpace(ckey) 
				|| (ckey >= 65 && ckey <=70) || (ckey>=97 && ckey<=102 ))
				return true;
			return false;
		}
		//-----------------------------------------------------------
		//Checks the string for valid hex characters
		//-----------------------------------------------------------
		internal static bool ValidateHexData(string strHexData)
		{
			bool bRetValue=true;    
			
			// An empty string counts as valid hex.
			if(strHexData.Equals("") || strHexData.Equals(string.Empty))
				return bRetValue;
			try
			{
				for (int iIndex=0;iIndex<strHexData.Length;iIndex++)
				{
					if(!IsValidHex(strHexData[iIndex] ))
					{
						return false;						
					}
				}              
			}
			catch
			{
				bRetValue=false;
			}
			return bRetValue;
		}

		//-----------------------------------------------------------
		// Returns true if the value of the argument is a valid integer.
		//-----------------------------------------------------------
		internal static bool IsValidInteger(string val)
		{		
			bool bRetVal=false;
			if(val.Equals("") || val.Equals(string.Empty) )
				return bRetVal;
			try
			{
				// int.Parse uses the current culture, so a leading sign and surrounding whitespace
				// are accepted; values outside the Int32 range fail.
				int iValue=int.Parse(val);//Check for valid int					
			}
			catch
			{
				return bRetVal;
			}
			return true;
		}
		//---------------------------------------------------------------
		//Returns CR or LF based on terminating character
		//---------------------------------------------------------------
		internal static string GetTermCharAsString(string strTermChar)
		{
			// Any terminator other than a single CR or LF gives an empty string.
			string strRetVal="";
			if(strTermChar.Equals("\r"))
				strRetVal="CR";
			else if(strTermChar.Equals("\n"))
				strRetVal="LF";

			return strRetVal;
		}		
	}
}
