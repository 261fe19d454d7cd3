namespace VisaRM
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The resource manager's dispatch interface, as VisaRMClass implements it: the same members in
    /// the same order with the same DispIds.
    /// </summary>
    [ComImport, Guid("3B5C2D44-7A1E-4F0B-9C6D-2E8F1A4B5C61"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IVisaRM
    {
        [DispId(1)]
        void Cleanup();
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2)]
        string GetResList(ref short count);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(3)]
        string QueryResc(short resFlags, ref short count);
        [DispId(4)]
        short RmOpenSesn([MarshalAs(UnmanagedType.BStr)] string resDesc, ref int phShmem, [MarshalAs(UnmanagedType.BStr)] ref string retRescDesc);
        [DispId(5)]
        short RmCloseSesn([MarshalAs(UnmanagedType.BStr)] string resDesc);
        [DispId(6)]
        bool RmParse([MarshalAs(UnmanagedType.BStr)] string name, ref short intftype, ref short intnum);
        [DispId(7)]
        void MaximizeDialog();
        [DispId(8)]
        int RmFindSesn([MarshalAs(UnmanagedType.BStr)] string regex, [MarshalAs(UnmanagedType.BStr)] ref string findlist);
        [DispId(9)]
        int RmDebugInfo(ref int phShmem);
        [DispId(10)]
        int RmParseRsrcEx([MarshalAs(UnmanagedType.BStr)] string rsrcName, ref int intftype, ref int intfNum, [MarshalAs(UnmanagedType.BStr)] ref string rsrcClass, [MarshalAs(UnmanagedType.BStr)] ref string unaliasedName, [MarshalAs(UnmanagedType.BStr)] ref string aliasName);
        [DispId(11)]
        int StartRmUpdate([MarshalAs(UnmanagedType.BStr)] string rsrcName);
        [DispId(12)]
        void GetCallbackInstance([MarshalAs(UnmanagedType.Interface)] ref VisaRMCallbacks pCallbackInstance);
        [DispId(13)]
        void SetCallbackInstance([MarshalAs(UnmanagedType.Interface)] VisaRMCallbacks pCallbackInstance);
        [DispId(14)]
        void SendCommand([MarshalAs(UnmanagedType.BStr)] string command);
        [DispId(15)]
        void CallMonitorCapture(int bCapture);
        [DispId(16)]
        bool GetCallMonitorCaptureState();
        [DispId(17)]
        int GetResourceProperty([MarshalAs(UnmanagedType.BStr)] string ResourceName, VISA_RESOURCE_PROPERTY property, [MarshalAs(UnmanagedType.BStr)] ref string value);
        [DispId(18)]
        int HostSearch([MarshalAs(UnmanagedType.BStr)] string hostName);
        [DispId(19)]
        int InitiateSerialSearch();
        [DispId(20)]
        int DetectSerialPortSetting([MarshalAs(UnmanagedType.BStr)] string ResourceName);
        [DispId(21)]
        void AbortSerialSettingDetection();
        [DispId(22)]
        int ForceUnlock([MarshalAs(UnmanagedType.BStr)] string ResourceName);
        [DispId(23)]
        bool IsRmUpdateActive();
        [DispId(24)]
        int SetAlias([MarshalAs(UnmanagedType.BStr)] string ResourceName, [MarshalAs(UnmanagedType.BStr)] string alias);
        [DispId(25)]
        int RMGetTeklinkOnlineStatus();
        [DispId(26)]
        void RMSetTeklinkOnlineStatus(int Status);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(27)]
        string RmGetTeklinkVersion([MarshalAs(UnmanagedType.BStr)] string ipaddress);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(28)]
        string GetTekVISAVersion();
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(29)]
        string GetHiddenResList(ref short count);
    }
}
