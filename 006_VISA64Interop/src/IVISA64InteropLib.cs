/*
 * Declares a COM-visible contract for instrument I/O in which every method returns an int and
 * hands results back through out parameters. Work is addressed through uint session values:
 * OpenDefaultRM yields one, and Open, FindRsrc, ParseRsrc and ParseRsrcEx take one named as a
 * resource-manager session as their first argument. Open then yields the per-resource session that
 * the I/O, attribute, event and register methods take. A caller that also wants text for a result
 * can pass the returned int to StatusDesc, whose Status parameter has the same type.
 */
using System;
using System.Runtime.InteropServices;
using System.EnterpriseServices;
using System.Threading;


namespace VISA64Interop
{
    /// <summary>
    /// COM clients bind to this interface by the fixed Guid, and the method slots follow
    /// declaration order. Renaming the Guid, reordering members or changing a signature breaks
    /// clients that are already built against it, so new methods belong at the end.
    /// </summary>
    [ComVisible(true),Guid("BB38C76B-8A56-49fe-A34A-D3796087172A")]

    public interface IVISA64InteropLib
    {
        int OpenDefaultRM(out uint Session);

        /// <summary>
        /// The Timeout, AccessMode and resulting Session are plain uint values, so no range is
        /// checked at this layer.
        /// </summary>
        int Open(uint RMSession, string Resource, uint AccessMode, uint Timeout, out uint Session);

        /// <summary>
        /// Count is passed apart from InputBuffer, so the two can disagree. ReturnCount reports how
        /// many units the call actually wrote.
        /// </summary>
        int Write(uint Session, string InputBuffer, uint Count, out uint ReturnCount);

        /// <summary>
        /// Across COM, strings such as pOutData cross by default as BSTRs, so binary data read here
        /// arrives as characters rather than bytes.
        /// </summary>
        int Read(uint Session, out string pOutData, uint Count, out uint ReturnCount);

        int Close(uint Session);

        int SetAttribute(uint Session, uint AttributeName, uint AttrributeState);

        int GetAttribute(uint Session, uint AttributeName, out uint AttrState);

        int VisaLock(uint Session, uint AccessMode, uint Timeout, string KeyID, string AccessKeyID);

        int VisaUnlock(uint Session);

        int UsbControlOut(uint vi, Int16 bmRequestType, Int16 bRequest, UInt16 wValue, UInt16 wIndex, UInt16 wLength, string pbuf);

        int UsbControlIn(uint vi, Int16 bmRequestType, Int16 bRequest, UInt16 wValue, UInt16 wIndex, UInt16 wLength, out string pbuf, out UInt16 retCnt);

        int AssertTrigger(uint Session, Int32 Prototcol);

        int Clear(uint Session);

        /// <summary>
        /// FindRsrc returns the first match in ResourceArray together with a search Session and
        /// ReturnCount. A caller then pulls the remaining matches by calling FindNext on that
        /// Session.
        /// </summary>
        int FindRsrc(uint RMSession, string FindString, out uint Session, out uint ReturnCount, out string ResourceArray);

        int FindNext(uint Session, out string Resource);

        int ParseRsrc(uint rmSesn, string rsrcName, out UInt16 intfType, out UInt16 intfNum);

        int ParseRsrcEx(uint rmSesn, string rsrcName, out UInt16 intfType, out UInt16 intfNum, out string rsrcClass, out string expandedUnaliasedName, out string aliasIfExists);

        int StatusDesc(uint Session,int Status,out string outBuf);

        int Terminate(uint Session,UInt16 degree,uint jobId);

        int EnableEvent(uint Session, uint eventType, UInt16 mechanism, uint context);

        int DisableEvent(uint Session, uint eventType, UInt16 mechanism);

        int DiscardEvents(uint Session, uint eventType, UInt16 mechanism);

        /// <summary>
        /// The eventType and context of the event that arrived come back in outEventType and
        /// outContext.
        /// </summary>
        int WaitOnEvent(uint Session, uint eventType, uint timeout, out uint outEventType, out uint outContext);

        /// <summary>
        /// SrqReceived is passed as a raw IntPtr, so nothing in this signature ties the lifetime of
        /// what it points to to the call.
        /// </summary>
        int InstallHandler(uint Session, uint EventType, IntPtr SrqReceived, uint UserHandle);

