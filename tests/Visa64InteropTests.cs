/*
 * Calls the interop library directly, without any form, and checks status codes and outputs for
 * sessions, attributes, resource lookup, error paths, async and file I/O, device control, events,
 * register and memory access, and bus-specific calls. Open opens the default resource manager into
 * the rm field and then a session on it, so a test can end by closing rm. xUnit creates a new
 * class instance for each test, so lib and rm are not shared between tests.
 */
using System;
using System.IO;
using System.Threading;
using VISA64Interop;
using Xunit;

namespace Tests
{
    public class Visa64InteropTests
    {
        /// <summary>
        /// Async calls in this library finish immediately and return VI_SUCCESS_SYNC instead of
        /// VI_SUCCESS.
        /// </summary>
        const int VI_SUCCESS = 0, VI_SUCCESS_SYNC = 0x3FFF009B;
        const int VI_ERROR_TMO = unchecked((int)0xBFFF0015), VI_ERROR_RSRC_NFOUND = unchecked((int)0xBFFF0011);
        const uint VI_EVENT_SERVICE_REQ = 0x3FFF200B, VI_ATTR_TMO_VALUE = 0x3FFF001A, VI_ATTR_INTF_TYPE = 0x3FFF0171;
        readonly VISA64InteropLibrary lib = new VISA64InteropLibrary();
        uint rm;

        /// <summary>
        /// Asserts both opens so that a failure shows up here rather than in the call under test.
        /// </summary>
        uint Open(string resource)
        {
            Assert.Equal(VI_SUCCESS, lib.OpenDefaultRM(out rm));
            Assert.Equal(VI_SUCCESS, lib.Open(rm, resource, 0, 0, out uint vi));
            return vi;
        }

        [Fact]
        public void SessionWriteAndReadAnswerTheQuery()
        {
            uint vi = Open("GPIB0::1::INSTR");
            // "*IDN?\n" is six bytes, and all six are reported written.
            Assert.Equal(VI_SUCCESS, lib.Write(vi, "*IDN?\n", 6, out uint written));
            Assert.Equal(6u, written);
            // The reply count equals the string length.
            Assert.Equal(VI_SUCCESS, lib.Read(vi, out string answer, 256, out uint count));
            Assert.Equal("VISA STAND-IN,GPIB0::1::INSTR,0,1.0\n", answer);
            Assert.Equal((uint)answer.Length, count);
            Assert.Equal(VI_SUCCESS, lib.Close(vi));
            lib.Close(rm);
        }

        [Fact]
        public void AttributesKeepWhatIsSet()
        {
            uint vi = Open("ASRL1::INSTR");
            Assert.Equal(VI_SUCCESS, lib.GetAttribute(vi, VI_ATTR_TMO_VALUE, out uint tmo));
            // A serial session starts with a 2000 ms timeout.
            Assert.Equal(2000u, tmo);
            Assert.Equal(VI_SUCCESS, lib.SetAttribute(vi, VI_ATTR_TMO_VALUE, 5000));
            lib.GetAttribute(vi, VI_ATTR_TMO_VALUE, out tmo);
            Assert.Equal(5000u, tmo);
            lib.GetAttribute(vi, VI_ATTR_INTF_TYPE, out uint intf);
            Assert.Equal(4u, intf);
            // The interface type can be read but not set; setting it returns an error status
            // instead of success.
            Assert.Equal(unchecked((int)0xBFFF001F), lib.SetAttribute(vi, VI_ATTR_INTF_TYPE, 1));
            lib.Close(rm);
        }

        [Fact]
        public void FindAndParseResources()
        {
            lib.OpenDefaultRM(out rm);
            // "?*INSTR" matches all five resources; the first is returned at once and FindNext
            // walks on from it.
            Assert.Equal(VI_SUCCESS, lib.FindRsrc(rm, "?*INSTR", out uint list, out uint count, out string first));
            Assert.Equal(5u, count);
            Assert.Equal("GPIB0::1::INSTR", first);
            Assert.Equal(VI_SUCCESS, lib.FindNext(list, out string second));
            Assert.Equal("ASRL1::INSTR", second);
            // A lowercase partial name is normalised to its canonical form, with board 0 and the
            // INSTR class added.
            Assert.Equal(VI_SUCCESS, lib.ParseRsrcEx(rm, "tcpip::localhost::inst0", out ushort type, out ushort num, out string cls, out string name, out string alias));
            Assert.Equal((6, 0, "INSTR", "TCPIP0::localhost::inst0::INSTR"), (type, num, cls, name));
            // No match gives VI_ERROR_RSRC_NFOUND and an empty first name.
            Assert.Equal(VI_ERROR_RSRC_NFOUND, lib.FindRsrc(rm, "GPIB7?*", out list, out count, out first));
            Assert.Equal("", first);
            lib.Close(rm);
        }

