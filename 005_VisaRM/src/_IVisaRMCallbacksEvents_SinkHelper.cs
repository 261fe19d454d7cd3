namespace VisaRM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// One advised sink: the server calls it through _IVisaRMCallbacksEvents and it forwards each
    /// call to the one delegate the event provider set on it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IVisaRMCallbacksEvents_SinkHelper : _IVisaRMCallbacksEvents
    {
        public int m_dwCookie;
        public _IVisaRMCallbacksEvents_StatusProcEventHandler m_StatusProcDelegate;
        public _IVisaRMCallbacksEvents_InstrumentFoundProcEventHandler m_InstrumentFoundProcDelegate;
        public _IVisaRMCallbacksEvents_LogEventProcEventHandler m_LogEventProcDelegate;
        public _IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler m_ExecuteCommandProcDelegate;
        public _IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler m_DetectSerialPortProcDelegate;

        internal _IVisaRMCallbacksEvents_SinkHelper()
        {
        }

        public void StatusProc(string StatusString)
        {
            if (m_StatusProcDelegate != null)
                m_StatusProcDelegate(StatusString);
        }

        public void InstrumentFoundProc(string InstrumentName, int intftype)
        {
            if (m_InstrumentFoundProcDelegate != null)
                m_InstrumentFoundProcDelegate(InstrumentName, intftype);
        }

        public void LogEventProc(string EventString)
        {
            if (m_LogEventProcDelegate != null)
                m_LogEventProcDelegate(EventString);
        }

        public void ExecuteCommandProc(string CommandString)
        {
            if (m_ExecuteCommandProcDelegate != null)
                m_ExecuteCommandProcDelegate(CommandString);
        }

        public void DetectSerialPortProc(string SettingString)
        {
            if (m_DetectSerialPortProcDelegate != null)
                m_DetectSerialPortProcDelegate(SettingString);
        }
    }
}
