/*
 * Declares a managed view of a COM coclass whose members have no managed body; each extern method
 * is routed by the runtime to the native object created from the class GUID. Strings cross the
 * boundary as BSTRs. Parameters marked ref are in/out, so the native side can write results back
 * into the caller's variables. Callers hand an object to SetCallbackInstance and may read one back
 * through GetCallbackInstance. The DispIds 1 to 29 are the identifiers that late-bound IDispatch
 * callers use, so they must not be renumbered.
 */
namespace VisaRM
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// ComImport with this Guid makes `new VisaRMClass()` create the registered COM object with
    /// that CLSID, and FCanCreate marks the coclass as creatable. ClassInterfaceType.None
    /// suppresses a generated class interface, so members are reached through the IVisaRM and
    /// VisaRM interfaces it lists.
    /// </summary>
    [ComImport, Guid("95E98FD4-8768-4D8D-B499-5F9809322E83"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class VisaRMClass : IVisaRM, VisaRM
    {
        /// <summary>
        /// InternalCall with MethodCodeType.Runtime means there is no IL body. The runtime forwards
        /// the call to the COM object, and removing extern or these flags would make the
        /// declaration invalid for an imported class.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Cleanup();
        /// <summary>
        /// The BSTR result is converted to a managed string. The count is passed by reference, so
        /// the native side may overwrite the caller's 16-bit variable, and the caller must supply
        /// an assignable short.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern string GetResList(ref short count);
        /// <summary>
        /// Same shape as GetResList, with resFlags sent in by value as a 16-bit value before the
        /// result string and the count come back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern string QueryResc(short resFlags, ref short count);
        /// <summary>
        /// resDesc goes in only. phShmem and retRescDesc are both written back through ref, so
        /// retRescDesc is marshalled as a BSTR in both directions and the caller's string may be
        /// replaced.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short RmOpenSesn([MarshalAs(UnmanagedType.BStr)] string resDesc, ref int phShmem, [MarshalAs(UnmanagedType.BStr)] ref string retRescDesc);
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern short RmCloseSesn([MarshalAs(UnmanagedType.BStr)] string resDesc);
        /// <summary>
        /// With no MarshalAs, a bool result on a COM interop method crosses as a VARIANT_BOOL. The
        /// two shorts are in/out and can be overwritten by the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern bool RmParse([MarshalAs(UnmanagedType.BStr)] string name, ref short intftype, ref short intnum);
        [DispId(7), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void MaximizeDialog();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern int RmFindSesn([MarshalAs(UnmanagedType.BStr)] string regex, [MarshalAs(UnmanagedType.BStr)] ref string findlist);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern int RmDebugInfo(ref int phShmem);
        /// <summary>
        /// The interface type and number are 32-bit here but 16-bit in RmParse, so callers need
        /// ints rather than shorts. All three names come back as BSTRs through ref parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern int RmParseRsrcEx([MarshalAs(UnmanagedType.BStr)] string rsrcName, ref int intftype, ref int intfNum, [MarshalAs(UnmanagedType.BStr)] ref string rsrcClass, [MarshalAs(UnmanagedType.BStr)] ref string unaliasedName, [MarshalAs(UnmanagedType.BStr)] ref string aliasName);
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int StartRmUpdate([MarshalAs(UnmanagedType.BStr)] string rsrcName);
        /// <summary>
        /// The interface pointer is marshalled as a COM interface and written into the ref
        /// argument, which may be replaced.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetCallbackInstance([MarshalAs(UnmanagedType.Interface)] ref VisaRMCallbacks pCallbackInstance);
        /// <summary>
        /// Passes a managed or COM object implementing VisaRMCallbacks to the native side as a COM
        /// interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        public virtual extern void SetCallbackInstance([MarshalAs(UnmanagedType.Interface)] VisaRMCallbacks pCallbackInstance);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        public virtual extern void SendCommand([MarshalAs(UnmanagedType.BStr)] string command);
        /// <summary>
        /// The capture flag is taken as a 32-bit int, while GetCallMonitorCaptureState reports its
        /// state as a bool.
        /// </summary>
        [DispId(15), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CallMonitorCapture(int bCapture);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16)]
        public virtual extern bool GetCallMonitorCaptureState();
        /// <summary>
        /// The VISA_RESOURCE_PROPERTY enum is passed by value as its underlying integer. The
        /// property text is returned through the ref BSTR, and the int is the call's return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(17)]
        public virtual extern int GetResourceProperty([MarshalAs(UnmanagedType.BStr)] string ResourceName, VISA_RESOURCE_PROPERTY property, [MarshalAs(UnmanagedType.BStr)] ref string value);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(18)]
        public virtual extern int HostSearch([MarshalAs(UnmanagedType.BStr)] string hostName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(19)]
        public virtual extern int InitiateSerialSearch();
        [DispId(20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int DetectSerialPortSetting([MarshalAs(UnmanagedType.BStr)] string ResourceName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(21)]
        public virtual extern void AbortSerialSettingDetection();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(22)]
        public virtual extern int ForceUnlock([MarshalAs(UnmanagedType.BStr)] string ResourceName);
        [DispId(23), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool IsRmUpdateActive();
        [DispId(24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int SetAlias([MarshalAs(UnmanagedType.BStr)] string ResourceName, [MarshalAs(UnmanagedType.BStr)] string alias);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(25)]
        public virtual extern int RMGetTeklinkOnlineStatus();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(26)]
        public virtual extern void RMSetTeklinkOnlineStatus(int Status);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(27)]
        public virtual extern string RmGetTeklinkVersion([MarshalAs(UnmanagedType.BStr)] string ipaddress);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(28)]
        public virtual extern string GetTekVISAVersion();
        /// <summary>
        /// Same signature pattern as GetResList: a BSTR result, plus a 16-bit count written back
        /// through ref.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(29), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetHiddenResList(ref short count);
    }
}
