/*
 * Shows the VISA resources found by the resource manager in a one-column list view, with an icon
 * per connection type and the chosen row painted red. RefreshList rebuilds the rows and reselects
 * a name; the selected text then feeds SessionOpen, which applies the parent form's terminator and
 * timeout options before opening. SessionOpen and SessionClose each time the instrument call and
 * write one row to the parent form's call monitor, and keep the open resource name in a field that
 * GetResourceName and ResetConnections read. The parent form and its instrument must be set
 * through the constructor or SetParent first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using VisaRM;
using LanteNor;

namespace TalkerListener
{
internal class CInstrumentList : System.Windows.Forms.ListView
{
    /// <summary>
    /// Codes compared with the interface number that RmParseRsrcEx returns; RefreshList maps each
    /// to an icon index.
    /// </summary>
    private enum interFaceType : int
    {
        INTF_GPIB = 1,
        INTF_VXI = 2,
        INTF_GPIB_VXI = 3,
        INTF_ASRL = 4,
        INTF_UNK = 5,
        INTF_TCPIP = 6,
        INTF_USB = 7,
        INTF_TEKLINK = 8
    }


    private System.Windows.Forms.ColumnHeader columnHeader1;
    private TalkerListenerForm m_parentForm = null;
    /// <summary>
    /// Instrument taken from the parent form; every session call goes through it.
    /// </summary>
    private CInstrument m_objInstrument = null;
    /// <summary>
    /// Name of the resource with an open session, or empty when none; set by a successful
    /// SessionOpen and cleared by SessionClose or a failed open.
    /// </summary>
    private String m_strResourceName = "";
    /// <summary>
    /// Index of the row last painted red, -1 until one is; HandleListViewSelectionChange repaints
    /// it white.
    /// </summary>
    private int m_nPreviousIndex = -1;

    private VisaRM.VisaRMClass m_VisaRM = new VisaRMClass();


    /// <summary>
    /// Leaves parent and instrument null, so SetParent must be called before any method that
    /// reaches the parent form or instrument.
    /// </summary>
    internal CInstrumentList() 
    {
 
    }

    internal CInstrumentList(TalkerListenerForm parentForm)
    {
        Init(parentForm);
    }
 
    internal void SetParent(TalkerListenerForm parentForm)
    {
        Init(parentForm);
    }

    private void Init(TalkerListenerForm parentForm)
    {
        m_parentForm = parentForm;
        InitialiseUI();
        m_objInstrument = m_parentForm.GetInstrument();
    }

    private void InitialiseUI()
    {
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader1.Width = 254;

        this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
				this.columnHeader1});
    }

    internal bool RefreshList(String strResourceName)
    {

        m_parentForm.SetTextBoxUpdateTime("Searching...");

        short nResourceCount = 0;
        string strResList;
        string atRsrcName;
        string strRsrcClass;
        string strUnaliasedName;
        string strAliasName;

        int pInterface;
        int boardNum;

        strResList = "";
        atRsrcName = "";
        strRsrcClass = "";
        strUnaliasedName = "";
        strAliasName = "";
        pInterface = 0;
        boardNum = 0;


        // nResourceCount receives the resource count and strResList the names joined by
        // semicolons; for example a count of 2 with the text "X;Y" yields rows X and Y.
        strResList = m_VisaRM.GetResList(ref nResourceCount);

        string[] strResourceNames = strResList.Split(';');

        // A negative count leaves the current rows untouched and skips the reselection and the
        // status-text reset.
        if (nResourceCount >= 0)
        {
            if (this.Items.Count > 0)
            {
                this.Items.Clear();
            }

            // Only the first nResourceCount parts of the split are used, so anything after the last
            // counted name is ignored.
            for (int ctr = 0; ctr < nResourceCount; ctr++)
            {
                // Only pInterface is read from the parse; the other out values are overwritten on
                // each pass and not shown.
                m_VisaRM.RmParseRsrcEx(strResourceNames[ctr],
                    ref pInterface,
                    ref boardNum,
                    ref strRsrcClass,
                    ref strUnaliasedName,
                    ref strAliasName);

                atRsrcName = strResourceNames[ctr];
                ListViewItem itmX = this.Items.Add(atRsrcName);

                // Serial, GPIB, TCPIP, USB and VXI get their icons and Tek-Link the green one; the
                // unknown code and any unlisted value, including GPIB_VXI, fall to the red icon.
                switch (pInterface)
                {
                    case (int)interFaceType.INTF_UNK: // Unknown or Bad Locator
                        itmX.ImageIndex = CTalkerListenerDefines.RED_ICON;
                        break;
                    case (int)interFaceType.INTF_ASRL: //Serial Interface
                        itmX.ImageIndex = CTalkerListenerDefines.ASRL_ICON;
                        break;
                    case (int)interFaceType.INTF_GPIB: // GPIB
                        itmX.ImageIndex = CTalkerListenerDefines.GPIB_ICON;
                        break;
                    case (int)interFaceType.INTF_TCPIP: // TCPIP
                        itmX.ImageIndex = CTalkerListenerDefines.TCPIP_ICON;
                        break;
                    case (int)interFaceType.INTF_USB: // USB
                        itmX.ImageIndex = CTalkerListenerDefines.USB_ICON;
                        break;
                    case (int)interFaceType.INTF_VXI: // VXI
                        itmX.ImageIndex = CTalkerListenerDefines.VXI_ICON;
                        break;
                    case (int)interFaceType.INTF_TEKLINK: // Tek-Link Interface
                        itmX.ImageIndex = CTalkerListenerDefines.GREEN_ICON;
                        break;
                    default:
                        itmX.ImageIndex = CTalkerListenerDefines.RED_ICON;
                        break;
                }

            }

            // Reselects the name passed in after the rebuild, falling back to the first row, then
            // returns focus to the list.
            SelectResource(strResourceName);
            this.Select();

            // Replaces the "Searching..." text set at the start.
            m_parentForm.SetTextBoxUpdateTime();
        }
        return true;
    }

    /// <summary>
    /// Returns false with an empty name when no session is open.
    /// </summary>
    internal bool GetResourceName(out string strResourcename)
    {
        strResourcename = m_strResourceName;
        if (m_strResourceName.Equals(""))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    internal bool GetSelectedResource(out string strSelectedResource)
    {
        strSelectedResource = "";
        bool bRetVal = false;

        // Sets the shared error code to eErrorNoInstrumentOpen when nothing is selected and 0
        // otherwise, then refreshes the parent's status display in both cases.
        if (this.SelectedIndices.Count == 0)
        {
            CTalkerListenerDefines.s_nErrorCode = (int) EErrorEnum.eErrorNoInstrumentOpen;
        }
        else
        {
            CTalkerListenerDefines.s_nErrorCode = 0;
            // The first selected row's text, which is the resource name added in RefreshList.
            strSelectedResource =this.SelectedItems[0].SubItems[0].Text;
            bRetVal = true;
        }

        m_parentForm.DisplayStatus();
        return bRetVal;
    }

    internal bool SelectResource(String strResName)
    {
        bool bRetVal = false;
        if (this.Items.Count != 0)
        {
            // An empty name selects the first row.
            if (strResName.Length == 0)
            {
                this.SelectResourceInInstrumentList(0);
                bRetVal = true;
            }
            else
            {

                // Only the matching row is selected and painted; with no match row 0 is selected
                // once the last row has been passed, and false is returned. For example rows A, B, C
                // and name C select row 2 and return true.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    if (this.Items[i].Text.Equals(strResName))
                    {
                        this.SelectResourceInInstrumentList(i);
                        bRetVal = true;
                        break;
                    }
                    else if (i == this.Items.Count - 1)
                    {
                        this.SelectResourceInInstrumentList(0);
                    }
                }
            }
            this.Select();
        }
        return bRetVal;
    }

    /// <summary>
    /// Marks the row selected, paints it red and remembers it so the next selection change can
    /// repaint it white; nIndex must lie within Items.
    /// </summary>
    private void SelectResourceInInstrumentList(int nIndex)
    {
        // The list holds one selection (MultiSelect is off), also before its handle exists.
        foreach (ListViewItem item in this.Items)
        {
            item.Selected = false;
        }
        this.Items[nIndex].Selected = true;
        this.Items[nIndex].SubItems[0].BackColor = Color.Red;
        m_nPreviousIndex = nIndex;
    }

    /// <summary>
    /// Does nothing unless a session is recorded; otherwise closes it and reopens on whichever row
    /// is currently selected, which may differ from the closed resource, and with no selection an
    /// empty name is passed to SessionOpen.
    /// </summary>
    internal bool ResetConnections()
    {
        bool bRetVal = false;
        if (m_strResourceName.Equals(""))
        {

        }
        else
        {
            SessionClose();
            string strSelectedResource;
            this.GetSelectedResource(out strSelectedResource);
            bRetVal = this.SessionOpen(strSelectedResource);
        } 
        return bRetVal;
    }

    /// <summary>
    /// Times the instrument's close and logs it as a VISA "Close Session" row in the call monitor.
    /// </summary>
    internal void SessionClose()
    {
        CHighPerformanceTimer oTimer = new CHighPerformanceTimer();
        double dblElapsedTime = 0.0;
        oTimer.Start();

        m_objInstrument.SessionClose();

        oTimer.Stop();
        dblElapsedTime = oTimer.Duration;

        // The setters stage one call monitor row, which UpdateData commits at the end; the
        // duration prints with four decimals, so 0.01234 becomes "0.0123s".
        m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
        m_parentForm.listViewCallMonitor.SetDuration(dblElapsedTime.ToString("0.0000") + "s");
        m_parentForm.listViewCallMonitor.SetSource("VISA");

        // Logs the name before it is cleared below, so this order must stay.
        m_parentForm.listViewCallMonitor.SetCommandData(m_strResourceName);
        m_parentForm.listViewCallMonitor.SetCommandType("Close Session");
        m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);

        m_strResourceName = "";
        m_parentForm.listViewCallMonitor.UpdateData();
    }

    internal bool SessionOpen(string strSelectedResource)
    {
        // Terminator and timeout options from the parent form are applied before opening so the
        // session starts with them.
        m_objInstrument.SetAppendTermChar(m_parentForm.m_bAppendTermCharOption);
        m_objInstrument.SetTermChar(m_parentForm.m_strTermCharOption);
        m_objInstrument.SetTimeout(m_parentForm.m_strTimeoutOption);

        CHighPerformanceTimer oTimer = new CHighPerformanceTimer();
        bool bRetVal = false;
        double dblElapsedTime = 0.0;
        oTimer.Start();

        bRetVal = m_objInstrument.SessionOpen(strSelectedResource);

        oTimer.Stop();
        dblElapsedTime = oTimer.Duration;

        m_parentForm.listViewCallMonitor.SetDateTime(CUtility.GetCurrentTime(true));
        m_parentForm.listViewCallMonitor.SetDuration(dblElapsedTime.ToString("0.0000") + "s");
        m_parentForm.listViewCallMonitor.SetSource("VISA");
        // Success records the resource as open; failure logs error message E108 in red and clears the
        // name, so GetResourceName then returns false.
        if (bRetVal)
        {
            m_parentForm.listViewCallMonitor.SetCommandType("Open Session");
            m_parentForm.listViewCallMonitor.SetColor(m_parentForm.m_objASCIIColorOption);
            m_strResourceName = strSelectedResource;
        }
        else
        {
            m_parentForm.listViewCallMonitor.SetCommandType(CTalkerListenerDefines.GetErrorMessage((int)CTalkerListenerDefines.ErrorCodes.E108));
            m_parentForm.listViewCallMonitor.SetColor(Color.Red);
            m_strResourceName = "";
        }
        // The attempted resource is logged whether or not the open succeeded.
        m_parentForm.listViewCallMonitor.SetCommandData(strSelectedResource);
        m_parentForm.listViewCallMonitor.UpdateData();

        return bRetVal;
    } 

    /// <summary>
    /// Moves the red highlight from the previously marked row to the first selected row.
    /// </summary>
    internal void HandleListViewSelectionChange()
    {
        if (this.SelectedIndices.Count != 0)
        {
            // After a refresh the list can be shorter than the remembered index; for example index
            // 5 with 3 rows is clamped to 2 before repainting.
            if (m_nPreviousIndex >= this.Items.Count)
            {
                m_nPreviousIndex = this.Items.Count - 1;
            }

            // -1 means no row has been painted yet.
            if (m_nPreviousIndex != -1)
            {
                this.Items[m_nPreviousIndex].BackColor = Color.White;
            }

            this.Items[this.SelectedIndices[0]].BackColor = Color.Red;
            m_nPreviousIndex = this.SelectedIndices[0];
        }
    }  
}
}
