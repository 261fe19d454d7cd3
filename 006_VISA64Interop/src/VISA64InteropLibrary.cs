/*
 * Exposes the VISA instrument I/O library in visa32.dll as a COM+ serviced component. Almost every
 * public method passes its arguments to one native vi* function and returns that function's
 * status, where 0 is VI_SUCCESS. Reads copy native bytes into managed strings. Find and parse
 * calls fill StringBuilder buffers that become strings only on success. Asynchronous reads and
 * writes allocate unmanaged buffers and record them, with their session, in two dictionaries keyed
 * by job id; Terminate, Close or a failed start frees them. Events reach one delegate bound to
 * EventsHandler, which stores the latest event in fields that callers read through
 * GetEventReceived and reset through SetEventReceived.
 */
using System;
using System.Collections.Generic;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using System.Text;

namespace VISA64Interop
{
    [Guid("9FB0E2B0-8E56-4093-B55E-C01AA4C81DF7")]
    [ComVisible(true)]
    [EventTrackingEnabled(true)]
    [Transaction(TransactionOption.Required)]
    [MustRunInClientContext(false)]
    [JustInTimeActivation(true)]
    [Synchronization(SynchronizationOption.Required)]
    public class VISA64InteropLibrary : ServicedComponent, IVISA64InteropLib
    {
        /// <summary>
        /// Held in a field so the delegate handed to native code stays alive as long as this object
        /// does. The same instance goes to both viInstallHandler and viUninstallHandler, so both
        /// calls see one callback pointer.
        /// </summary>
        private EventHandlerProcs MainEventHandlerProc;
        /// <summary>
        /// Set to true by EventsHandler and cleared only through SetEventReceived(false); reading
        /// it through GetEventReceived does not reset it.
        /// </summary>
        private bool m_EventReceived;
        /// <summary>
        /// This field and the next three hold the arguments of the latest event only, so a second
        /// event that arrives before the caller reads them overwrites the first.
        /// </summary>
        private uint m_vi;
        private uint m_EventType;
        private uint m_Context;
        private uint m_UserHandle;
        /// <summary>
        /// Buffers of asynchronous jobs still queued, by job id, with each job's session: the
        /// native library uses them until the job ends (Terminate, or Close of the session).
        /// </summary>
        private Dictionary<uint, IntPtr> m_PendingBuffers = new Dictionary<uint, IntPtr>();
        /// <summary>
        /// Session of each pending job, under the same keys as m_PendingBuffers, so Close can find
        /// and free every job of one session.
        /// </summary>
        private Dictionary<uint, uint> m_PendingSessions = new Dictionary<uint, uint>();

        public VISA64InteropLibrary()
        {
            // Binding the virtual EventsHandler here means that an override in a subclass receives
            // the native callbacks.
            MainEventHandlerProc = EventsHandler;
        }

        /// <summary>
        /// To detect a new event, reset the flag to false, then read GetEventReceived until it
        /// turns true. Always returns 0.
        /// </summary>
        public int SetEventReceived(bool flag)
        {
            this.m_EventReceived = flag;
            return 0;
        }

        /// <summary>
        /// Returns the flag and the four values of the latest event in one call. While the flag is
        /// false the values are still those of the previous event, and this call changes none of
        /// them.
        /// </summary>
        public int GetEventReceived(out bool flag, out uint vi, out uint EventType, out uint Context, out uint UserHandle)
        {
            flag = this.m_EventReceived;
            vi = this.m_vi;
            EventType = this.m_EventType;
            Context = this.m_Context;
            UserHandle = this.m_UserHandle;
            return 0;
        }

        /// <summary>
        /// Called by the native library through MainEventHandlerProc for each event of a type
        /// installed with InstallHandler. It writes the four values first and sets the flag last.
        /// </summary>
        public virtual int EventsHandler(uint vi, uint EventType, uint Context, uint UserHandle)
        {
            this.m_vi = vi;
            this.m_EventType = EventType;
            this.m_Context = Context;
            this.m_UserHandle = UserHandle;
            this.SetEventReceived(true);
            // VI_SUCCESS tells the native library the event was handled.
            return 0;
        }

