using System;
using System.Windows.Forms;


namespace TalkerListener
{
	/// <summary>
	/// Summary description for InstrumentList.
	/// </summary>

	internal class CInstrumentList:ListView
	{		
		//Enum for VisaRM.RmParseRsrc call
		//Ref: VisaRM.idl		
		private enum interFaceType
		{
			INTF_GPIB=1,
			INTF_VXI=2,
			INTF_GPIB_VXI=3,
			INTF_ASRL=4,
			INTF_UNK=5,
			INTF_TCPIP=6,
			INTF_USB=7,
			INTF_TEKLINK=8			
		};

		string m_strResourceName;       
		/// <summary>
		/// Index of the item last painted red, or -1 when none has been.
		/// </summary>
		int m_nPreviousIndex;
		TalkerListenerForm m_parentForm;
		CInstrument m_objInstrument;		
		VisaRM.VisaRMClass m_VisaRM;	
		
		System.Windows.Forms.ColumnHeader columnHeader1;		

		

		/// <summary>
		/// This constructor leaves the parent and instrument unset, so SetParent must be called
		/// before any method that reaches the form or instrument.
		/// </summary>
		internal CInstrumentList()
		{	
			m_strResourceName="";
			m_nPreviousIndex=-1;						
		}
				
		internal CInstrumentList(TalkerListenerForm parentForm)
		{			
			m_strResourceName="";			
			m_nPreviousIndex=-1;
			Init(parentForm);
		}		

		internal void SetParent(TalkerListenerForm parentForm)
		{			
			Init(parentForm);
		}

		
		//--------------------------------------------------------------------------
			///<summary> 
			/// Register with the parentForm for them to create the object for Instrument
			/// Call other init methods
			/// Populate the Instruments combo 
		///</summary>
		private void Init(TalkerListenerForm parentForm)
		{						
			m_parentForm=parentForm;
			InitialiseUI();
			// The instrument comes from the parent form, so the form must be set before this call.
			m_objInstrument  =m_parentForm.GetInstrument();
		}


