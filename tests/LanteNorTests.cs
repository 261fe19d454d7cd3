/*
 * Exercises the VISA wrapper in LanteNor, whose calls report success as a bool and leave the last
 * status in Status, which StatusDesc turns into a name. Open gives a session, and Write, Read and
 * the typed GetAttribute and SetAttribute overloads act on it; FindResources needs no session.
 */
using System.Collections;
using LanteNor;
using Xunit;
using static LanteNor.TekVISADefs;

namespace Tests
{
    public class LanteNorTests
    {
        [Fact]
        public void OpenWriteAndReadTheAnswer()
        {
            VISA visa = new VISA();
            Assert.True(visa.Open("GPIB0::1::INSTR"));
            Assert.NotEqual(0u, visa.Session);
            Assert.True(visa.Write("*IDN?\n"));
            // With a buffer of 256 the whole reply comes back and count equals its length.
            Assert.True(visa.Read(256, out int count, out string data));
            Assert.Equal("VISA STAND-IN,GPIB0::1::INSTR,0,1.0\n", data);
            Assert.Equal(data.Length, count);
            Assert.True(visa.Write("*IDN?\n"));
            // A count of 5 returns only the first five characters.
            Assert.True(visa.Read(5, out count, out data));
            Assert.Equal("VISA ", data);
            // Closing twice and disposing after close do not throw.
            visa.Close();
            visa.Close();
            visa.Dispose();
        }

        [Fact]
        public void AttributesRoundTripForEachValueType()
        {
            VISA visa = new VISA();
            Assert.True(visa.Open("ASRL1::INSTR"));
            // Each value type has its own overload: the timeout is set as uint and read back as
            // int, the termination character read as byte.
            Assert.True(visa.SetAttribute(Attributes.VI_ATTR_TMO_VALUE, 3000u));
            Assert.True(visa.GetAttribute(Attributes.VI_ATTR_TMO_VALUE, out int timeout));
            Assert.Equal(3000, timeout);
            Assert.True(visa.SetAttribute(Attributes.VI_ATTR_TERMCHAR, 13));
            Assert.True(visa.GetAttribute(Attributes.VI_ATTR_TERMCHAR, out byte termChar));
            Assert.Equal(13, termChar);
            Assert.True(visa.SetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, (byte)1));
            Assert.True(visa.GetAttribute(Attributes.VI_ATTR_TERMCHAR_EN, out short enabled));
            Assert.Equal(1, enabled);
            // VI_ASRL_END_TERMCHAR reads back as 2 through the ushort overload.
            Assert.True(visa.SetAttribute(Attributes.VI_ATTR_ASRL_END_OUT, Definitions.VI_ASRL_END_TERMCHAR));
            Assert.True(visa.GetAttribute(Attributes.VI_ATTR_ASRL_END_OUT, out ushort endOut));
            Assert.Equal(2, endOut);
            Assert.True(visa.GetAttribute(Attributes.VI_ATTR_INTF_TYPE, out int intf));
            Assert.Equal((int)Definitions.VI_INTF_ASRL, intf);
            // String attributes take a buffer size; the resource name comes back as opened.
            Assert.True(visa.GetAttribute(Attributes.VI_ATTR_RSRC_NAME, 256, out string name));
            Assert.Equal("ASRL1::INSTR", name);
            visa.Dispose();
        }

        [Fact]
        public void FindResourcesListsTheStandInResources()
        {
            VISA visa = new VISA();
            // The pattern "?*" matches every resource, returned in this order.
            Assert.True(visa.FindResources("?*", out ArrayList resources));
            Assert.Equal(new[] { "GPIB0::1::INSTR", "ASRL1::INSTR", "TCPIP0::localhost::inst0::INSTR", "USB0::0x1234::0x5678::SN0001::INSTR", "VXI0::1::INSTR" }, resources.ToArray());
            visa.Dispose();
        }

        [Fact]
        public void FailuresReturnFalseAndTellWhy()
        {
            VISA visa = new VISA();
            // Setting an attribute before Open fails.
            Assert.False(visa.SetAttribute(Attributes.VI_ATTR_TMO_VALUE, 1000u));
            Assert.False(visa.Open("GPIB0::9::INSTR"));
            // A failed Open keeps its status for StatusDesc.
            Assert.Equal(unchecked((int)0xBFFF0011), visa.Status);
            Assert.StartsWith("VI_ERROR_RSRC_NFOUND", visa.StatusDesc(visa.Status));
            Assert.True(visa.Open("GPIB0::1::INSTR"));
            // Reading with no query written fails with a timeout.
            Assert.False(visa.Read(256, out int count, out string data));
            Assert.StartsWith("VI_ERROR_TMO", visa.StatusDesc(visa.Status));
            Assert.False(visa.SetAttribute(Attributes.VI_ATTR_INTF_TYPE, 1u));
            visa.Dispose();
            // A second Dispose does not throw.
            visa.Dispose();
        }
    }
}
