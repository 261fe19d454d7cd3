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
        private const int VI_ERROR_SYSTEM_ERROR = unchecked((int)0xBFFF0000);
        private VISA64InteropLibrary m_Library;
        private uint m_RMSession;
        private uint m_Session;
        private int m_Status;

        /// <summary>
        /// What the caller is doing, for its own messages.
        /// </summary>
        public string Location { get; set; }

        public uint Session { get { return m_Session; } }

        public int Status { get { return m_Status; } }

        public VISA()
        {
            try
            {
                m_Library = new VISA64InteropLibrary();
            }
            catch (Exception)
            {
                m_Status = VI_ERROR_SYSTEM_ERROR;
            }
        }

        /// <summary>
        /// Opens the default resource manager unless it is open already.
        /// </summary>
        private bool OpenResourceManager()
        {
            if (m_RMSession != 0)
            {
                return true;
            }
            return Call(() => m_Library.OpenDefaultRM(out m_RMSession));
        }

        /// <summary>
        /// Runs one library call and keeps its status; a call that throws gives VI_ERROR_SYSTEM_ERROR.
        /// </summary>
        private bool Call(Func<int> call)
        {
            try
            {
                m_Status = m_Library == null ? VI_ERROR_SYSTEM_ERROR : call();
            }
            catch (Exception)
            {
                m_Status = VI_ERROR_SYSTEM_ERROR;
            }
            return m_Status >= 0;
        }

        public bool FindResources(string pattern, out ArrayList resources)
        {
            resources = new ArrayList();
            uint findList = 0, count = 0;
            string resource = "";
            if (!OpenResourceManager() || !Call(() => m_Library.FindRsrc(m_RMSession, pattern, out findList, out count, out resource)))
            {
                return false;
            }
            resources.Add(resource);
            for (uint index = 1; index < count && Call(() => m_Library.FindNext(findList, out resource)); index++)
            {
                resources.Add(resource);
            }
            Call(() => m_Library.Close(findList));
            return true;
        }

        /// <summary>
        /// Opens a session on the resource, closing the one open before.
        /// </summary>
        public bool Open(string resourceName)
        {
            CloseSession();
            uint session = 0;
            bool opened = OpenResourceManager() && Call(() => m_Library.Open(m_RMSession, resourceName, 0, 0, out session));
            m_Session = opened ? session : 0;
            return opened;
        }

        private void CloseSession()
        {
            if (m_Session != 0)
            {
                uint session = m_Session;
                m_Session = 0;
                Call(() => m_Library.Close(session));
            }
        }

        /// <summary>
        /// Closes the session and the resource manager; safe to call again.
        /// </summary>
        public void Close()
        {
            CloseSession();
            if (m_RMSession != 0)
            {
                uint rm = m_RMSession;
                m_RMSession = 0;
                Call(() => m_Library.Close(rm));
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Reads at most count characters. Stopping at the termination character or at count is success.
        /// </summary>
        public bool Read(int count, out int returnCount, out string data)
        {
            uint read = 0;
            string text = "";
            bool ok = Call(() => m_Library.Read(m_Session, out text, (uint)count, out read));
            returnCount = (int)read;
            data = text;
            return ok;
        }

        public bool Write(string data)
        {
            uint written = 0;
            return Call(() => m_Library.Write(m_Session, data, (uint)Encoding.ASCII.GetByteCount(data), out written));
        }

        public string StatusDesc(int status)
        {
            string text = "";
            Call(() => m_Library.StatusDesc(m_Session != 0 ? m_Session : m_RMSession, status, out text));
            m_Status = status;
            return text;
        }

        /// <summary>
        /// Reads an attribute of up to four bytes; shorter ones fill the low bytes of a zeroed value.
        /// </summary>
        public bool GetAttribute(Attributes attribute, out uint value)
        {
            uint state = 0;
            bool ok = m_Session != 0 && Call(() => m_Library.GetAttribute(m_Session, (uint)attribute, out state));
            value = state;
            return ok;
        }

        public bool GetAttribute(Attributes attribute, out int value)
        {
            bool ok = GetAttribute(attribute, out uint state);
            value = (int)state;
            return ok;
        }

        public bool GetAttribute(Attributes attribute, out ushort value)
        {
            bool ok = GetAttribute(attribute, out uint state);
            value = (ushort)state;
            return ok;
        }

        public bool GetAttribute(Attributes attribute, out short value)
        {
            bool ok = GetAttribute(attribute, out uint state);
            value = (short)state;
            return ok;
        }

        public bool GetAttribute(Attributes attribute, out byte value)
        {
            bool ok = GetAttribute(attribute, out uint state);
            value = (byte)state;
            return ok;
        }

        [DllImport("visa32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int viGetAttribute(uint session, uint attribute, byte[] value);

        /// <summary>
        /// Reads a string attribute into a buffer of at least 256 bytes.
        /// </summary>
        public bool GetAttribute(Attributes attribute, int length, out string value)
        {
            byte[] buffer = new byte[Math.Max(256, length)];
            bool ok = m_Session != 0 && Call(() => viGetAttribute(m_Session, (uint)attribute, buffer));
            int end = Array.IndexOf(buffer, (byte)0);
            value = ok ? Encoding.ASCII.GetString(buffer, 0, end < 0 ? buffer.Length : end) : "";
            return ok;
        }

        public bool SetAttribute(Attributes attribute, uint value)
        {
            return m_Session != 0 && Call(() => m_Library.SetAttribute(m_Session, (uint)attribute, value));
        }

        public bool SetAttribute(Attributes attribute, int value)
        {
            return SetAttribute(attribute, (uint)value);
        }

        public bool SetAttribute(Attributes attribute, byte value)
        {
            return SetAttribute(attribute, (uint)value);
        }

        public bool SetAttribute(Attributes attribute, Definitions value)
        {
            return SetAttribute(attribute, (uint)value);
        }
    }
}
