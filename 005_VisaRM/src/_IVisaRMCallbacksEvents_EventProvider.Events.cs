namespace VisaRM
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// The other half of the event provider: the events of _IVisaRMCallbacksEvents_Event map onto
    /// the add_/remove_ methods, and Finalize unadvises every sink still connected.
    /// </summary>
    internal sealed partial class _IVisaRMCallbacksEvents_EventProvider
    {
        event _IVisaRMCallbacksEvents_StatusProcEventHandler _IVisaRMCallbacksEvents_Event.StatusProc
        {
            add { add_StatusProc(value); }
            remove { remove_StatusProc(value); }
        }

        event _IVisaRMCallbacksEvents_InstrumentFoundProcEventHandler _IVisaRMCallbacksEvents_Event.InstrumentFoundProc
        {
            add { add_InstrumentFoundProc(value); }
            remove { remove_InstrumentFoundProc(value); }
        }

        event _IVisaRMCallbacksEvents_LogEventProcEventHandler _IVisaRMCallbacksEvents_Event.LogEventProc
        {
            add { add_LogEventProc(value); }
            remove { remove_LogEventProc(value); }
        }

        event _IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler _IVisaRMCallbacksEvents_Event.ExecuteCommandProc
        {
            add { add_ExecuteCommandProc(value); }
            remove { remove_ExecuteCommandProc(value); }
        }

        event _IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler _IVisaRMCallbacksEvents_Event.DetectSerialPortProc
        {
            add { add_DetectSerialPortProc(value); }
            remove { remove_DetectSerialPortProc(value); }
        }

        public void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (_IVisaRMCallbacksEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
