/*
 * Delegate matching DetectSerialPortProc's single BSTR argument; ComVisible(false) keeps it out of
 * COM type exports.
 */
namespace VisaRM
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [Serializable, ComVisible(false)]
    public delegate void _IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler([MarshalAs(UnmanagedType.BStr), In] string SettingString);
}
