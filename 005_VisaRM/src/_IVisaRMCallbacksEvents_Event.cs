namespace VisaRM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The events of _IVisaRMCallbacksEvents as .NET events; for a COM object the runtime connects
    /// them through _IVisaRMCallbacksEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(_IVisaRMCallbacksEvents), typeof(_IVisaRMCallbacksEvents_EventProvider)), ComVisible(false)]
    public interface _IVisaRMCallbacksEvents_Event
    {
        event _IVisaRMCallbacksEvents_StatusProcEventHandler StatusProc;
        event _IVisaRMCallbacksEvents_InstrumentFoundProcEventHandler InstrumentFoundProc;
        event _IVisaRMCallbacksEvents_LogEventProcEventHandler LogEventProc;
        event _IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler ExecuteCommandProc;
        event _IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler DetectSerialPortProc;
    }
}
