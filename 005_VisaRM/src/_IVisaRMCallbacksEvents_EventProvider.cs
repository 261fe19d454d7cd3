/*
 * Bridges COM connection-point callbacks to .NET event handlers for five callback kinds: status,
 * instrument found, log event, execute command and detect serial port. Each add_ method takes the
 * lock on the instance and looks up the connection point from the constructor's container on first
 * use. It then creates one sink helper per handler, registers it with Advise and keeps the helper
 * with its cookie in a shared list. Each remove_ method finds the first helper holding an equal
 * delegate of its kind and unregisters it by cookie. When that was the last helper, it releases
 * the connection point and clears both fields, so a later add starts over from Init.
 */
namespace VisaRM
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

#region Event Provider class

    internal sealed partial class _IVisaRMCallbacksEvents_EventProvider :
        _IVisaRMCallbacksEvents_Event,
        IDisposable
    {
        // Reference to the connection point container containing
        // the connection point of this event provider.
        private IConnectionPointContainer m_ConnectionPointContainer;

        // List of active event sinks.
        ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Set by Init and null both before the first add and after the last handler is removed;
        /// add_ methods use that null to decide whether Init must run.
        /// </summary>
        IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called only under the instance lock, from add_ methods, when no connection point is
        /// held. It fetches the connection point for one outgoing interface and starts an empty
        /// helper list, so the two fields are set or cleared together.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;

            // This identifies the outgoing callback interface whose connection point is looked up.
            Guid g = new Guid("D8B6E0EA-AD07-4531-A7A4-23BDDBC7DC9D");
            // The container fills connectionPoint with the point matching g, and that point is
            // kept for every Advise and Unadvise until the last handler is removed.
            m_ConnectionPointContainer.FindConnectionPoint(ref g, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            // A fresh list is needed each time Init runs, because remove_ sets the list to null
            // along with the connection point.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each subscription gets its own sink helper and its own Advise cookie, so adding the same
        /// handler twice registers two sinks and needs two removals.
        /// </summary>
        public void add_StatusProc(_IVisaRMCallbacksEvents_StatusProcEventHandler handler)
        {
            // Locking on this serializes all add and remove calls, which share the helper list and
            // the connection point.
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // The helper is the object registered with the COM server; only its StatusProc
                // delegate field is set here.
                _IVisaRMCallbacksEvents_SinkHelper sinkHelper = new _IVisaRMCallbacksEvents_SinkHelper();
                int cookie = 0;
                // Advise runs before the helper is added to the list; if it throws, the finally
                // still releases the lock and the helper is not kept.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is what remove_ later passes to Unadvise to detach exactly this sink.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_StatusProcDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
           }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one subscription: the first helper in list order whose StatusProc
        /// delegate equals the handler. If nothing matches, or nothing was ever added, no change is
        /// made.
        /// </summary>
        public void remove_StatusProc(_IVisaRMCallbacksEvents_StatusProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // The list is null before the first add and after the last remove, so removing
                // then does nothing.
                if (m_aEventSinkHelpers != null)
                {
                    // cnt is the count before removal; it bounds the loop, and the loop breaks
                    // right after its single RemoveAt.
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < cnt; ++index)
                    {
                        _IVisaRMCallbacksEvents_SinkHelper sinkHelper = (_IVisaRMCallbacksEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate Equals compares target and method, so a new delegate for the
                        // same method on the same object matches one added earlier. Helpers of
                        // other kinds have a null field here and are skipped.
                        if ((sinkHelper.m_StatusProcDelegate != null) &&
                            (sinkHelper.m_StatusProcDelegate.Equals(handler) == true))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise with the stored cookie stops the server from calling this
                            // one sink.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // A cnt of 1 means the list is now empty. With two handlers added,
                            // removing the first sees cnt 2 and keeps the connection point;
                            // removing the second sees cnt 1 and releases it.
                            if (cnt == 1)
                            {
                                // Releases the runtime wrapper's reference to the connection
                                // point; the next add_ then calls Init and looks it up again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_StatusProc, but the handler goes into the InstrumentFoundProc slot of
        /// a new helper.
        /// </summary>
        public void add_InstrumentFoundProc(_IVisaRMCallbacksEvents_InstrumentFoundProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVisaRMCallbacksEvents_SinkHelper sinkHelper = new _IVisaRMCallbacksEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_InstrumentFoundProcDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
           }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search and teardown as remove_StatusProc, matching on the InstrumentFoundProc
        /// delegate. The list and connection point are shared by all five kinds, so the release
        /// happens only when no helpers of any kind remain.
        /// </summary>
        public void remove_InstrumentFoundProc(_IVisaRMCallbacksEvents_InstrumentFoundProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < cnt; ++index)
                    {
                        _IVisaRMCallbacksEvents_SinkHelper sinkHelper = (_IVisaRMCallbacksEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((sinkHelper.m_InstrumentFoundProcDelegate != null) &&
                            (sinkHelper.m_InstrumentFoundProcDelegate.Equals(handler) == true))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_StatusProc, but the handler goes into the LogEventProc slot of a new
        /// helper.
        /// </summary>
        public void add_LogEventProc(_IVisaRMCallbacksEvents_LogEventProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVisaRMCallbacksEvents_SinkHelper sinkHelper = new _IVisaRMCallbacksEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_LogEventProcDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
           }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search and teardown as remove_StatusProc, matching on the LogEventProc delegate.
        /// </summary>
        public void remove_LogEventProc(_IVisaRMCallbacksEvents_LogEventProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < cnt; ++index)
                    {
                        _IVisaRMCallbacksEvents_SinkHelper sinkHelper = (_IVisaRMCallbacksEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((sinkHelper.m_LogEventProcDelegate != null) &&
                            (sinkHelper.m_LogEventProcDelegate.Equals(handler) == true))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_StatusProc, but the handler goes into the ExecuteCommandProc slot of a
        /// new helper.
        /// </summary>
        public void add_ExecuteCommandProc(_IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVisaRMCallbacksEvents_SinkHelper sinkHelper = new _IVisaRMCallbacksEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ExecuteCommandProcDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
           }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search and teardown as remove_StatusProc, matching on the ExecuteCommandProc
        /// delegate.
        /// </summary>
        public void remove_ExecuteCommandProc(_IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < cnt; ++index)
                    {
                        _IVisaRMCallbacksEvents_SinkHelper sinkHelper = (_IVisaRMCallbacksEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((sinkHelper.m_ExecuteCommandProcDelegate != null) &&
                            (sinkHelper.m_ExecuteCommandProcDelegate.Equals(handler) == true))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_StatusProc, but the handler goes into the DetectSerialPortProc slot of
        /// a new helper.
        /// </summary>
        public void add_DetectSerialPortProc(_IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVisaRMCallbacksEvents_SinkHelper sinkHelper = new _IVisaRMCallbacksEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_DetectSerialPortProcDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
           }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search and teardown as remove_StatusProc, matching on the DetectSerialPortProc
        /// delegate.
        /// </summary>
        public void remove_DetectSerialPortProc(_IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < cnt; ++index)
                    {
                        _IVisaRMCallbacksEvents_SinkHelper sinkHelper = (_IVisaRMCallbacksEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if ((sinkHelper.m_DetectSerialPortProcDelegate != null) &&
                            (sinkHelper.m_DetectSerialPortProcDelegate.Equals(handler) == true))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        // Constructor.
        public _IVisaRMCallbacksEvents_EventProvider(Object connectionPointContainer)
        {
            // The cast throws InvalidCastException if the object does not implement
            // IConnectionPointContainer. No connection point is looked up until the first add.
            m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
        }


        public void Dispose()
        {
            // Runs the finalizer logic directly; SuppressFinalize then stops the garbage collector
            // from running it a second time for this object.
            Finalize();
            GC.SuppressFinalize(this);
        }

    }

#endregion

}
