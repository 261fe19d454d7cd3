/*
 * Wraps a VISA object to open a session on an instrument resource, write and read strings, and get
 * or set its attributes. SessionOpen saves the session's own timeout and, on a serial (ASRL)
 * interface, its termination settings, then applies the values set through SetTimeout, SetTermChar
 * and SetAppendTermChar. Those setters only take effect if called before SessionOpen. SessionClose
 * writes the saved values back. Query is a Write followed by one Read.
 */
using System;
using System.Collections;
using LanteNor;

namespace TalkerListener
{
    public class CInstrument
    {
        private VISA m_objVisa = new VISA();
        private const Int32 DEFAULT_READ_COUNT = 256;
        private int m_nTermChar = Convert.ToInt32('\n');
        /// <summary>
        /// Timeout applied at open; SetTimeout stores seconds times 1000, so "5" becomes 5000.
        /// </summary>
        private uint m_nTimeout = 10;
        /// <summary>
        /// Overwritten by SessionOpen with the session's timeout before m_nTimeout is applied, and
        /// restored by SessionClose.
        /// </summary>
        private uint m_nDefaultTimeout = 10;
        /// <summary>
        /// 1 makes serial sessions use m_nTermChar as termination character, 0 disables it. It is
        /// read at open and again at close.
        /// </summary>
        private int m_nAppendTermChar = 1;
        /// <summary>
        /// Saved from a serial session at open and restored by SessionClose.
        /// </summary>
        private int m_nDefaultAppendTermChar;
        private int m_nDefaultTermChar = Convert.ToInt32('\n');
        /// <summary>
        /// Replaced by the session's own serial end-out mode at open; restored at close only when
        /// appending is on.
        /// </summary>
        private uint m_nASRLEndOutOption = (uint)TekVISADefs.Definitions.VI_ASRL_END_TERMCHAR;
        private bool m_bSerial;
        /// <summary>
        /// Copied from the VISA object after every open attempt, successful or not.
        /// </summary>
        private uint m_Session;
        public bool m_SessionOpenStatus;
        public CInstrument()
        {
        }
        /// <summary>
        /// The finalizer disposes the VISA object.
        /// </summary>
        ~CInstrument()
        {
            m_objVisa.Dispose();
        }

        public ArrayList FindResources()
        {
            m_objVisa.Location = "Find Resources";
            ArrayList ResourceLIst;
            // "?*" is the VISA search pattern that matches every resource.
            m_objVisa.FindResources("?*", out ResourceLIst);
            return ResourceLIst;
        }
        public void VISAClose()
        {
            m_objVisa.Close();
        }

        public void SessionClose()
        {
            // Set the timeout to the default values, which was
            // stored in the open function.
            m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TMO_VALUE, Convert.ToUInt32(m_nDefaultTimeout));