        // Resource Manager Functions
        [DllImport("visa32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int viOpenDefaultRM(out uint Session);

        /// <summary>
        /// The resource manager session this returns is what Open, FindRsrc and the parse calls
        /// take as their first argument.
        /// </summary>
        public int OpenDefaultRM(out uint Session)
        {
            return viOpenDefaultRM(out Session);
        }

        [DllImport("visa32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int viOpen(uint RMSession, string Resource, uint AccessMode, uint Timeout, out uint Session);

        /// <summary>
        /// On success, Session is the handle that every per-device call below takes as its first
        /// argument.
        /// </summary>
        public int Open(uint RMSession, string Resource, uint AccessMode, uint Timeout, out uint Session)
        {
            return viOpen(RMSession, Resource, AccessMode, Timeout, out Session);
        }

        [DllImport("visa32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int viWrite(uint Session, string InputBuffer, uint Count, out uint ReturnCount);

        /// <summary>
        /// The string is marshaled as ANSI text with a trailing NUL. Count sets how many of those
        /// bytes go to the device, so it should not exceed the string's byte length.
        /// </summary>
        public int Write(uint Session, string InputBuffer, uint Count, out uint ReturnCount)
        {
            return viWrite(Session, InputBuffer, Count, out ReturnCount);
        }

        [DllImport("VISA32.Dll", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern int viRead(uint Session, byte* pOutData, uint Count, out uint ReturnCount);

        /// <summary>
        /// Reads into a pinned managed array of Count bytes, then widens each byte read to one char
        /// of the same code, so byte 0xB5 becomes U+00B5. Unlike the ASCII decoding in UsbControlIn
        /// and ReadAsync, no byte turns into '?'.
        /// </summary>
        public unsafe int Read(uint Session, out string OutputBuffer, uint Count, out uint ReturnCount)
        {
            int status = 0;
            uint readCount = 0;
            StringBuilder output = new StringBuilder();
            Byte[] data = new Byte[Count];
            try
            {
                // fixed pins the array only for the native call; viRead is synchronous, so the
                // pointer is not needed once it returns.
                fixed (Byte* outData = data)
                {
                    status = viRead(Session, outData, Count, out readCount);
                }

                // Only readCount bytes are used: with Count 100 and readCount 12, the string has
                // 12 chars and the other 88 bytes are dropped.
                for (int i = 0; i < readCount; i++)
                {
                    output.Append((char)data[i]);
                }
            }
            catch { }

            OutputBuffer = output.ToString();
            ReturnCount = readCount;
            return status;
        }

        [DllImport("visa32.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int viClose(uint Session);

        public int Close(uint Session)
        {
            // The session is closed before the buffers of its pending jobs are freed. Under VISA,
            // closing a session ends its asynchronous jobs, so the native library no longer uses
            // those buffers.
            int status = viClose(Session);
            // The keys are copied to a list because EndJob removes entries, and changing a
            // Dictionary while enumerating it throws InvalidOperationException.
            foreach (uint jobId in new List<uint>(m_PendingSessions.Keys))
            {
                if (m_PendingSessions[jobId] == Session)
                {
                    EndJob(jobId);
                }
            }
            return status;
        }

        /// <summary>
        /// Keeps a queued job's buffer until the job ends (status VI_SUCCESS means queued), and
        /// frees it otherwise.
        /// </summary>
        private void KeepWhilePending(int status, uint Session, uint jobId, IntPtr buffer)
        {
            // Example: viWriteAsync returns 0 with job id 7, so the buffer and the session are
            // both stored under key 7. Any other status frees the buffer at once, because no job
            // holds it.
            if (status == 0)
            {
                // Both maps are written together so that their key sets stay the same.
                m_PendingBuffers[jobId] = buffer;
                m_PendingSessions[jobId] = Session;
            }
            else
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Frees and forgets one job's buffer. An id with no entry, such as a MoveAsync job or a
        /// job already ended, is ignored, so Terminate followed by Close frees a buffer only once.
        /// </summary>
        private void EndJob(uint jobId)
        {
            if (m_PendingBuffers.ContainsKey(jobId))
            {
                Marshal.FreeHGlobal(m_PendingBuffers[jobId]);
                m_PendingBuffers.Remove(jobId);
                m_PendingSessions.Remove(jobId);
            }
        }

        [DllImport("VISA32.Dll")]
        private static extern int viSetAttribute(uint Session, uint AttributeName, uint AttributeState);
        /// <summary>
        /// Returns the native status unchanged; no state in this object is touched.
        /// </summary>
        public int SetAttribute(uint Session, uint AttributeName, uint AttributeState)
        {
            return viSetAttribute(Session, AttributeName, AttributeState);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viGetAttribute(uint Session, uint AttributeName, out uint AttrState);
        public int GetAttribute(uint Session, uint AttributeName, out uint pAttributeState)
        {
            return viGetAttribute(Session, AttributeName, out pAttributeState);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viLock(uint Session, uint AccessMode, uint Timeout, string KeyID, string AccessKeyID);
        public int VisaLock(uint Session, uint AccessMode, uint Timeout, string KeyID, string AccessKeyID)
        {
            return viLock(Session, AccessMode, Timeout, KeyID, null);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viUnlock(uint Session);
        public int VisaUnlock(uint Session)
        {
            return viUnlock(Session);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viUsbControlOut(uint vi, short bmRequestType, short bRequest, ushort wValue, ushort wIndex, ushort wLength, string buf);
        /// <summary>
        /// The request fields are passed as given. InputBuffer is marshaled as ANSI, and wLength
        /// tells the native call how many bytes the device receives.
        /// </summary>
        public int UsbControlOut(uint Session, short bmRequestType, short bRequest, ushort wValue, ushort wIndex, ushort wLength, string InputBuffer)
        {
            return viUsbControlOut(Session, bmRequestType, bRequest, wValue, wIndex, wLength, InputBuffer);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viUsbControlIn(uint vi, short bmRequestType, short bRequest, ushort wValue, ushort wIndex, ushort wLength, byte* pbuf, out ushort retCnt);
        /// <summary>
        /// Calls on the same instance take turns inside the lock.
        /// </summary>
        public unsafe int UsbControlIn(uint Session, short bmRequestType, short bRequest, ushort wValue, ushort wIndex, ushort wLength, out string OutputBuffer, out ushort retCnt)
        {
            int status = 0;
            ushort cnt = 0;
            lock (this)
            {
                // The buffer is at least 1024 bytes: wLength 16 gives 1024 and wLength 4096 gives
                // 4096, so the native call never gets less room than wLength.
                Byte[] data = new Byte[Math.Max(1024, (int)wLength)];
                try
                {
                    fixed (Byte* outData = data)
                    {
                        status = viUsbControlIn(Session, bmRequestType, bRequest, wValue, wIndex, wLength, outData, out cnt);
                    }
                }
                catch { }
                // The whole buffer is decoded, not just cnt bytes. With a 1024-byte buffer the
                // string is always 1024 chars, with NUL chars in the tail, and each byte above 127
                // becomes '?'.
                OutputBuffer = Encoding.ASCII.GetString(data);
                retCnt = cnt;
            }
            return status;
        }

        [DllImport("VISA32.Dll")]
        private static extern int viAssertTrigger(uint Session, int Protocol);
        public int AssertTrigger(uint Session, int Protocol)
        {
            return viAssertTrigger(Session, Protocol);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viClear(uint Session);
        /// <summary>
        /// Returns only the native status; the pending-job records stay as they are.
        /// </summary>
        public int Clear(uint Session)
        {
            return viClear(Session);
        }

        [DllImport("VISA32.Dll", CharSet = CharSet.Ansi)]
        private static extern int viFindRsrc(uint RMSession, string FindString, out uint Session, out uint ReturnCount, StringBuilder ResourceArray);
        /// <summary>
        /// On success, Session is the find list that FindNext reads from, ReturnCount is the number
        /// of matches, and OutputBuffer holds the first match.
        /// </summary>
        public int FindRsrc(uint RMSession, string FindString, out uint Session, out uint ReturnCount, out string OutputBuffer)
        {
            int status;
            // The marshaler gives the native call a buffer sized from this builder's capacity: the
            // 256 chars of VISA's descriptor buffer. It may grow to at most 1024.
            StringBuilder output = new StringBuilder(256, 1024);
            status = viFindRsrc(RMSession, FindString, out Session, out ReturnCount, output);
            // On failure the builder's contents are ignored and the caller gets an empty string.
            if (status != 0)
            {
                OutputBuffer = "";
                return status;
            }
            OutputBuffer = output.ToString();
            return status;
        }

        // FindNext function 
        [DllImport("VISA32.Dll")]
        private static extern int viFindNext(uint Session, StringBuilder Resource);
        /// <summary>
        /// After FindRsrc, each successful call gives the next remaining match, so ReturnCount
        /// minus one calls read the whole list. A failure gives an empty string along with the
        /// status.
        /// </summary>
        public int FindNext(uint Session, out string Resource)
        {
            int status;
            // Uses the same 256-char starting buffer as FindRsrc, which can grow to 1024.
            StringBuilder output = new StringBuilder(256, 1024);
            status = viFindNext(Session, output);
            if (status == 0)
            {
                Resource = output.ToString();
                return status;
            }
            else
            {
                Resource = "";
                return status;
            }
        }

        [DllImport("VISA32.Dll")]
        private static extern int viParseRsrc(uint rmSesn, string rsrcName, out ushort intfType, out ushort intfNum);
        public int ParseRsrc(uint rmSesn, string rsrcName, out ushort intfType, out ushort intfNum)
        {
            return viParseRsrc(rmSesn, rsrcName, out intfType, out intfNum);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viParseRsrcEx(uint rmSesn, string rsrcName, out ushort intfType, out ushort intfNum, StringBuilder rsrcClass, StringBuilder expandedUnaliasedName, StringBuilder aliasIfExists);
        public int ParseRsrcEx(uint rmSesn, string rsrcName, out ushort intfType, out ushort intfNum, out string rsrcClass, out string expandedUnaliasedName, out string aliasIfExists)
        {
            int status;
            // Each output buffer starts at VISA's 256 chars and can reach 1024.
            StringBuilder _rsrcClass = new StringBuilder(256, 1024);
            StringBuilder _expandedUnaliasedName = new StringBuilder(256, 1024);
            StringBuilder _aliasIfExists = new StringBuilder(256, 1024);
            status = viParseRsrcEx(rmSesn, rsrcName, out intfType, out intfNum, _rsrcClass, _expandedUnaliasedName, _aliasIfExists);
            // The three strings are filled only together, on success. On any other status all
            // three are empty, while intfType and intfNum carry whatever the native call wrote.
            if (status == 0)
            {
                rsrcClass = _rsrcClass.ToString();
                expandedUnaliasedName = _expandedUnaliasedName.ToString();
                aliasIfExists = _aliasIfExists.ToString();
                return status;
            }
            rsrcClass = "";
            expandedUnaliasedName = "";
            aliasIfExists = "";
            return status;
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viStatusDesc(uint Session, int Status, byte* pOutData);
        public unsafe int StatusDesc(uint Session, int Status, out string outBuf)
        {
            int status = 0;
            // VISA writes a NUL-terminated text of at most 256 bytes.
            Byte[] data = new Byte[256];
            fixed (Byte* outData = data)
            {
                status = viStatusDesc(Session, Status, outData);
            }
            // IndexOf finds the terminating NUL; with none it returns -1 and all 256 bytes are
            // decoded. Example: a NUL at index 40 gives a 40-char string.
            int length = Array.IndexOf(data, (byte)0);
            outBuf = Encoding.ASCII.GetString(data, 0, length < 0 ? data.Length : length);
            return status;
        }

        [DllImport("VISA32.Dll")]
        private static extern int viTerminate(uint Session, ushort degree, uint jobId);
        public int Terminate(uint Session, ushort degree, uint jobId)
        {
            // The job is asked to stop before EndJob frees its buffer and removes its record.
            int status = viTerminate(Session, degree, jobId);
            EndJob(jobId);
            return status;
        }

        #region Event Management Functions
        [DllImport("VISA32.Dll")]
        private static extern int viEnableEvent(uint Session, uint eventType, ushort mechanism, uint context);
        public int EnableEvent(uint Session, uint eventType, ushort mechanism, uint context)
        {
            return viEnableEvent(Session, eventType, mechanism, 0);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viDisableEvent(uint Session, uint eventType, ushort mechanism);
        public int DisableEvent(uint Session, uint eventType, ushort mechanism)
        {
            return viDisableEvent(Session, eventType, mechanism);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viDiscardEvents(uint Session, uint eventType, ushort mechanism);
        /// <summary>
        /// Drops the events already queued for this type and mechanism; the latest-event fields
        /// that EventsHandler writes are left unchanged.
        /// </summary>
        public int DiscardEvents(uint Session, uint eventType, ushort mechanism)
        {
            return viDiscardEvents(Session, eventType, mechanism);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viWaitOnEvent(uint Session, uint eventType, uint timeout, out uint outEventType, out uint outContext);
        /// <summary>
        /// Returns the type and context of a queued event. It reads from the native queue, not from
        /// the fields EventsHandler writes, so queued events and handler events take separate
        /// paths.
        /// </summary>
        public int WaitOnEvent(uint Session, uint eventType, uint timeout, out uint outEventType, out uint outContext)
        {
            return viWaitOnEvent(Session, eventType, timeout, out outEventType, out outContext);
        }

        /// <summary>
        /// The signature the native library calls back with; it must match the handler prototype
        /// that viInstallHandler expects.
        /// </summary>
        private delegate int EventHandlerProcs(uint vi, uint EventType, uint Context, uint UserHandle);

        [DllImport("VISA32.Dll")]
        private static extern int viInstallHandler(uint Session, uint EventType, EventHandlerProcs SrqReceived, uint UserHandle);
        /// <summary>
        /// The native library gets this instance's delegate, so every event installed here arrives
        /// at EventsHandler, and UserHandle comes back as that method's fourth argument.
        /// </summary>
        public int InstallHandler(uint Session, uint EventType, IntPtr SrqReceived, uint UserHandle)
        {
            return viInstallHandler(Session, EventType, this.MainEventHandlerProc, UserHandle);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viUninstallHandler(uint session, uint EventType, EventHandlerProcs SrqReceived, uint UserHandle);
        public int UnInstallHandler(uint Session, uint EventType, IntPtr Handler, uint UserHandle)
        {
            // Passes the same delegate instance and UserHandle that InstallHandler passed, so the
            // native library sees the same pair to remove.
            return viUninstallHandler(Session, EventType, this.MainEventHandlerProc, UserHandle);
        }
        #endregion

        #region Asynchronous Functions
        [DllImport("VISA32.Dll")]
        private unsafe static extern int viReadAsync(uint Session, byte* pOutData, uint Count, out uint jobId);
        /// <summary>
        /// The returned string is the buffer contents at the moment the call returns. Its length is
        /// always Count, and bytes are decoded as ASCII. The buffer lies outside the managed heap
        /// and stays while the job is queued.
        /// </summary>
        public unsafe int ReadAsync(uint Session, out string pOutData, uint Count, out uint jobId)
        {
            int status = 0;
            Byte[] data = new Byte[Count];
            uint jid = 0;
            // Memory from AllocHGlobal does not move, unlike a managed array, so the native
            // library can go on writing into it after this method returns.
            IntPtr buffer = Marshal.AllocHGlobal((int)Count);
            try
            {
                // Count tells the native call the buffer size, so it must not exceed the buffer's
                // length. Here both are always equal.
                status = viReadAsync(Session, (byte*)buffer.ToPointer(), Count, out jid);
                // Copies all Count bytes as they are at this moment. Bytes that a still-running
                // job writes later reach only the unmanaged buffer, not the returned string.
                Marshal.Copy(buffer, data, 0, (int)Count);
            }
            catch { }
            // The buffer is stored under jid only when status is 0; otherwise it is freed before
            // the method returns.
            KeepWhilePending(status, Session, jid, buffer);
            // ASCII decoding turns each byte above 127 into '?'. With Count 8 the string has 8
            // chars, including any NUL chars.
            pOutData = Encoding.ASCII.GetString(data);
            jobId = jid;
            return status;
        }

        [DllImport("VISA32.Dll")]
        private static extern int viReadToFile(uint Session, string fileName, uint Count, out uint retCnt);
        public int ReadToFile(uint Session, string fileName, uint Count, out uint retCnt)
        {
            // A synchronous call: the data goes straight into the named file, and retCnt reports
            // how many bytes were transferred.
            return viReadToFile(Session, fileName, Count, out retCnt);
        }

        [DllImport("VISA32.Dll")]
        public static extern int viWriteAsync(uint Session, IntPtr InputBuffer, uint Count, out uint jobId);
        /// <summary>
        /// The text is copied outside the managed heap, where it stays while the job is queued.
        /// </summary>
        public int WriteAsync(uint Session, string InputBuffer, uint Count, out uint jobId)
        {
            int status = 0;
            // StringToHGlobalAnsi copies the text as ANSI bytes plus one NUL into unmanaged
            // memory, so the job keeps a copy that does not depend on the managed string.
            IntPtr buffer = Marshal.StringToHGlobalAnsi(InputBuffer);
            status = viWriteAsync(Session, buffer, Count, out jobId);
            // Count should not exceed the allocated size, which is the ANSI byte length of
            // InputBuffer plus the NUL.
            KeepWhilePending(status, Session, jobId, buffer);
            return status;
        }

        [DllImport("VISA32.Dll")]
        public static extern int viWriteFromFile(uint Session, string fileName, uint Count, out uint retCnt);
        public int WriteFromFile(uint Session, string fileName, uint Count, out uint retCnt)
        {
            // A synchronous call that sends the contents of the named file; retCnt reports the
            // bytes sent.
            return viWriteFromFile(Session, fileName, Count, out retCnt);
        }
        #endregion

        #region Status Functions
        [DllImport("VISA32.Dll")]
        private static extern int viReadSTB(uint Session, out ushort Status);
        public int ReadSTB(uint Session, out ushort Status)
        {
            // Returns the device's status byte through Status, along with the native status.
            return viReadSTB(Session, out Status);
        }
        #endregion

        [DllImport("VISA32.Dll")]
        private static extern int viFlush(uint Session, ushort mask);
        public int Flush(uint Session, ushort mask)
        {
            // mask picks which I/O buffers the native library flushes or discards; the value goes
            // through unchanged.
            return viFlush(Session, mask);
        }

        #region Low-Level I/O Functions
        [DllImport("VISA32.Dll")]
        private static extern int viIn8(uint Session, ushort space, uint offset, out byte val8);
        /// <summary>
        /// space and offset select the register, and one 8-bit value comes back through val8. The
        /// 16- and 32-bit calls below follow the same pattern.
        /// </summary>
        public int In8(uint Session, ushort space, uint offset, out byte val8)
        {
            return viIn8(Session, space, offset, out val8);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viOut8(uint Session, ushort space, uint offset, byte val8);
        public int Out8(uint Session, ushort space, uint offset, byte val8)
        {
            return viOut8(Session, space, offset, val8);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viIn16(uint Session, ushort space, uint offset, out ushort val16);
        public int In16(uint Session, ushort space, uint offset, out ushort val16)
        {
            return viIn16(Session, space, offset, out val16);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viOut16(uint Session, ushort space, uint offset, ushort val16);
        public int Out16(uint Session, ushort space, uint offset, ushort val16)
        {
            return viOut16(Session, space, offset, val16);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viIn32(uint Session, ushort space, uint offset, out uint val32);
        public int In32(uint Session, ushort space, uint offset, out uint val32)
        {
            return viIn32(Session, space, offset, out val32);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viOut32(uint Session, ushort space, uint offset, uint val32);
        public int Out32(uint Session, ushort space, uint offset, uint val32)
        {
            return viOut32(Session, space, offset, val32);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveIn8(uint Session, ushort space, uint offset, uint length, [Out] byte[] buf8);
        public int MoveIn8(uint Session, ushort space, uint offset, uint length, out byte[] buf8)
        {
            // A new array of length elements is made on each call and marked [Out], so the
            // marshaler copies back what the native call wrote. A length of 0 gives an empty
            // array.
            buf8 = new byte[length];
            return viMoveIn8(Session, space, offset, length, buf8);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveOut8(uint Session, ushort space, uint offset, uint length, byte[] buf8);
        public int MoveOut8(uint Session, ushort space, uint offset, uint length, byte[] buf8)
        {
            // The caller's array is sent as it is. length counts elements and must not exceed
            // buf8.Length.
            return viMoveOut8(Session, space, offset, length, buf8);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveIn16(uint Session, ushort space, uint offset, uint length, [Out] ushort[] buf16);
        public int MoveIn16(uint Session, ushort space, uint offset, uint length, out ushort[] buf16)
        {
            // Same as MoveIn8 with 16-bit elements: length counts elements, not bytes.
            buf16 = new ushort[length];
            return viMoveIn16(Session, space, offset, length, buf16);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveOut16(uint Session, ushort space, uint offset, uint length, ushort[] buf16);
        public int MoveOut16(uint Session, ushort space, uint offset, uint length, ushort[] buf16)
        {
            // length counts 16-bit elements and must not exceed buf16.Length.
            return viMoveOut16(Session, space, offset, length, buf16);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveIn32(uint Session, ushort space, uint offset, uint length, [Out] uint[] buf32);
        public int MoveIn32(uint Session, ushort space, uint offset, uint length, out uint[] buf32)
        {
            // Same as MoveIn8 with 32-bit elements.
            buf32 = new uint[length];
            return viMoveIn32(Session, space, offset, length, buf32);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveOut32(uint Session, ushort space, uint offset, uint length, uint[] buf32);
        public int MoveOut32(uint Session, ushort space, uint offset, uint length, uint[] buf32)
        {
            // length counts 32-bit elements and must not exceed buf32.Length.
            return viMoveOut32(Session, space, offset, length, buf32);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMove(uint Session, ushort srcSpace, uint srcOffset, ushort srcWidth, ushort destSpace, uint destOffset, ushort destWidth, uint srcLength);
        public int Move(uint Session, ushort srcSpace, uint srcOffset, ushort srcWidth, ushort destSpace, uint destOffset, ushort destWidth, uint srcLength)
        {
            // A synchronous block copy done entirely by the native library; srcWidth and destWidth
            // give the element size on each side.
            return viMove(Session, srcSpace, srcOffset, srcWidth, destSpace, destOffset, destWidth, srcLength);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMoveAsync(uint Session, ushort srcSpace, uint srcOffset, ushort srcWidth, ushort destSpace, uint destOffset, ushort destWidth, uint srcLength, out uint jobId);
        public int MoveAsync(uint Session, ushort srcSpace, uint srcOffset, ushort srcWidth, ushort destSpace, uint destOffset, ushort destWidth, uint srcLength, out uint jobId)
        {
            // No managed buffer is involved, so nothing is recorded for this job id, and Terminate
            // on it only calls the native function.
            return viMoveAsync(Session, srcSpace, srcOffset, srcWidth, destSpace, destOffset, destWidth, srcLength, out jobId);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMapAddress(uint Session, ushort mapSpace, uint mapOffset, uint mapSize, ushort access, IntPtr suggested, out IntPtr address);
        public int MapAddress(uint Session, ushort mapSpace, uint mapOffset, uint mapSize, ushort access, IntPtr suggested, out IntPtr address)
        {
            // The returned address is what the Peek and Poke calls below take, and it is valid
            // until UnmapAddress on the same session.
            return viMapAddress(Session, mapSpace, mapOffset, mapSize, access, suggested, out address);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viUnmapAddress(uint Session);
        public int UnmapAddress(uint Session)
        {
            return viUnmapAddress(Session);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viPeek8(uint Session, void* address, out byte val8);
        public unsafe int Peek8(uint Session, IntPtr address, out byte val8)
        {
            // ToPointer passes the mapped address through as a raw pointer without changing it.
            return viPeek8(Session, address.ToPointer(), out val8);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viPoke8(uint Session, void* address, byte val8);
        public unsafe int Poke8(uint Session, IntPtr address, byte val8)
        {
            return viPoke8(Session, address.ToPointer(), val8);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viPeek16(uint Session, void* address, out ushort val16);
        public unsafe int Peek16(uint Session, IntPtr address, out ushort val16)
        {
            return viPeek16(Session, address.ToPointer(), out val16);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viPoke16(uint Session, void* address, ushort val16);
        public unsafe int Poke16(uint Session, IntPtr address, ushort val16)
        {
            return viPoke16(Session, address.ToPointer(), val16);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viPeek32(uint Session, void* address, out uint val32);
        public unsafe int Peek32(uint Session, IntPtr address, out uint val32)
        {
            return viPeek32(Session, address.ToPointer(), out val32);
        }

        [DllImport("VISA32.Dll")]
        private unsafe static extern int viPoke32(uint Session, void* address, uint val32);
        public unsafe int Poke32(uint Session, IntPtr address, uint val32)
        {
            return viPoke32(Session, address.ToPointer(), val32);
        }
        #endregion

        [DllImport("VISA32.Dll")]
        private static extern int viMemAlloc(uint Session, uint size, out uint offset);
        public int MemAlloc(uint Session, uint size, out uint offset)
        {
            // On success, offset tells where the native library placed the block of size bytes.
            return viMemAlloc(Session, size, out offset);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMemFree(uint Session, uint size);
        public int MemFree(uint Session, uint size)
        {
            // The second argument is passed to viMemFree unchanged.
            return viMemFree(Session, size);
        }

        #region Controller Functions
        // Controller-specific functions
        [DllImport("VISA32.Dll")]
        private static extern int viGpibControlREN(uint Session, ushort mode);
        public int GpibControlREN(uint Session, ushort mode)
        {
            // mode goes to the native call unchanged, and only the native status comes back.
            return viGpibControlREN(Session, mode);
        }

        // IEEE 488 Controller-specific functions
        [DllImport("VISA32.Dll")]
        private static extern int viGpibControlATN(uint Session, ushort mode);
        public int GpibControlATN(uint Session, ushort mode)
        {
            return viGpibControlATN(Session, mode);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viGpibSendIFC(uint Session);
        /// <summary>
        /// Takes no argument besides the session and returns the native status.
        /// </summary>
        public int GpibSendIFC(uint Session)
        {
            return viGpibSendIFC(Session);
        }
        #endregion

        #region GPIB Primitive Functions
        // GPIB command functions
        [DllImport("VISA32.Dll")]
        private static extern int viGpibCommand(uint Session, string cmd, uint cnt, out uint retCnt);
        public int GpibCommand(uint Session, string cmd, uint cnt, out uint retCnt)
        {
            // cmd is marshaled as ANSI text; cnt sets how many bytes are sent, and retCnt reports
            // how many were sent.
            return viGpibCommand(Session, cmd, cnt, out retCnt);
        }

        // GPIB extended functions
        [DllImport("VISA32.Dll")]
        private static extern int viGpibPassControl(uint Session, ushort primAddr, ushort secAddr);
        public int GpibPassControl(uint Session, ushort primAddr, ushort secAddr)
        {
            // The primary and secondary addresses go to the native call unchanged.
            return viGpibPassControl(Session, primAddr, secAddr);
        }
        #endregion

        #region VXI Primitive Functions
        // VXI command/query specific functions 
        [DllImport("VISA32.Dll")]
        private static extern int viVxiCommandQuery(uint Session, ushort mode, uint cmd, out uint response);
        public int VxiCommandQuery(uint Session, ushort mode, uint cmd, out uint response)
        {
            // response receives the value the device returns for cmd.
            return viVxiCommandQuery(Session, mode, cmd, out response);
        }
        #endregion

        #region Utility Functions
        [DllImport("VISA32.Dll")]
        private static extern int viAssertUtilSignal(uint Session, ushort line);
        public int AssertUtilSignal(uint Session, ushort line)
        {
            // line goes to the native call unchanged, and only its status comes back.
            return viAssertUtilSignal(Session, line);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viAssertIntrSignal(uint Session, ushort mode, uint statusID);
        public int AssertIntrSignal(uint Session, ushort mode, uint statusID)
        {
            // mode and statusID go to the native call unchanged.
            return viAssertIntrSignal(Session, mode, statusID);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viMapTrigger(uint Session, ushort trigSrc, ushort trigDest, ushort mode);
        public int MapTrigger(uint Session, ushort trigSrc, ushort trigDest, ushort mode)
        {
            // Maps trigger source trigSrc to trigDest; UnmapTrigger below takes the same pair to
            // remove the mapping.
            return viMapTrigger(Session, trigSrc, trigDest, mode);
        }

        [DllImport("VISA32.Dll")]
        private static extern int viUnmapTrigger(uint Session, ushort trigSrc, ushort trigDest);
        public int UnmapTrigger(uint Session, ushort trigSrc, ushort trigDest)
        {
            // The trigSrc and trigDest pair should match one passed earlier to MapTrigger.
            return viUnmapTrigger(Session, trigSrc, trigDest);
        }
        #endregion
    }
}
