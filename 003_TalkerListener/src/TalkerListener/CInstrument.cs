/*
 * Wraps a TekVISA VISA object for one instrument session that can be opened, read, written and
 * queried. SessionOpen saves the timeout and, on serial interfaces, the termination-character
 * settings before applying the user's values, and SessionClose writes the saved values back, so
 * the two are called in pairs. The timeout, termination character and append option are set
 * through setters beforehand and take effect at the next SessionOpen. Failed calls return false,
 * and GetVISAStatus then gives the status text.
 */
using System;
using LanteNor;
using System.Collections;
using static LanteNor.TekVISADefs;


namespace TalkerListener
{
    /// <summary>
    /// Separates the Instrument functionality from the UI Elements
    /// </summary>
    public class CInstrument
    {
        /// <summary>
        /// Largest number of characters a single Read returns, and the buffer size for string
        /// attributes; a longer reply needs further reads.
        /// </summary>
        private const int DEFAULT_READ_COUNT = 256;
        private VISA m_objVisa = new VISA();
        /// <summary>
        /// Termination character as a character code; SetTermChar maps a linefeed to 10 and a
        /// carriage return to 13.
        /// </summary>
        private int m_nTermChar = 10;
        /// <summary>
        /// 1 means the termination character is used on serial sessions and 0 means it is disabled;
        /// set by SetAppendTermChar.
        /// </summary>
        private int m_nAppendTermChar = 1;
        /// <summary>
        /// Timeout applied at SessionOpen, in VISA's milliseconds; SetTimeout stores seconds times
        /// 1000.
        /// </summary>
        private uint m_nTimeout = 10;
        /// <summary>
        /// The m_nDefault fields hold the session's own attribute values, read at SessionOpen and
        /// restored by SessionClose.
        /// </summary>
        private uint m_nDefaultTimeout = 10;
        private int m_nDefaultTermChar = 10;
        private int m_nDefaultAppendTermChar = 0;
        private uint m_nASRLEndOutOption = 2; //Send the Term char configured out on a serial bus as well
        private bool m_bSerial = false; //store if a serial resource was opened
        /// <summary>
        /// Session handle copied from the VISA object after every open attempt, for display.
        /// </summary>
        private uint m_Session = 0;

        public bool m_SessionOpenStatus = false;

        public CInstrument()
        {
        }

        /// <summary>
        /// The finalizer disposes the VISA object when this instance is collected.
        /// </summary>
        ~CInstrument()
        {
             m_objVisa.Dispose();
        }   

        public ArrayList FindResources()
        {
            m_objVisa.Location = "Find Resources";
            ArrayList aryResources;
            // '?*' is the VISA search pattern that matches every resource name.
            m_objVisa.FindResources("?*", out aryResources);

            return aryResources;
        }

        public void VISAClose()
        {
           m_objVisa.Close();
        }

