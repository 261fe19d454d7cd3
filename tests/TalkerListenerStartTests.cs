/*
 * Checks the instrument list the main form builds when it is constructed, before it is shown, and
 * that a resource passed to the constructor becomes the selection once the form is shown.
 */
using System.Linq;
using System.Windows.Forms;
using TalkerListener;
using Xunit;

namespace Tests
{
    public class TalkerListenerStartTests
    {
        [Fact]
        public void InstrumentListHoldsTheResourcesWithTheirIcons()
        {
            using (TalkerListenerForm form = new TalkerListenerForm())
            {
                ListViewItem[] items = form.listViewInstrumentList.Items.Cast<ListViewItem>().ToArray();
                // Resources appear in the order the lookup returns them.
                Assert.Equal(new[] { "GPIB0::1::INSTR", "ASRL1::INSTR", "TCPIP0::localhost::inst0::INSTR", "USB0::0x1234::0x5678::SN0001::INSTR", "VXI0::1::INSTR" }, items.Select(i => i.Text));
                // Each interface gets its own icon; ASRL1 takes index 0 although it is second in
                // the list.
                Assert.Equal(new[] { 1, 0, 2, 3, 4 }, items.Select(i => i.ImageIndex));
                // Without an argument, the first resource starts selected.
                Assert.True(items[0].Selected);
            }
        }

        [Fact]
        public void ArgumentPreselectsTheResource()
        {
            using (TalkerListenerForm form = new TalkerListenerForm("USB0::0x1234::0x5678::SN0001::INSTR"))
            {
                // The preselection takes effect only after the form is shown.
                form.Show();
                Assert.Equal(new[] { "USB0::0x1234::0x5678::SN0001::INSTR" }, form.listViewInstrumentList.SelectedItems.Cast<ListViewItem>().Select(i => i.Text));
                // The preselected resource is also the only one drawn in red.
                Assert.Equal(new[] { "USB0::0x1234::0x5678::SN0001::INSTR" }, form.listViewInstrumentList.Items.Cast<ListViewItem>().Where(i => i.BackColor == System.Drawing.Color.Red).Select(i => i.Text));
            }
        }
    }
}
