using System.Threading;
using Microsoft.Win32;
using VISA64Interop;
using VisaRM;
using Xunit;

namespace Tests
{
    public class VisaRMTests
    {
        [Fact]
        public void ResourceListAndItsParsing()
        {
            VisaRMClass rm = new VisaRMClass();
            short count = 0;
            string list = rm.GetResList(ref count);
            Assert.Equal(5, count);
            Assert.Equal("GPIB0::1::INSTR;ASRL1::INSTR;TCPIP0::localhost::inst0::INSTR;USB0::0x1234::0x5678::SN0001::INSTR;VXI0::1::INSTR", list);
            int[] types = { 1, 4, 6, 7, 2 }, numbers = { 0, 1, 0, 0, 0 };
            string[] names = list.Split(';');
            for (int i = 0; i < names.Length; i++)
            {
                int type = 0, number = -1;
                string cls = "", unaliased = "", alias = "";
                Assert.Equal(0, rm.RmParseRsrcEx(names[i], ref type, ref number, ref cls, ref unaliased, ref alias));
                Assert.Equal((types[i], numbers[i], "INSTR", names[i]), (type, number, cls, unaliased));
            }
        }

        [Fact]
        public void TracedCallsReachExecuteCommandProcWhileCapturing()
        {
            string received = null;
            ManualResetEvent arrived = new ManualResetEvent(false);
            VisaRMCallbacks callbacks = null;
            new VisaRMClass().GetCallbackInstance(ref callbacks);
            _IVisaRMCallbacksEvents_ExecuteCommandProcEventHandler handler = line =>
            {
                if (line.Contains("GPIB0::7::INSTR")) { received = line; arrived.Set(); }
            };
            callbacks.ExecuteCommandProc += handler;
            try
            {
                SetCapture("1");
                VISA64InteropLibrary lib = new VISA64InteropLibrary();
                lib.OpenDefaultRM(out uint rm);
                lib.Open(rm, "GPIB0::7::INSTR", 0, 0, out uint vi);
                Assert.True(arrived.WaitOne(5000));
                Assert.Matches(@"^\d+\.\d+ viOpen \(0x[0-9A-F]+, ""GPIB0::7::INSTR"", 0, 0, 0x0+\) = 0xBFFF0011$", received);

                SetCapture("0");
                arrived.Reset();
                lib.Open(rm, "GPIB0::7::INSTR", 0, 0, out vi);
                Assert.False(arrived.WaitOne(500));
                lib.Close(rm);
            }
            finally
            {
                callbacks.ExecuteCommandProc -= handler;
                SetCapture("0");
            }
        }

        static void SetCapture(string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences"))
                key.SetValue("StartCallMonitor", value);
        }
    }
}
