/*
 * STAND-IN for the VISA resource-manager COM server, which does not exist here (there is no COM).
 * On machines without COM the VisaRM project compiles this file in place of
 * 005_VisaRM/src/VisaRMClass.cs. It has only the members the project calls: the resource list and
 * its parsing come from the VISA library (the visa32 stand-in), and the callback instance raises
 * ExecuteCommandProc for each call-trace datagram the VISA library sends to 127.0.0.1 on the port
 * VISA_STUB_TRACE_PORT (default 47011), while the preference StartCallMonitor is "1".
 */
namespace VisaRM
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Microsoft.Win32;

    public class VisaRMClass
    {
        [DllImport("visa32.dll")]
        private static extern int viOpenDefaultRM(out uint session);
        [DllImport("visa32.dll")]
        private static extern int viClose(uint session);
        [DllImport("visa32.dll")]
        private static extern int viFindRsrc(uint rm, string expr, out uint list, out uint count, StringBuilder first);
        [DllImport("visa32.dll")]
        private static extern int viFindNext(uint list, StringBuilder next);
        [DllImport("visa32.dll")]
        private static extern int viParseRsrcEx(uint rm, string name, out ushort type, out ushort num, StringBuilder cls, StringBuilder expanded, StringBuilder alias);

        private CallbackInstance m_Callbacks;

        /// <summary>
        /// All resources joined by ';', with their number in count.
        /// </summary>
        public virtual string GetResList(ref short count)
        {
            List<string> names = new List<string>();
            viOpenDefaultRM(out uint rm);
            StringBuilder name = new StringBuilder(256);
            if (viFindRsrc(rm, "?*", out uint list, out uint found, name) >= 0)
            {
                names.Add(name.ToString());
                while (names.Count < found && viFindNext(list, name) >= 0)
                    names.Add(name.ToString());
            }
            viClose(rm);
            count = (short)names.Count;
            return string.Join(";", names);
        }

        public virtual int RmParseRsrcEx(string rsrcName, ref int intftype, ref int intfNum, ref string rsrcClass, ref string unaliasedName, ref string aliasName)
        {
            StringBuilder cls = new StringBuilder(256), expanded = new StringBuilder(256), alias = new StringBuilder(256);
            viOpenDefaultRM(out uint rm);
            int status = viParseRsrcEx(rm, rsrcName, out ushort type, out ushort num, cls, expanded, alias);
            viClose(rm);
            intftype = status < 0 ? 0 : type;
            intfNum = status < 0 ? 0 : num;
            rsrcClass = cls.ToString();
            unaliasedName = expanded.ToString();
            aliasName = alias.ToString();
            return status;
        }

        /// <summary>
        /// The callback object; its events are raised on the thread (synchronization context) that asked for it.
        /// </summary>
        public virtual void GetCallbackInstance(ref VisaRMCallbacks pCallbackInstance)
        {
            if (m_Callbacks == null)
                m_Callbacks = new CallbackInstance(SynchronizationContext.Current);
            pCallbackInstance = m_Callbacks;
        }

        private sealed class CallbackInstance : VisaRMCallbacks
        {
            private static readonly List<CallbackInstance> s_Instances = new List<CallbackInstance>();
            private static Thread s_Listener;
            private readonly SynchronizationContext m_Context;

            public event _IVisaRMCallbacksEvents_StatusProcEventHandler StatusProc;
            public event _IVisaRMCallbacksEvents_InstrumentFoundProcEventHandler InstrumentFoundProc;
            public event _IVisaRMCallbacksEvents_LogEventProcEventHandler LogEventProc;
            public event _IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler ExecuteCommandProc;
            public event _IVisaRMCallbacksEvents_DetectSerialPortProcEventHandler DetectSerialPortProc;

            public CallbackInstance(SynchronizationContext context)
            {
                m_Context = context;
                lock (s_Instances)
                {
                    s_Instances.Add(this);
                    if (s_Listener == null)
                    {
                        // Bound here, so no trace sent after this constructor is missed.
                        string setting = Environment.GetEnvironmentVariable("VISA_STUB_TRACE_PORT");
                        int port = string.IsNullOrEmpty(setting) ? 47011 : int.Parse(setting);
                        UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
                        s_Listener = new Thread(() => Listen(client)) { IsBackground = true, Name = "VisaRM call monitor" };
                        s_Listener.Start();
                    }
                }
            }

            private static bool Capturing()
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences"))
                    return key != null && "1".Equals(key.GetValue("StartCallMonitor"));
            }

            private static void Listen(UdpClient client)
            {
                using (client)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    while (true)
                    {
                        string line = Encoding.ASCII.GetString(client.Receive(ref from));
                        if (!Capturing())
                            continue;
                        CallbackInstance[] instances;
                        lock (s_Instances)
                            instances = s_Instances.ToArray();
                        foreach (CallbackInstance instance in instances)
                            instance.Raise(line);
                    }
                }
            }

            private void Raise(string line)
            {
                if (m_Context == null)
                    ExecuteCommandProc?.Invoke(line);
                else
                    m_Context.Post(state => ExecuteCommandProc?.Invoke(line), null);
            }
        }
    }
}