		private void  InitialiseUI()
		{
			//Initialise the view column headers before adding them
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();			
			columnHeader1.Width=254;	
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]{this.columnHeader1});
		}


		//------------------------------------------------------------------------------
			///<summary>
			/// Method updates the RM List
			///</summary> 
		internal void UpdateRMList(string strResourceName)
		{		
			if(m_VisaRM!=null)
			{	
				if(!m_VisaRM.IsRmUpdateActive())
				{
					// Waits on the calling thread, polling every 500 ms until the update ends, so
					// the UI does not respond meanwhile.
					m_VisaRM.StartRmUpdate("-");
				}		
				while(m_VisaRM.IsRmUpdateActive())
				{
					System.Threading.Thread.Sleep(500);//Leave for 500 ms
				}
				RefreshList(strResourceName);				
			}
		}

		//------------------------------------------------------------------------------
			///<summary>
			/// Method gets the Resources list
			///</summary> 
		internal bool RefreshList(string strResourceName)
		{						
			m_parentForm.SetTextBoxUpdateTime("Searching...");
			
			short nRetCount=0;
			string strResList="";
			string strResString="";
			string strIntfType="";
			string strRsrcClass="";
			string strAliasIfExists ="";
			int nIntfTypeValue=0;
			int nIntfNumber =0;

			if(m_VisaRM==null)
				m_VisaRM=new VisaRM.VisaRMClass();

			// nRetCount is the number of entries; the loop below indexes the split list by it, so
			// the two must agree or indexing throws.
			strResList=m_VisaRM.GetResList(ref nRetCount);
			string[] strTokenResList=strResList.Split(';');

			if(nRetCount>=0)
			{
				// The list is rebuilt from scratch on every refresh.
				if(Items.Count>0)
					this.Items.Clear();

				for(int index=0;index<nRetCount;index++)
				{
					m_VisaRM.RmParseRsrcEx(strTokenResList[index],ref  nIntfTypeValue,ref nIntfNumber,
									ref strIntfType,ref strRsrcClass,ref strAliasIfExists);

					strResString=strTokenResList[index];    				//One entry to be added in the List
					ListViewItem itemAdded;
					itemAdded=this.Items.Add(strResString);
	
					// Image indices match the icon constants in CTalkerListenerDefines; unknown
					// interface types use the same icon as INTF_UNK.
					switch(nIntfTypeValue)		//Based on the type of interface assign the icon to be displayedd
					{		
						case (int)interFaceType.INTF_GPIB:
							itemAdded.ImageIndex=CTalkerListenerDefines.GPIB_ICON;
							break;
						case (int)interFaceType.INTF_ASRL:
							itemAdded.ImageIndex=CTalkerListenerDefines.ASRL_ICON;
							break;
						case (int)interFaceType.INTF_TCPIP:
							// TCPIP socket resources get their own icon, told apart by the
							// interface type string.
							if(strIntfType=="SOCKET")
							{
								itemAdded.ImageIndex=CTalkerListenerDefines.TCPIP_SOCKET_ICON;
							}
							else
							{
								itemAdded.ImageIndex=CTalkerListenerDefines.TCPIP_ICON;
							}									
							break;
						case (int)interFaceType.INTF_USB:
							itemAdded.ImageIndex=CTalkerListenerDefines.USB_ICON;
							break;
						case (int)interFaceType.INTF_VXI:
							itemAdded.ImageIndex=CTalkerListenerDefines.VXI_ICON;
							break;
						case (int)interFaceType.INTF_UNK:
							itemAdded.ImageIndex=CTalkerListenerDefines.RED_ICON;
							break;
						case (int)interFaceType.INTF_TEKLINK:
							itemAdded.ImageIndex=CTalkerListenerDefines.TEKLINK_ICON;
							break;
						default:
							itemAdded.ImageIndex=CTalkerListenerDefines.RED_ICON;
							break;
					}//End of Switch
				}//End of for

				// Restores the earlier selection by name, or picks the first entry.
				SelectResource(strResourceName);
				this.Select();
				m_parentForm.SetTextBoxUpdateTime();
			}//End of ret
			return true;
		}//End of RefreshList

		//------------------------------------------------------------------------------
			///<summary>
			/// Method gets the Resource name of instrument
			///</summary> 
		
		
		internal bool  GetResourceName(out string strResourcename)
		{
			// An empty name means no session is open.
			strResourcename=m_strResourceName;			
			if(m_strResourceName.Equals(""))
				return false;
			return true;
		}
		//------------------------------------------------------------------------------
			///<summary>
			/// Method gets the Resource from the Select Tree control
			///</summary> 
		internal bool GetSelectedResource(out string strSelectedResource)
		{
			strSelectedResource="";
			bool bRetVal=false;
			// Sets the shared error code and refreshes the status display whether or not an item
			// is selected.
			if(this.SelectedIndices.Count==0)
				CTalkerListenerDefines.s_nErrorCode=(int)CTalkerListenerDefines.ErrorCodes.E101;//No resource is selected
			else
			{
				CTalkerListenerDefines.s_nErrorCode=(int)CTalkerListenerDefines.ErrorCodes.E100;
				strSelectedResource=SelectedItems[0].SubItems[0].Text;
				bRetVal=true;
			}
			m_parentForm.DisplayStatus();
			return bRetVal;
		}
		//------------------------------------------------------------------------------
			///<summary>
			/// Method selects the Instrument Resource based on given input resource name
 			///</summary> 
		internal bool SelectResource(string strResName)
		{
			bool bRetVal=false;
			if(this.Items.Count ==0) //If list is empty...returning
				return bRetVal;

			//If recent resource name is empty, then select first item in the instrument list
			//If Something present in the string-->check item by item for resource to make it 
			//the selected resource
			if(strResName.Length ==0) 
			{
				SelectResourceInInstrumentList(0);
				bRetVal=true;
			}
			else
			{
				// Only the match is selected; the first item is selected when no entry matches.
				for(int i=0;i<this.Items.Count;i++)
				{
					if(Items[i].Text.Equals(strResName))
					{
						SelectResourceInInstrumentList(i);
						bRetVal=true;
						break;
					}
					else if(i == this.Items.Count - 1)
					{
						SelectResourceInInstrumentList(0); //Select first resource of instrument
					}

				}
			}

			this.Select();	
			return bRetVal;
		}


		private void SelectResourceInInstrumentList(int nIndex)
		{
			Items[nIndex].Selected=true;
			// The red background marks the current resource; HandleListViewSelectionChange resets
			// the previous one to white.
			Items[nIndex].SubItems[0].BackColor=System.Drawing.Color.Red;
			m_nPreviousIndex=nIndex;
		}
		//------------------------------------------------------------------------------
			///<summary>
			/// Method resets the connection to Instrument
			///</summary> 
		internal bool ResetConnections()
		{	
			bool bRetVal=false;
			// Only reconnects when a session is open, and then to the currently selected resource,
			// which may differ from the one just closed.
			if(!m_strResourceName.Equals(""))
			{
				SessionClose();							
				string strSelectedResource="";
				GetSelectedResource(out strSelectedResource);
				bRetVal = SessionOpen(strSelectedResource);
			}
			return bRetVal;
		}	
		//------------------------------------------------------------------------------
			///<summary>
			/// Method to close the session
            ///</summary>
		internal void SessionClose()
		{
			//==========================================
			CHighPerformanceTimer objHighPerformanceTimer=new CHighPerformanceTimer();
			double dblIOTime=0.0000;
			objHighPerformanceTimer.Start();//Start Time
			//===========================================
			m_objInstrument.SessionClose();
			//===========================================
			objHighPerformanceTimer.Stop();
			dblIOTime=objHighPerformanceTimer.Duration;
            //Update history for view

            m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
			m_parentForm.listViewCallMonitor.SetDuration(dblIOTime.ToString("0.0000")+"s");
			m_parentForm.listViewCallMonitor.SetSource("VISA");
			m_parentForm.listViewCallMonitor.SetCommandData(m_strResourceName);
			m_parentForm.listViewCallMonitor.SetCommandType("Close Session");
			m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
			// The name is logged before it is cleared, so the monitor entry shows which session
			// closed.
			m_strResourceName="";//Update the name of session
			m_parentForm.listViewCallMonitor.UpdateData();
			//===========================================
			
		}
		//------------------------------------------------------------------------------
			///<summary>
			/// Method to open the session
            ///</summary> 
		internal bool SessionOpen(string strSelectedResource)
		{					
			//Update settings before creating session
			m_objInstrument.SetAppendTermChar(m_parentForm.m_bAppendTermCharOption);
			m_objInstrument.SetTermChar(m_parentForm.m_strTermCharOption);
			m_objInstrument.SetTimeout(m_parentForm.m_strTimeoutOption);
			//==========================================
			CHighPerformanceTimer objHighPerformanceTimer=new CHighPerformanceTimer();			
			bool bRetVal=false;
			double dblIOTime=0.0000;
			objHighPerformanceTimer.Start();//Start Time
			//===========================================
			bRetVal=m_objInstrument.SessionOpen(strSelectedResource);
			//===========================================
			objHighPerformanceTimer.Stop();
			dblIOTime=objHighPerformanceTimer.Duration;
			
			//Update history for view
			//============================			
			m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
			m_parentForm.listViewCallMonitor.SetDuration(dblIOTime.ToString("0.0000")+"s");
			m_parentForm.listViewCallMonitor.SetSource("VISA");

			if(bRetVal)
			{
				m_parentForm.listViewCallMonitor.SetCommandType("Open Session");
				m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
				m_strResourceName=strSelectedResource;//Updates the resource name
			}
			else
			{
				// On failure the monitor shows the open error text in red and the resource name is
				// cleared.
				m_parentForm.listViewCallMonitor.SetCommandType(CTalkerListenerDefines.GetErrorMessage((int)
											CTalkerListenerDefines.ErrorCodes.E108));//Unable to open session	
				m_parentForm.listViewCallMonitor.SetColor(System.Drawing.Color.Red);
				m_strResourceName="";//Updates the resource name
			}
			m_parentForm.listViewCallMonitor.SetCommandData(strSelectedResource);
			m_parentForm.listViewCallMonitor.UpdateData();
			return bRetVal;
		}

		//-----------------------------------------------------------------------
		// Based on the selection of Instrument resource select the proper icons
		//----------------------------------------------------------------------

		internal void HandleListViewSelectionChange()
		{
			if(SelectedIndices.Count!=0)
			{
				// Clamps the stale index after a refresh shrank the list, so resetting its color
				// does not throw.
				if (m_nPreviousIndex >= Items.Count)
                    m_nPreviousIndex = Items.Count - 1;

                if (m_nPreviousIndex != -1)
                    Items[m_nPreviousIndex].BackColor = System.Drawing.Color.White;

				Items[SelectedIndices[0]].BackColor=System.Drawing.Color.Red;
				m_nPreviousIndex=SelectedIndices[0];
			}
		}
	}
}
