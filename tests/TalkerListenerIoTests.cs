/*
 * Drives the main form through its private click handlers, reached by reflection through Ui, and
 * checks the call-monitor rows, error code and session attributes that each action leaves behind.
 * Each test opens the form on one resource with Ui.OpenTalkerListener and disposes it at the end
 * of a using block; the exit test disposes it by hand. Rows flattens the monitor into text
 * columns, and Send can fill the command box before invoking a handler, so the handler sees the
 * typed command. As the assertions read them, column 1 holds the elapsed time, column 2 where the
 * call came from, column 3 its data and column 4 the call name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TalkerListener;
using Xunit;
using static LanteNor.TekVISADefs;

namespace Tests
{
    public class TalkerListenerIoTests
    {
        /// <summary>
        /// Returns one string array per monitor item, with subitem texts in column order, so tests
        /// can index r[4] for the call name and r[3] for its data.
        /// </summary>
        static string[][] Rows(TalkerListenerForm form) =>
            form.listViewCallMonitor.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();


        /// <summary>
        /// Fills textBoxCommand only when command is non-null, so read, update and reset clicks
        /// reuse whatever text is already there; the handler is then invoked with the form as
        /// sender and empty event args, as a real click would be.
        /// </summary>
        static void Send(TalkerListenerForm form, string handler, string command = null)
        {
            if (command != null)
                Ui.Field<TextBox>(form, "textBoxCommand").Text = command;
            Ui.Call(form, handler, form, EventArgs.Empty);
        }

        [Fact]
        public void QueryOpensTheSessionAndShowsEachCall()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            {
                // The first query on a fresh form opens the session itself, so one click yields
                // three rows: open, write and read.
                Send(form, "pictureBoxQuery_Click", "*IDN?");
                string[][] rows = Rows(form);
                Assert.Equal(new[] { "Open Session", "Write", "Read" }, rows.Select(r => r[4]));
                // Open is attributed to VISA, the write to this machine and the read to the
                // instrument's resource name.
                Assert.Equal(new[] { "VISA", Environment.MachineName, "GPIB0::1::INSTR" }, rows.Select(r => r[2]));
                // The read row carries the reply verbatim, trailing newline included.
                Assert.Equal("VISA STAND-IN,GPIB0::1::INSTR,0,1.0\n", rows[2][3]);
                // Every elapsed time is seconds with exactly four decimals, for example "0.0123s".
                Assert.All(rows, r => Assert.Matches(@"^\d+\.\d{4}s$", r[1]));
                // A successful exchange leaves the shared static error code at zero.
                Assert.Equal(0, CTalkerListenerDefines.s_nErrorCode);
            }
        }

        [Fact]
        public void ReadWithNothingPendingShowsTheTimeoutInRed()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            {
                // Starts at -1 so the assertion can tell a draw that saw the error code apart from
                // no draw at all.
                int nDrawn = -1;
                // Captures the static error code at the moment the status bar paints, so the test
                // checks that the code is already set when the status bar redraws.
                Ui.Field<StatusBar>(form, "statusBar").DrawItem += (sender, e) => nDrawn = CTalkerListenerDefines.s_nErrorCode;
                // Nothing has been written, so the read has no reply pending and times out.
                Send(form, "pictureBoxRead_Click");
                // The status bar drew with the same code the form still holds after the handler
                // returns.
                Assert.Equal(11, nDrawn);
                // The error row is the last one appended.
                ListViewItem row = form.listViewCallMonitor.Items.Cast<ListViewItem>().Last();
                Assert.Equal("Error-Read", row.SubItems[4].Text);
                Assert.StartsWith("VI_ERROR_TMO", row.SubItems[3].Text);
                // Error rows are coloured red.
                Assert.Equal(Color.Red, row.ForeColor);
                Assert.Equal(11, CTalkerListenerDefines.s_nErrorCode);
            }
        }

        [Fact]
        public void HexAndAsciiAddsTheHexRow()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            {
                // Choosing hex-and-ASCII display makes each write add a second row holding the
                // command's bytes in hex.
                Ui.Field<RadioButton>(form, "buttonHexASCII").PerformClick();
                Send(form, "pictureBoxWrite_Click", "*RST");
                string[][] rows = Rows(form);
                // Skip(1) drops the open-session row; "*RST" is 2A 52 53 54 in ASCII, each byte
                // followed by a space, the last one included.
                Assert.Equal(new[] { "*RST", "2A 52 53 54 " }, rows.Skip(1).Select(r => r[3]));
            }
        }

        [Fact]
        public void UpdateKeepsTheSelectedRowAndResetReopensIt()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            {
                // The write opens a session on GPIB0 first, giving rows 0 and 1.
                Send(form, "pictureBoxWrite_Click", "*RST");
                form.listViewInstrumentList.SelectResource("ASRL1::INSTR");
                Send(form, "pictureBoxUpdate_Click");
                // Update keeps the user's selection and adds no monitor rows, which is why rows 2
                // and 3 below come from the reset.
                Assert.Equal("ASRL1::INSTR", form.listViewInstrumentList.SelectedItems[0].Text);
                // Reset closes the old session, then opens a session on the resource now selected.
                Send(form, "pictureBoxReset_Click");
                Assert.Equal(new[] { "Close Session", "GPIB0::1::INSTR" }, new[] { Rows(form)[2][4], Rows(form)[2][3] });
                Assert.Equal(new[] { "Open Session", "ASRL1::INSTR" }, new[] { Rows(form)[3][4], Rows(form)[3][3] });
            }
        }

        [Fact]
        public void SessionReopensWhenTheResourceChangesAndSerialSettingsAreRestored()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("ASRL1::INSTR"))
            {
                // A carriage-return terminator is written to the next session opened: TERMCHAR 13
                // with TERMCHAR_EN on.
                form.m_strTermCharOption = "\r";
                Send(form, "pictureBoxWrite_Click", "*RST");
                Assert.Equal(13, form.m_objInstrument.GetUint08VisaAttribute(Attributes.VI_ATTR_TERMCHAR));
                Assert.True(form.m_objInstrument.GetboolVisaAttribute(Attributes.VI_ATTR_TERMCHAR_EN));
                // Closing the session restores the serial defaults: a termination character of 10
                // with termination disabled.
                form.listViewInstrumentList.SessionClose();
                Assert.Equal(10, form.m_objInstrument.GetUint08VisaAttribute(Attributes.VI_ATTR_TERMCHAR));
                Assert.False(form.m_objInstrument.GetboolVisaAttribute(Attributes.VI_ATTR_TERMCHAR_EN));

                // The session is closed and the box still holds "*RST", so this write reopens the
                // same resource.
                Send(form, "pictureBoxWrite_Click");
                form.listViewInstrumentList.SelectResource("GPIB0::1::INSTR");
                // A write after the selection changed closes the ASRL1 session and opens one on
                // GPIB0 before writing.
                Send(form, "pictureBoxWrite_Click", "*CLS");
                Assert.Equal(new[] { "Open Session ASRL1::INSTR", "Write *RST", "Close Session ASRL1::INSTR", "Open Session ASRL1::INSTR", "Write *RST", "Close Session ASRL1::INSTR", "Open Session GPIB0::1::INSTR", "Write *CLS" },
                    Rows(form).Select(r => r[4] + " " + r[3]));
            }
        }

        [Fact]
        public void OptionsKeepOrDiscardTheirValuesAndApplyAtTheNextOpen()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            {
                // Set beforehand so the dialog has a known colour to load into its swatch.
                form.m_objHexColorOption = Color.Green;
                using (COptions options = new COptions(form))
                {
                    Ui.Call(options, "Options_Load", options, EventArgs.Empty);
                    Ui.Field<TextBox>(options, "textBoxTimeout").Text = "3";
                    Ui.Field<RadioButton>(options, "radioButtonCR").Checked = true;
                    Ui.Field<TextBox>(options, "textBoxMaxListSize").Text = "50";
                    PictureBox swatch = Ui.Field<PictureBox>(options, "pictureBoxHEXcolor");
                    Color before = swatch.BackColor;
                    // The colour dialog is modal, so a timer is armed first to close it without a
                    // choice being made.
                    Ui.OnNext("DialogForm", dialog => dialog.Close());
                    Ui.Call(options, "pictureBoxHEXcolor_Click", options, EventArgs.Empty);
                    // Closing the colour dialog without picking a colour leaves the swatch as it
                    // was.
                    Assert.Equal(before, swatch.BackColor);
                    // Cancel discards every edit: the terminator stays "\n" and the list size
                    // stays 1024.
                    Ui.Call(options, "pictureBoxCancel_Click", options, EventArgs.Empty);
                    Assert.Equal(DialogResult.Cancel, options.DialogResult);
                }
                Assert.Equal(("\n", (ushort)1024), (form.m_strTermCharOption, form.MAX_ITEM_COUNT));

                using (COptions options = new COptions(form))
                {
                    Ui.Call(options, "Options_Load", options, EventArgs.Empty);
                    Ui.Field<TextBox>(options, "textBoxTimeout").Text = "3";
                    Ui.Field<RadioButton>(options, "radioButtonCR").Checked = true;
                    Ui.Field<TextBox>(options, "textBoxMaxListSize").Text = "50";
                    Message message = new Message();
                    // Enter routed through ProcessCmdKey accepts the dialog just as OK does.
                    Ui.Call(options, "ProcessCmdKey", message, Keys.Enter);
                    Assert.Equal(DialogResult.OK, options.DialogResult);
                }
                Assert.Equal(("3", "\r", (ushort)50), (form.m_strTimeoutOption, form.m_strTermCharOption, form.MAX_ITEM_COUNT));
                Send(form, "pictureBoxWrite_Click", "*RST");
                // The timeout option is entered in seconds and reaches the session in milliseconds
                // at the next open: 3 becomes 3000.
                Assert.Equal(3000u, form.m_objInstrument.GetUint32VisaAttribute(Attributes.VI_ATTR_TMO_VALUE));
            }
        }

        [Fact]
        public void OptionsRefuseAListSizeOutOfRange()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            using (COptions options = new COptions(form))
            {
                Ui.Call(options, "Options_Load", options, EventArgs.Empty);
                // "0" lies outside the accepted list size range.
                Ui.Field<TextBox>(options, "textBoxMaxListSize").Text = "0";
                // The message box is modal, so the timer that dismisses it is armed before OK is
                // clicked.
                Ui.DismissNextMessageBox();
                Ui.Call(options, "pictureBoxOK_Click", options, EventArgs.Empty);
                Assert.Contains("Not a Valid List Size", Ui.Shown);
                // The dialog stays open with no result, and the form keeps its old list size.
                Assert.Equal(DialogResult.None, options.DialogResult);
                Assert.Equal(1024, form.MAX_ITEM_COUNT);
            }
        }

        [Fact]
        public void AttributeExplorerGetsAndSetsAndKeepsReadOnlyOnesFixed()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR"))
            {
                // The write opens a session so the explorer has one to query.
                Send(form, "pictureBoxWrite_Click", "*RST");
                using (AttributeExplorer explorer = new AttributeExplorer(form))
                {
                    // Loading preselects VI_ATTR_TMO_VALUE.
                    Ui.Call(explorer, "AttributeExplorer_Load", explorer, EventArgs.Empty);
                    ComboBox attribute = Ui.Field<ComboBox>(explorer, "ComboBoxAttribute");
                    Assert.Equal("VI_ATTR_TMO_VALUE", attribute.Text);
                    Ui.Call(explorer, "pictureBoxGetAttribute_Click", explorer, EventArgs.Empty);
                    Assert.Equal("10000", Ui.Field<TextBox>(explorer, "textBoxGetAttribute").Text);
                    // Set then get round-trips the new timeout through the session.
                    Ui.Field<TextBox>(explorer, "textBoxNewAttributeValue").Text = "4000";
                    Ui.Call(explorer, "pictureBoxSetAttribute_Click", explorer, EventArgs.Empty);
                    Ui.Call(explorer, "pictureBoxGetAttribute_Click", explorer, EventArgs.Empty);
                    Assert.Equal("4000", Ui.Field<TextBox>(explorer, "textBoxGetAttribute").Text);

                    // Assigning SelectedItem raises the selection change that decides whether the
                    // set button is enabled.
                    attribute.SelectedItem = "VI_ATTR_RSRC_NAME";
                    Ui.Call(explorer, "pictureBoxGetAttribute_Click", explorer, EventArgs.Empty);
                    Assert.Equal("GPIB0::1::INSTR", Ui.Field<TextBox>(explorer, "textBoxGetAttribute").Text);
                    foreach (string readOnly in new[] { "VI_ATTR_RSRC_MANF_ID", "VI_ATTR_GPIB_ATN_STATE", "VI_ATTR_GPIB_RECV_CIC_STATE" })
                    {
                        attribute.SelectedItem = readOnly;
                        Assert.False(Ui.Field<PictureBox>(explorer, "pictureBoxSetAttribute").Enabled, readOnly);
                    }
                    attribute.SelectedItem = "VI_ATTR_RSRC_MANF_ID";
                    Ui.Call(explorer, "pictureBoxGetAttribute_Click", explorer, EventArgs.Empty);
                    // This attribute's value is shown in hex, followed by " Hex".
                    Assert.Equal("FFF Hex", Ui.Field<TextBox>(explorer, "textBoxGetAttribute").Text);
                }
            }
        }

        [Fact]
        public void ExitClosesTheSessionAlsoWhileALoopRuns()
        {
            // Not in a using block, because the form must outlive the close attempt until the loop
            // thread ends; it is disposed by hand at the end.
            TalkerListenerForm form = Ui.OpenTalkerListener("GPIB0::1::INSTR");
            Send(form, "pictureBoxWrite_Click", "*RST");
            Assert.True(form.treeViewCommandHistory.Loop());
            // Loop starts a poller thread; pumping waits up to ten seconds for its looping flag.
            Ui.Pump(() => form.treeViewCommandHistory.m_bLooping);
            CancelEventArgs closing = new CancelEventArgs();
            // Called as the form's closing handler with a fresh CancelEventArgs.
            Ui.Call(form, "FormCloseCleanup", form, closing);
            // The handler cancels this close while the loop thread runs; once the thread ends, the
            // session object is released, as the null instrument shows.
            Assert.True(closing.Cancel);
            Ui.Pump(() => !form.treeViewCommandHistory.m_pollerThread.IsAlive);
            Assert.False(form.treeViewCommandHistory.m_pollerThread.IsAlive);
            Assert.Null(form.m_objInstrument);
            form.Dispose();
        }
    }
}