        [Fact]
        public void ErrorPathsGiveTheirStatus()
        {
            lib.OpenDefaultRM(out rm);
            // A well-formed name that is absent and a name that cannot be parsed give different
            // statuses.
            Assert.Equal(VI_ERROR_RSRC_NFOUND, lib.Open(rm, "GPIB0::9::INSTR", 0, 0, out uint none));
            Assert.Equal(unchecked((int)0xBFFF0012), lib.Open(rm, "NOTHING", 0, 0, out none));
            lib.Open(rm, "GPIB0::1::INSTR", 0, 0, out uint vi);
            // Nothing was written, so the read times out with empty data and a zero count.
            Assert.Equal(VI_ERROR_TMO, lib.Read(vi, out string data, 256, out uint count));
            Assert.Equal(("", 0u), (data, count));
            lib.StatusDesc(vi, VI_ERROR_TMO, out string text);
            Assert.StartsWith("VI_ERROR_TMO: Timeout expired", text);
            lib.Close(rm);
        }

        [Fact]
        public void AsyncAndFileIo()
        {
            uint vi = Open("USB0::0x1234::0x5678::SN0001::INSTR");
            // The read returns the written command echoed back with a newline appended: "MEAS?\n".
            Assert.Equal(VI_SUCCESS_SYNC, lib.WriteAsync(vi, "MEAS?", 5, out uint writeJob));
            Assert.Equal(VI_SUCCESS_SYNC, lib.ReadAsync(vi, out string data, 6, out uint readJob));
            Assert.Equal("MEAS?\n", data);
            Assert.NotEqual(writeJob, readJob);
            // With nothing left to read, this call returns VI_SUCCESS and a job that can still be
            // terminated; a second Terminate of the same job fails.
            Assert.Equal(VI_SUCCESS, lib.ReadAsync(vi, out data, 6, out uint pending));
            Assert.Equal(VI_SUCCESS, lib.Terminate(vi, 0, pending));
            Assert.Equal(unchecked((int)0xBFFF001C), lib.Terminate(vi, 0, pending));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "VOLT?");
            // WriteFromFile sends the file's five bytes.
            Assert.Equal(VI_SUCCESS, lib.WriteFromFile(vi, file, 100, out uint count));
            Assert.Equal(5u, count);
            Assert.Equal(VI_SUCCESS, lib.ReadToFile(vi, file, 100, out count));
            // ReadToFile replaces the file's contents with the echoed "VOLT?\n".
            Assert.Equal("VOLT?\n", File.ReadAllText(file));
            File.Delete(file);
            lib.Close(rm);
        }

        [Fact]
        public void DeviceControlAndLocks()
        {
            uint vi = Open("GPIB0::1::INSTR");
            lib.Write(vi, "*IDN?", 5, out uint n);
            // After a write the status byte reads 0x10; Clear resets it to 0.
            Assert.Equal(VI_SUCCESS, lib.ReadSTB(vi, out ushort stb));
            Assert.Equal(0x10, stb);
            Assert.Equal(VI_SUCCESS, lib.Clear(vi));
            lib.ReadSTB(vi, out stb);
            Assert.Equal(0, stb);
            Assert.Equal(VI_SUCCESS, lib.Flush(vi, 4));
            Assert.Equal(VI_SUCCESS, lib.AssertTrigger(vi, 0));
            Assert.Equal(VI_SUCCESS, lib.VisaLock(vi, 1, 0, null, null));
            Assert.Equal(VI_SUCCESS, lib.VisaUnlock(vi));
            lib.Close(rm);
        }

        [Fact]
        public void EventsAreQueuedOrHandled()
        {
            uint vi = Open("GPIB0::1::INSTR");
            // Mechanism 1 queues service-request events until they are waited on.
            Assert.Equal(VI_SUCCESS, lib.EnableEvent(vi, VI_EVENT_SERVICE_REQ, 1, 0));
            // With nothing queued, a zero-timeout wait returns VI_ERROR_TMO.
            Assert.Equal(VI_ERROR_TMO, lib.WaitOnEvent(vi, VI_EVENT_SERVICE_REQ, 0, out uint type, out uint context));
            lib.Write(vi, "*IDN?", 5, out uint n);
            // The write raises a service request, so the wait now succeeds; its event context is
            // then closed.
            Assert.Equal(VI_SUCCESS, lib.WaitOnEvent(vi, VI_EVENT_SERVICE_REQ, 100, out type, out context));
            Assert.Equal(VI_EVENT_SERVICE_REQ, type);
            Assert.Equal(VI_SUCCESS, lib.Close(context));
            lib.Write(vi, "*IDN?", 5, out n);
            Assert.Equal(VI_SUCCESS, lib.DiscardEvents(vi, VI_EVENT_SERVICE_REQ, 1));
            Assert.Equal(VI_SUCCESS, lib.DisableEvent(vi, VI_EVENT_SERVICE_REQ, 1));

            // Mechanism 2 delivers events to the installed handler, which carries the user value
            // 42.
            Assert.Equal(VI_SUCCESS, lib.InstallHandler(vi, VI_EVENT_SERVICE_REQ, IntPtr.Zero, 42));
            Assert.Equal(VI_SUCCESS, lib.EnableEvent(vi, VI_EVENT_SERVICE_REQ, 2, 0));
            lib.Write(vi, "*IDN?", 5, out n);
            // The handled event reports its session, its type, user value 42 and a nonzero
            // context.
            lib.GetEventReceived(out bool received, out uint eventVi, out type, out context, out uint user);
            Assert.True(received);
            Assert.Equal((vi, VI_EVENT_SERVICE_REQ, 42u), (eventVi, type, user));
            Assert.NotEqual(0u, context);
            lib.DisableEvent(vi, VI_EVENT_SERVICE_REQ, 2);
            Assert.Equal(VI_SUCCESS, lib.UnInstallHandler(vi, VI_EVENT_SERVICE_REQ, IntPtr.Zero, 42));
            lib.Close(rm);
        }

