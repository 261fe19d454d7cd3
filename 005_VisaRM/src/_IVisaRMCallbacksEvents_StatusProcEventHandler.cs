/*
 * Delegate matching StatusProc's single BSTR argument; ComVisible(false) keeps it out of COM type
 * exports.
 */
namespace VisaRM
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ComVisible(false), Serializable]
    public delegate void _IVisaRMCallbacksEvents_StatusProcEventHandler([MarshalAs(UnmanagedType.BStr), In] string StatusString);
}