        int UnInstallHandler(uint Session, uint EventType, IntPtr SrqReceived, uint UserHandle);

        /// <summary>
        /// The jobId returned here is the same kind of value that Terminate accepts.
        /// </summary>
        int ReadAsync(uint Session, out string pOutData, uint Count, out uint jobId);

        int ReadToFile(uint Session, string fileName, uint Count, out uint retCnt);

        int WriteAsync(uint Session, string InputBuffer, uint Count, out uint jobId);

        int WriteFromFile(uint Session, string fileName, uint Count, out uint retCnt);

        int ReadSTB(uint Session, out UInt16 Status);

        int Flush(uint Session, UInt16 mask);

        int In8(uint Session, UInt16 space, uint offset, out byte val8);

        int Out8(uint Session, UInt16 space, uint offset, byte val8);

        int In16(uint Session, UInt16 space, uint offset, out UInt16 val16);

        int Out16(uint Session, UInt16 space, uint offset, UInt16 val16);

        int In32(uint Session, UInt16 space, uint offset, out uint val32);

        int Out32(uint Session, UInt16 space, uint offset, uint val32);

        /// <summary>
        /// Arrays in COM-visible signatures marshal by default as SAFEARRAYs. The separate length
        /// argument is not checked against the array size here.
        /// </summary>
        int MoveIn8(uint Session, UInt16 space, uint offset, uint length, out byte[] buf8);

        int MoveOut8(uint Session, UInt16 space, uint offset, uint length, byte[] buf8);

        int MoveIn16(uint Session, UInt16 space, uint offset, uint length, out UInt16[] buf16);

        int MoveOut16(uint Session, UInt16 space, uint offset, uint length, UInt16[] buf16);

        int MoveIn32(uint Session, UInt16 space, uint offset, uint length, out uint[] buf32);

        int MoveOut32(uint Session, UInt16 space, uint offset, uint length, uint[] buf32);

        int Move(uint Session, UInt16 srcSpace, uint srcOffset, UInt16 srcWidth, UInt16 destSpace, uint destOffset, UInt16 destWidth, uint srcLength);

        int MoveAsync(uint Session, UInt16 srcSpace, uint srcOffset, UInt16 srcWidth, UInt16 destSpace, uint destOffset, UInt16 destWidth, uint srcLength, out uint jobId);

        /// <summary>
        /// UnmapAddress takes only the session, so a mapping is identified by its session alone.
        /// The returned address is what Peek and Poke expect.
        /// </summary>
        int MapAddress(uint Session, UInt16 mapSpace, uint mapOffset, uint mapSize, UInt16 access, IntPtr suggested, out IntPtr address);

        int UnmapAddress(uint Session);

        int Peek8(uint Session, IntPtr address, out byte val8);

        int Poke8(uint Session, IntPtr address, byte val8);

        int Peek16(uint Session, IntPtr address, out UInt16 val16);

        int Poke16(uint Session, IntPtr address, UInt16 val16);

        int Peek32(uint Session, IntPtr address, out uint val32);

        int Poke32(uint Session, IntPtr address, uint val32);

        int MemAlloc(uint Session,uint size,out uint offset);

        int MemFree(uint Session, uint size);

        int GpibControlREN(uint Session, UInt16 mode);

        int GpibControlATN(uint Session, UInt16 mode);

        int GpibSendIFC(uint Session);

        int GpibCommand(uint Session,string cmd, uint cnt, out uint retCnt);

        int GpibPassControl(uint Session, UInt16 primAddr, UInt16 secAddr);

        int VxiCommandQuery(uint Session, UInt16 mode, uint cmd, out uint response);

        int AssertUtilSignal(uint Session, UInt16 line);

        int AssertIntrSignal(uint Session, UInt16 mode, uint statusID);

        int MapTrigger(uint Session, UInt16 trigSrc, UInt16 trigDest, UInt16 mode);

        int UnmapTrigger(uint Session, UInt16 trigSrc, UInt16 trigDest);

        int SetEventReceived(bool flag);

        /// <summary>
        /// Its outputs line up with the Session, EventType and UserHandle that InstallHandler
        /// takes, plus a Context value. SetEventReceived's flag is the same kind of bool that this
        /// method reports.
        /// </summary>
        int GetEventReceived(out bool flag, out uint vi, out uint EventType, out uint Context, out uint UserHandle);

    }
}