        [Fact]
        public void RegisterIoMapAndMemory()
        {
            uint vi = Open("VXI0::1::INSTR");
            Assert.Equal(VI_SUCCESS, lib.Out32(vi, 1, 0x40, 0xDEADBEEF));
            Assert.Equal(VI_SUCCESS, lib.In32(vi, 1, 0x40, out uint d));
            // Writing two values at 0x44 puts 7 at 0x44 and 8 at 0x48, so reading three from 0x40
            // returns the earlier 32-bit value followed by 7 and 8.
            Assert.Equal(VI_SUCCESS, lib.MoveOut32(vi, 1, 0x44, 2, new uint[] { 7, 8 }));
            Assert.Equal(VI_SUCCESS, lib.MoveIn32(vi, 1, 0x40, 3, out uint[] moved));
            Assert.Equal(new uint[] { 0xDEADBEEF, 7, 8 }, moved);
            Assert.Equal(VI_SUCCESS, lib.Move(vi, 1, 0x80, 4, 1, 0x90, 4, 1));
            Assert.Equal(VI_SUCCESS_SYNC, lib.MoveAsync(vi, 1, 0x10, 1, 1, 0x11, 1, 1, out uint job));
            // The address returned by MapAddress is the one Peek32 reads, before the window is
            // unmapped.
            Assert.Equal(VI_SUCCESS, lib.MapAddress(vi, 1, 0x40, 0x100, 0, IntPtr.Zero, out IntPtr address));
            Assert.Equal(VI_SUCCESS, lib.Peek32(vi, address, out d));
            Assert.Equal(VI_SUCCESS, lib.UnmapAddress(vi));
            Assert.Equal(VI_SUCCESS, lib.MemAlloc(vi, 64, out uint offset));
            Assert.Equal(VI_SUCCESS, lib.MemFree(vi, offset));
            lib.Close(rm);
        }

        [Fact]
        public void GpibVxiUsbAndTriggerControl()
        {
            // Open sets rm, so the VXI and USB sessions below are opened on the same manager.
            uint gpib = Open("GPIB0::1::INSTR");
            lib.Open(rm, "VXI0::1::INSTR", 0, 0, out uint vxi);
            lib.Open(rm, "USB0::0x1234::0x5678::SN0001::INSTR", 0, 0, out uint usb);
            Assert.Equal(VI_SUCCESS, lib.GpibControlREN(gpib, 1));
            Assert.Equal(VI_SUCCESS, lib.GpibControlATN(gpib, 1));
            Assert.Equal(VI_SUCCESS, lib.GpibSendIFC(gpib));
            // Both command bytes are reported sent.
            Assert.Equal(VI_SUCCESS, lib.GpibCommand(gpib, "?_", 2, out uint count));
            Assert.Equal(2u, count);
            Assert.Equal(VI_SUCCESS, lib.GpibPassControl(gpib, 2, 0xFFFF));
            // The query's response is the command's low 16 bits: 0x1234CAFE gives 0xCAFE.
            Assert.Equal(VI_SUCCESS, lib.VxiCommandQuery(vxi, 0x202, 0x1234CAFE, out uint response));
            Assert.Equal(0xCAFEu, response);
            Assert.Equal(VI_SUCCESS, lib.AssertUtilSignal(vxi, 1));
            Assert.Equal(VI_SUCCESS, lib.AssertIntrSignal(vxi, 0, 5));
            Assert.Equal(VI_SUCCESS, lib.MapTrigger(vxi, 0, 1, 0));
            Assert.Equal(VI_SUCCESS, lib.UnmapTrigger(vxi, 0, 1));
            Assert.Equal(VI_SUCCESS, lib.UsbControlOut(usb, 0x40, 1, 0, 0, 3, "abc"));
            // The in-transfer returns the three bytes sent earlier; only the first got characters
            // of the 8-byte buffer are compared.
            Assert.Equal(VI_SUCCESS, lib.UsbControlIn(usb, 0xC0, 1, 0, 0, 8, out string data, out ushort got));
            Assert.Equal("abc", data.Substring(0, got));
            lib.Close(rm);
        }
    }
}
