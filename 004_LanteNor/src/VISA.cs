/*
 * One VISA instrument session over the VISA64Interop library: opens the default resource
 * manager on first use, then opens, reads, writes and reads or sets attributes of one resource.
 * Every call keeps the VISA status in Status; StatusDesc turns it into text. Nothing here throws:
 * a call that cannot be made returns false (or an empty result) and leaves its status.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using VISA64Interop;
using static LanteNor.TekVISADefs;

namespace LanteNor
{
    public class VISA : IDisposable
    {
        /// <summary>
        /// Status kept when the library cannot be loaded or a call into it throws.
        /// </summary>
        private const int VI_ERROR_SYSTEM_ERROR = unchecked((int)0xBFFF0000);
        private VISA64InteropLibrary m_objLibrary = null;
        private uint m_nRMSession = 0;
        private uint m_nSession = 0;
        private int m_nStatus = 0;
        private string m_strLocation;

        /// <summary>
        /// String attributes are read straight from the VISA library, which the interop library
        /// offers only as numbers.
        /// </summary>
        [DllImport("visa32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int viGetAttribute(uint nSession, uint nAttribute, byte[] aryValue);

        public VISA()
        {
            try
            {
                m_objLibrary = new VISA64InteropLibrary();
            }
            catch (Exception)
            {
                m_nStatus = VI_ERROR_SYSTEM_ERROR;
            }
        }

        /// <summary>
        /// What the caller is doing, for its own messages.
        /// </summary>
        public string Location
        {
            get { return m_strLocation; }
            set { m_strLocation = value; }
        }

        public uint Session
        {
            get { return m_nSession; }
        }

        public int Status
        {
            get { return m_nStatus; }
        }

        /// <summary>
        /// Keeps the status of one call; warnings are positive, so any status from 0 up succeeds.
        /// Each call into the library is wrapped so that one that throws (no library, or no C
        /// library behind it) keeps VI_ERROR_SYSTEM_ERROR instead.
        /// </summary>
        private bool KeepStatus(int nStatus)
        {
            m_nStatus = nStatus;
            return (m_nStatus >= 0);
        }

        /// <summary>
        /// Opens the default resource manager unless it is open already.
        /// </summary>
        private bool OpenResourceManager()
        {
            bool bRet = true;

            if (m_nRMSession == 0)
            {
                try
                {
                    bRet = KeepStatus(m_objLibrary.OpenDefaultRM(out m_nRMSession));
                }
                catch (Exception)
                {
                    bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
                }
            }
            return bRet;
        }

        public bool FindResources(string strPattern, out ArrayList aryResources)
        {
            aryResources = new ArrayList();
            uint nFindList = 0;
            uint nCount = 0;
            string strResource = "";
            bool bRet = OpenResourceManager();

            if (bRet)
            {
                try
                {
                    bRet = KeepStatus(m_objLibrary.FindRsrc(m_nRMSession, strPattern, out nFindList, out nCount, out strResource));
                    if (bRet)
                    {
                        // The first match comes with the count; FindNext gives the others.
                        aryResources.Add(strResource);
                        for (uint nIndex = 1; nIndex < nCount; nIndex++)
                        {
                            if (KeepStatus(m_objLibrary.FindNext(nFindList, out strResource)) == false)
                            {
                                break;
                            }
                            aryResources.Add(strResource);
                        }
                        CloseHandle(nFindList);
                    }
                }
                catch (Exception)
                {
                    bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Opens a session on the resource, closing the one open before.
        /// </summary>
        public bool Open(string strResourceName)
        {
            CloseSession();
            uint nSession = 0;
            bool bRet = OpenResourceManager();

            if (bRet)
            {
                try
                {
                    bRet = KeepStatus(m_objLibrary.Open(m_nRMSession, strResourceName, 0, 0, out nSession));
                }
                catch (Exception)
                {
                    bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
                }
            }

            if (bRet)
            {
                m_nSession = nSession;
            }
            return bRet;
        }

        /// <summary>
        /// Closes a session, find list or resource manager handle.
        /// </summary>
        private void CloseHandle(uint nHandle)
        {
            try
            {
                KeepStatus(m_objLibrary.Close(nHandle));
            }
            catch (Exception)
            {
                KeepStatus(VI_ERROR_SYSTEM_ERROR);
            }
        }

        private void CloseSession()
        {
            // The handle is forgotten before it is closed, so a second close does nothing.
            if (m_nSession != 0)
            {
                uint nSession = m_nSession;
                m_nSession = 0;
                CloseHandle(nSession);
            }
        }

        /// <summary>
        /// Closes the session and the resource manager; safe to call again.
        /// </summary>
        public void Close()
        {
            CloseSession();
            if (m_nRMSession != 0)
            {
                uint nRMSession = m_nRMSession;
                m_nRMSession = 0;
                CloseHandle(nRMSession);
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Reads at most nCount characters. Stopping at the termination character or at nCount is
        /// success.
        /// </summary>
        public bool Read(int nCount, out int nReturnCount, out string strData)
        {
            uint nRead = 0;
            bool bRet = false;
            strData = "";

            try
            {
                bRet = KeepStatus(m_objLibrary.Read(m_nSession, out strData, (uint)nCount, out nRead));
            }
            catch (Exception)
            {
                bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
            }
            nReturnCount = (int)nRead;
            return bRet;
        }

        public bool Write(string strData)
        {
            uint nWritten = 0;
            bool bRet = false;

            try
            {
                bRet = KeepStatus(m_objLibrary.Write(m_nSession, strData, (uint)Encoding.ASCII.GetByteCount(strData), out nWritten));
            }
            catch (Exception)
            {
                bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
            }
            return bRet;
        }

        /// <summary>
        /// Gives the text of a status, asked of the open session or else of the resource manager.
        /// The status asked about becomes the kept status.
        /// </summary>
        public string StatusDesc(int nStatus)
        {
            string strText = "";
            uint nHandle = m_nSession;

            if (nHandle == 0)
            {
                nHandle = m_nRMSession;
            }

            try
            {
                m_objLibrary.StatusDesc(nHandle, nStatus, out strText);
            }
            catch (Exception)
            {
                strText = "";
            }
            m_nStatus = nStatus;
            return strText;
        }

        /// <summary>
        /// Reads an attribute of up to four bytes; shorter ones fill the low bytes of a zeroed
        /// value. The other number forms below convert from this one.
        /// </summary>
        public bool GetAttribute(Attributes eAttribute, out uint nValue)
        {
            bool bRet = false;
            nValue = 0;

            if (m_nSession != 0)
            {
                try
                {
                    bRet = KeepStatus(m_objLibrary.GetAttribute(m_nSession, (uint)eAttribute, out nValue));
                }
                catch (Exception)
                {
                    bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
                }
            }
            return bRet;
        }

        public bool GetAttribute(Attributes eAttribute, out int nValue)
        {
            uint nState = 0;
            bool bRet = GetAttribute(eAttribute, out nState);
            nValue = (int)nState;
            return bRet;
        }

        public bool GetAttribute(Attributes eAttribute, out ushort nValue)
        {
            uint nState = 0;
            bool bRet = GetAttribute(eAttribute, out nState);
            nValue = (ushort)nState;
            return bRet;
        }

        public bool GetAttribute(Attributes eAttribute, out short nValue)
        {
            uint nState = 0;
            bool bRet = GetAttribute(eAttribute, out nState);
            nValue = (short)nState;
            return bRet;
        }

        public bool GetAttribute(Attributes eAttribute, out byte nValue)
        {
            uint nState = 0;
            bool bRet = GetAttribute(eAttribute, out nState);
            nValue = (byte)nState;
            return bRet;
        }

        /// <summary>
        /// Reads a string attribute into a buffer of at least 256 bytes.
        /// </summary>
        public bool GetAttribute(Attributes eAttribute, int nLength, out string strValue)
        {
            byte[] aryBuffer = new byte[Math.Max(256, nLength)];
            bool bRet = false;
            strValue = "";

            if (m_nSession != 0)
            {
                try
                {
                    bRet = KeepStatus(viGetAttribute(m_nSession, (uint)eAttribute, aryBuffer));
                }
                catch (Exception)
                {
                    bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
                }
            }

            if (bRet)
            {
                // The text ends at the first zero byte, or fills the buffer.
                int nEnd = Array.IndexOf(aryBuffer, (byte)0);
                if (nEnd < 0)
                {
                    nEnd = aryBuffer.Length;
                }
                strValue = Encoding.ASCII.GetString(aryBuffer, 0, nEnd);
            }
            return bRet;
        }

        /// <summary>
        /// Sets an attribute on the open session; with no session it fails without a status. The
        /// other forms below pass their value on as a number.
        /// </summary>
        public bool SetAttribute(Attributes eAttribute, uint nValue)
        {
            bool bRet = false;

            if (m_nSession != 0)
            {
                try
                {
                    bRet = KeepStatus(m_objLibrary.SetAttribute(m_nSession, (uint)eAttribute, nValue));
                }
                catch (Exception)
                {
                    bRet = KeepStatus(VI_ERROR_SYSTEM_ERROR);
                }
            }
            return bRet;
        }

        public bool SetAttribute(Attributes eAttribute, int nValue)
        {
            return SetAttribute(eAttribute, (uint)nValue);
        }

        public bool SetAttribute(Attributes eAttribute, byte nValue)
        {
            return SetAttribute(eAttribute, (uint)nValue);
        }

        public bool SetAttribute(Attributes eAttribute, Definitions eValue)
        {
            return SetAttribute(eAttribute, (uint)eValue);
        }
    }
}
