/*
 * Declares the outgoing event interface the COM object calls back on, with one string-bearing
 * method per notification. The delegate types declared alongside it match these method signatures
 * one for one.
 */
namespace VisaRM
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// InterfaceIsIDispatch means the source raises these through IDispatch::Invoke by DispId, so
    /// the DispIds, not the declaration order, must match what the native side fires. FSource marks
    /// each method as outgoing.
    /// </summary>
    [ComImport, Guid("D8B6E0EA-AD07-4531-A7A4-23BDDBC7DC9D"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IVisaRMCallbacksEvents
    {
        [TypeLibFunc(TypeLibFuncFlags.FSource), DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StatusProc([MarshalAs(UnmanagedType.BStr), In] string StatusString);
        /// <summary>
        /// The second argument arrives as a 32-bit int by value, along with the BSTR name.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FSource), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void InstrumentFoundProc([MarshalAs(UnmanagedType.BStr), In] string InstrumentName, [In] int intftype);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FSource), DispId(3)]
        void LogEventProc([In, MarshalAs(UnmanagedType.BStr)] string EventString);
        [TypeLibFunc(TypeLibFuncFlags.FSource), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void ExecuteCommandProc([In, MarshalAs(UnmanagedType.BStr)] string CommandString);
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FSource)]
        void DetectSerialPortProc([MarshalAs(UnmanagedType.BStr), In] string SettingString);
    }
}