        public void SessionClose()
        {
            /* Reset all the attributes to their default when the session is closed */
            m_objVisa.SetAttribute(Attributes.VI_ATTR_TMO_VALUE, m_nDefaultTimeout);

            if (m_bSerial)
            {
                // The restore branch follows the append option in force at close time. It matches
                // what SessionOpen changed only if the option was not changed in between.
                if (m_nAppendTermChar == 1)
                {
                    m_objVisa.SetAttribute(Attributes.VI_ATTR_TERMCHAR, m_nDefaultTermChar);
                    m_objVisa.SetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, (byte)m_nDefaultAppendTermChar);
                    m_objVisa.SetAttribute(Attributes.VI_ATTR_ASRL_END_OUT, m_nASRLEndOutOption);
                }
                else
                {
                    // Without appending, SessionOpen changed only TERMCHAR_EN, so only that is
                    // restored.
                    m_objVisa.SetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, (byte)m_nDefaultAppendTermChar);
                }
            }
        }

        /// <summary>
        /// Opens a session with the selected instrument
        /// As part of the SessionOpen, the session attributes are set.
        /// </summary>
        /// <param name="strResourceName">Resource String Selected</param>
        public bool SessionOpen(string strResourceName)
        {
            // Open must succeed before any attribute is read or set.
            bool bRet = m_objVisa.Open(strResourceName);

            if (bRet)
            {
                /*Timeout attribute is supported by all interface types*/
                /* Saving the current state of the attributes*/
                m_objVisa.GetAttribute(Attributes.VI_ATTR_TMO_VALUE, out m_nDefaultTimeout);

                // The session's original timeout has just been saved, so the user's timeout can
                // now replace it.
                m_objVisa.SetAttribute(Attributes.VI_ATTR_TMO_VALUE, m_nTimeout);

                /*Get the Ineterface type*/
                int nInterfaceType = 0;

                // If the interface type cannot be read, m_bSerial keeps its value from the
                // previous open.
                if (m_objVisa.GetAttribute(Attributes.VI_ATTR_INTF_TYPE, out nInterfaceType))
                {
                    /* Set the Default attributes for a serial interface */
                    if (nInterfaceType == (int)Definitions.VI_INTF_ASRL)
                    {
                        m_bSerial = true;

                        /* Saving the current state of the attributes*/
                        m_objVisa.GetAttribute(Attributes.VI_ATTR_TERMCHAR, out m_nDefaultTermChar);
                        m_objVisa.GetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, out m_nDefaultAppendTermChar);
                        m_objVisa.GetAttribute(Attributes.VI_ATTR_ASRL_END_OUT, out m_nASRLEndOutOption);

                        // With appending on, reads end at the configured termination character,
                        // and ASRL_END_OUT makes writes end with it; otherwise the termination
                        // character is disabled.
                        if (m_nAppendTermChar == 1)
                        {
                            /*Set the attributes to what the user has configured the Term character to*/
                            m_objVisa.SetAttribute(Attributes.VI_ATTR_TERMCHAR, m_nTermChar);
                            m_objVisa.SetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, (byte)1);
                            m_objVisa.SetAttribute(Attributes.VI_ATTR_ASRL_END_OUT, Definitions.VI_ASRL_END_TERMCHAR);
                        }
                        else
                        {
                            m_objVisa.SetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, (byte)0);
                        }
                    }
                    else
                    {
                        m_bSerial = false;
                    }
                }
            }

            // The status and the handle are updated even when Open fails.
            m_SessionOpenStatus = bRet;

            m_Session = m_objVisa.Session;

            return bRet;
        }

        /// <summary>
        /// Gets the Current Visa Session so that it can be
        /// displayed in the status bar.
        /// </summary>
        /// <returns>Current Visa Session Value</returns>
        public uint GetCurrentVisaSession()
        {
            return m_Session;
        }

        /// <summary>
        /// Issues a Read on the opened session
        /// </summary>
        /// <param name="strReadBuffer"></param>
        /// <returns></returns>
        public bool Read(out string strReadBuffer)
        {
            int nReturnCount = 0;
            strReadBuffer = "";

            // Reads at most DEFAULT_READ_COUNT characters; the count actually read is not passed
            // on to the caller.
            return m_objVisa.Read(DEFAULT_READ_COUNT, out nReturnCount, out strReadBuffer);
        }

        /// <summary>
        /// Issues a Write on the opened session.
        /// </summary>
        /// <param name="strCommand"></param>
        /// <returns></returns>
        public bool Write(string strCommand)
        {
            return m_objVisa.Write(strCommand);
        }

        /// <summary>
        /// Issues a query on the opened session
        /// </summary>
        /// <param name="strCommand"></param>
        /// <param name="strResponse"></param>
        /// <returns></returns>
        public bool Query(string strCommand, out string strResponse)
        {
            bool bRet = false;
            strResponse = "";

            // The Read runs only after a successful Write; otherwise strResponse stays empty.
            if ((bRet = Write(strCommand)) != false)
            {
                bRet = Read(out strResponse);
            }

            return bRet;
        }

        /// <summary>
        /// If Read/Write fails, the status description can be
        /// read by issuing GetVISAStatus()
        /// </summary>
        /// <param name="strStatusDesc"></param>
        public void GetVISAStatus(out string strStatusDesc)
        {
            // Describes the VISA object's current status, so it belongs right after the failed
            // Read or Write.
            strStatusDesc = m_objVisa.StatusDesc(m_objVisa.Status);
        }

        public void SetAppendTermChar(bool bAppendTermChar)
        {
            // Takes effect at the next SessionOpen and also decides which attributes the next
            // SessionClose restores.
            if (bAppendTermChar == true)
            {
                m_nAppendTermChar = 1;
            }
            else
            {
                m_nAppendTermChar = 0;
            }
        }

        /// <summary>
        /// Sets the time out for a visa resource
        /// </summary>
        /// <param name="strTimeOut"></param>
        public void SetTimeout(string strTimeOut)
        {
            // An empty string leaves the timeout unchanged, and a value that is not a number makes
            // uint.Parse throw. Example: '5' gives 5000, applied at the next SessionOpen.
            if (strTimeOut.Equals(string.Empty) || (strTimeOut.Equals("")))
            {
                return;
            }

            m_nTimeout = uint.Parse(strTimeOut);
            m_nTimeout = m_nTimeout * 1000;
        }

        /// <summary>
        /// Configures the Terminating character for the Read Operation
        /// </summary>
        /// <param name="strTermChar"></param>
        public void SetTermChar(string strTermChar)
        {
            // Any string other than a linefeed or a carriage return leaves the current character
            // unchanged.
            if (strTermChar.Equals("\n"))
            {
                m_nTermChar = 10;
            }
            else if (strTermChar.Equals("\r"))
            {
                m_nTermChar = 13;
            }
        }

        /// <summary>
        /// Gets a Uint32 Visa Attribute
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>The attribute value</returns>
        public uint GetUint32VisaAttribute(Attributes Attribute)
        {
            uint currentValue = 0;
            m_objVisa.GetAttribute(Attribute, out currentValue);
            return currentValue;
        }

        /// <summary>
        /// Gets a Uint16 Visa attribute
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>The attribute value</returns>
        public UInt16 GetUint16VisaAttribute(Attributes Attribute)
        {
            UInt16 currentValue = 0;
            m_objVisa.GetAttribute(Attribute, out currentValue);
            return currentValue;
        }

        /// <summary>
        /// Gets a Visa attribute that has a string value
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>The attribute value</returns>
        public string GetstrVisaAttribute(Attributes Attribute)
        {
            // A buffer of DEFAULT_READ_COUNT NUL characters is passed with its length so the
            // attribute text fits; the returned string replaces it.
            string currentValue = new string('\0', DEFAULT_READ_COUNT);
            m_objVisa.GetAttribute(Attribute, currentValue.Length, out currentValue);
            return currentValue;
        }
        /// <summary>
        /// Gets a UInt08 Visa attribute
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>The attribute value</returns>
        public int GetUint08VisaAttribute(Attributes Attribute)
        {
            int currentValue=0;
            // The 8-bit attribute is read into an int.
            m_objVisa.GetAttribute(Attribute, out currentValue);
            return currentValue;
        }
        /// <summary>
        /// Gets a Int16 Visa attribute
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>The attribute value</returns>
        public Int16 Getint16VisaAttribute(Attributes Attribute)
        {
            Int16 currentValue = 0;
            m_objVisa.GetAttribute(Attribute, out currentValue);
            return currentValue;
        }

        /// <summary>
        /// Gets a pseudo-boolean Visa attribute
        /// We know that pseudo-boolean attributes return an Uint08 as true/false
        /// So we cast the bool value here to TRUE or FALSE (Also UInt08) based on its value
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>The attribute value</returns>
        public bool GetboolVisaAttribute(Attributes Attribute)
        {
            byte currentValue = 0;
            m_objVisa.GetAttribute(Attribute, out currentValue);
            // Only the value 1 counts as true; any other byte gives false.
            if (currentValue == 1)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Sets the desired Update a Uint32 Visa Attribute
        /// </summary>
        /// <param name="Attribute"></param>
        /// <param name="newValue"></param>
        /// <returns>A boolean on whether the action succeeded</returns>
        public bool SetUint32VisaAttribute(Attributes Attribute, uint newValue)
        {           
                // Returns whether the VISA SetAttribute call succeeded.
                if (m_objVisa.SetAttribute(Attribute, newValue))
                {
                    return true;
                }          
            
            return false;
        }


        /// <summary>
        /// Sets the desired Update a bool Visa Attribute
        /// A desired bool should be implicitly converted to TRUE
        /// or FALSE appropriately 
        /// </summary>
        /// <param name="Attribute"></param>
        /// <param name="newValue"></param>
        /// <returns>A boolean on whether the action succeeded</returns>
        public bool  SetBoolVisaAttribute(Attributes Attribute, bool newValue)
        {
            if (newValue == true)
            {
                // The bool is written as the byte 1 or 0, matching how GetboolVisaAttribute reads
                // it back; the result reports whether the set succeeded.
                if (m_objVisa.SetAttribute(Attribute, (byte)1))
                {
                    return true;
                }
               
            }
            else
            {

                if (m_objVisa.SetAttribute(Attribute, (byte)0))
                {
                    return true;
                }

            }
            return false; 
        }    
    }
}