            // The termination defaults were only saved for a serial session, so only a serial
            // session restores them. The branch uses the current append flag, so changing it
            // between open and close changes which attributes are restored.
            if (m_bSerial)
            {
                if (m_nAppendTermChar == 1)
                {
                    m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR, Convert.ToInt32(m_nDefaultTermChar));
                    m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN, Convert.ToByte(m_nDefaultAppendTermChar));
                    m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_ASRL_END_OUT, Convert.ToUInt32(m_nASRLEndOutOption));
                }
                else
                {
                    m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN, Convert.ToByte(m_nDefaultAppendTermChar));
                }
            }
        }

        public bool SessionOpen(string strResourceName)
        {
            bool bSessionStatus;
             
            bSessionStatus = m_objVisa.Open(strResourceName);
            
            if (bSessionStatus)
            {
                // The old timeout must be read before it is overridden, or SessionClose would have
                // nothing to restore.
                m_objVisa.GetAttribute(TekVISADefs.Attributes.VI_ATTR_TMO_VALUE, out m_nDefaultTimeout);
                m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TMO_VALUE, Convert.ToUInt32(m_nTimeout));

                int nInterfaceType = 0;
                bool bRet;

                // If this query fails, m_bSerial keeps its value from the previous session.
                bRet = m_objVisa.GetAttribute(TekVISADefs.Attributes.VI_ATTR_INTF_TYPE, out nInterfaceType);
                if (bRet)
                {
                    if (nInterfaceType == (int)TekVISADefs.InterfaceType.ASRL)
                    {
                        m_bSerial = true;
                        m_objVisa.GetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR, out m_nDefaultTermChar);
                        m_objVisa.GetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN, out m_nDefaultAppendTermChar);
                        m_objVisa.GetAttribute(TekVISADefs.Attributes.VI_ATTR_ASRL_END_OUT, out m_nASRLEndOutOption);

                        if (m_nAppendTermChar == 1)
                        {
                            m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR, Convert.ToInt32(m_nTermChar));
                            m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN, Convert.ToByte(1));
                            m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_ASRL_END_OUT, TekVISADefs.Definitions.VI_ASRL_END_TERMCHAR);
                        }
                        else
                        {
                            m_objVisa.SetAttribute(TekVISADefs.Attributes.VI_ATTR_TERMCHAR_EN, Convert.ToByte(0));
                        }
                    }
                    else
                    {
                        m_bSerial = false;
                    }
                }
            }
                                
            // Recorded even when Open fails, so callers can check the status later.
            m_SessionOpenStatus = bSessionStatus;
            m_Session = m_objVisa.Session;
                                    
            return bSessionStatus;
        }
        
        public uint GetCurrentVisaSession()
        {
            return m_Session;
        }
        
        public bool Read(out string strReadBuffer)
        {
            int nRetcount;

            strReadBuffer = "";
            // nRetcount is discarded, so callers get only the string, which holds at most
            // DEFAULT_READ_COUNT characters per call.
            return m_objVisa.Read(DEFAULT_READ_COUNT, out nRetcount, out strReadBuffer);
        }

        public bool Write(string strCommand)
        {
            return m_objVisa.Write(strCommand);
        }
        public bool Query(string strCommand, out string strResponse)
        {
            bool bRet = false;

            strResponse = "";
            // The assignment inside the condition means Read runs only after a successful Write. A
            // failed write returns false with an empty response.
            if (bRet = Write(strCommand))
                bRet = Read(out strResponse);

            return bRet;
        }
        public void GetVISAStatus(out string strStatusDesc)
        {
            // Describes the status of the most recent VISA call on this object.
            strStatusDesc = m_objVisa.StatusDesc(m_objVisa.Status);
        }
        /// <summary>
        /// Applies at the next SessionOpen or SessionClose, not to a session already open.
        /// </summary>
        public void SetAppendTermChar(bool bAppendTermChar)
        {
            if (bAppendTermChar == true)
                m_nAppendTermChar = 1;
            else
                m_nAppendTermChar = 0;
        }

        public void SetTimeout(string strTimeOut)
        {
            // An empty string leaves the timeout unchanged. Non-numeric or out-of-range text makes
            // UInt32.Parse throw.
            if (strTimeOut.Equals(string.Empty) || strTimeOut.Equals(""))
                return;

            m_nTimeout = UInt32.Parse(strTimeOut);
            m_nTimeout = m_nTimeout * 1000; // convert to ms
        }

        public void SetTermChar(string strTermChar)
        {
            // Only "\n" or "\r" is recognised. Any other string leaves the current character.
            if (strTermChar.Equals("\n"))
                m_nTermChar = Convert.ToInt32('\n');
            else if (strTermChar.Equals("\r"))
                m_nTermChar = Convert.ToInt32('\r');
        }

        public uint GetUint32VisaAttribute(TekVISADefs.Attributes Attribute)
        {
            uint ret = 0;
            m_objVisa.GetAttribute(Attribute, out ret);
            return (ret);
        }

        public ushort GetUint16VisaAttribute(TekVISADefs.Attributes Attribute)
        {
            ushort ret = 0;
            m_objVisa.GetAttribute(Attribute, out ret);
            return (ret);
        }

        public string GetstrVisaAttribute(TekVISADefs.Attributes Attribute)
        {
            // A buffer of 256 NUL characters whose length is passed as capacity; the out parameter
            // then replaces it.
            string date = new string('\0', (int)DEFAULT_READ_COUNT);

            m_objVisa.GetAttribute(Attribute, date.Length, out date);
            return date;
        }

        /// <summary>
        /// Despite the name, the value is read and returned as an Int32.
        /// </summary>
        public int GetUint08VisaAttribute(TekVISADefs.Attributes Attribute)
        {
            Int32 ret = 0;
            m_objVisa.GetAttribute(Attribute, out ret);
            return (ret);
        }

        public Int16 Getint16VisaAttribute(TekVISADefs.Attributes Attribute)
        {
            Int16 ret = 0;
            m_objVisa.GetAttribute(Attribute, out ret);
            return (ret);
        }

        public bool GetboolVisaAttribute(TekVISADefs.Attributes Attribute)
        {
            byte tempRetStatus = 0;
            m_objVisa.GetAttribute(Attribute, out tempRetStatus);

            // Only a byte of 1 maps to true; every other value gives false.
            if (tempRetStatus == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the SetAttribute result unchanged.
        /// </summary>
        public bool SetUint32VisaAttribute(TekVISADefs.Attributes Attribute, uint newValue)
        {
            bool bRet;
            
            if(m_objVisa.SetAttribute(Attribute, newValue))
                bRet = true;
            else
                bRet = false;

            return bRet;
        }

        public bool SetBoolVisaAttribute(TekVISADefs.Attributes Attribute, bool newValue)
        {
            bool bRet;

            // The bool is written as byte 1 or 0, and the SetAttribute result is returned.
            if (newValue == true)
            {
                if (m_objVisa.SetAttribute(Attribute, Convert.ToByte(1)))
                    bRet = true;
                else
                    bRet = false;
            }
            else
            {
                if (m_objVisa.SetAttribute(Attribute, Convert.ToByte(0)))
                    bRet = true;
                else
                    bRet = false;
            }

            return bRet;
        }
    }
    
}
