/*
 * Exercises the call monitor's clipboard keys, sorting, clearing, size limit and printing, plus
 * the help and about menus, again through private members reached by Ui. Query types a command and
 * clicks the query handler; on a fresh form the first query adds open, write and read rows, and
 * later queries add only write and read rows. Data reads column 3 of each row in displayed order.
 * The help test sets two environment variables so each help request is logged to a temporary file,
 * then compares the logged lines.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TalkerListener;
using Xunit;

namespace Tests
{
    public class TalkerListenerMonitorTests
    {

        static void Query(TalkerListenerForm form, string command)
        {
            Ui.Field<TextBox>(form, "textBoxCommand").Text = command;
            Ui.Call(form, "pictureBoxQuery_Click", form, EventArgs.Empty);
        }

        /// <summary>
        /// Column 3 is the data column; the order is the monitor's current display order.
        /// </summary>
        static string[] Data(TalkerListenerForm form) => form.listViewCallMonitor.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text).ToArray();


        [Fact]
        public void CopyKeysAndEditMenuPutTheRowsOnTheClipboard()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                Query(form, "*IDN?");
                CCallMonitor monitor = form.listViewCallMonitor;
                // Expected copy format: each subitem text followed by " \t ", and each row ending
                // in CRLF.
                string[] rows = monitor.Items.Cast<ListViewItem>().Select(i => string.Concat(i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text + " \t ")) + "\r\n").ToArray();
                Ui.Key(monitor, Keys.Control | Keys.A);
                Assert.Equal(string.Concat(rows), Clipboard.GetText());
                // Ctrl+D copies only the data column, one row per line; the reply keeps its own
                // "\n" before the added CRLF.
                Ui.Key(monitor, Keys.Control | Keys.D);
                Assert.Equal("GPIB0::1::INSTR\r\n*IDN?\r\nVISA STAND-IN,GPIB0::1::INSTR,0,1.0\n\r\n", Clipboard.GetText());
                // Ctrl+C copies just the data of the current selection, here the written command.
                Ui.Key(monitor, Keys.Control | Keys.C);
                Assert.Equal("*IDN?\r\n", Clipboard.GetText());
                monitor.Items[2].Selected = true;
                // Ctrl+S copies whole selected rows in the Ctrl+A format; with row 2 selected it
                // gives exactly rows[2].
                Ui.Key(monitor, Keys.Control | Keys.S);
                Assert.Equal(rows[2], Clipboard.GetText());
                // The edit menu's copy puts the data column on the clipboard, as Ctrl+D does.
                Ui.Call(form, "menuItemCopyCommandData_Click", form, EventArgs.Empty);
                Assert.StartsWith("GPIB0::1::INSTR\r\n*IDN?", Clipboard.GetText());
            }
        }

        [Fact]
        public void ClearIsRefusedWhileALoopRunsAndColumnClickSorts()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                Query(form, "*IDN?");
                CCallMonitor monitor = form.listViewCallMonitor;
                // Clicking column 3 sorts by data: "*IDN?" comes before "GPIB0…" because '*' sorts
                // before letters.
                Ui.Call(monitor, "listViewCallMonitor_ColumnClick", monitor, new ColumnClickEventArgs(3));
                Assert.Equal(new[] { "*IDN?", "GPIB0::1::INSTR", "VISA STAND-IN,GPIB0::1::INSTR,0,1.0\n" }, Data(form));
                // Delete is ignored while the history is looping, so all three rows stay.
                form.treeViewCommandHistory.m_bLooping = true;
                Ui.Key(monitor, Keys.Delete);
                Assert.Equal(3, monitor.Items.Count);
                form.treeViewCommandHistory.m_bLooping = false;
                // Once looping stops, the clear menu empties the monitor.
                Ui.Call(form, "menuItemClear_Click", form, EventArgs.Empty);
                Assert.Empty(monitor.Items);
            }
        }

        [Fact]
        public void ListSizeKeepsTheNewestRowsAfterItWasLowered()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                Query(form, "A?");
                Query(form, "B?");
                // Lowered after five rows exist: open, A? write, A? read, B? write, B? read.
                form.MAX_ITEM_COUNT = 3;
                Query(form, "C?");
                // The C? query makes seven rows; only the newest three survive: B?'s reply, the C?
                // write and C?'s reply.
                Assert.Equal(new[] { "B?\n", "C?", "C?\n" }, Data(form));
                Assert.Matches(@" \d\d\.\d{3}$", form.listViewCallMonitor.Items[0].Text);
                // After sorting by data, eviction still follows age rather than position: the A?
                // query pushes out "B?\n" and "C?", leaving "C?\n", "A?" and "A?\n", compared here
                // in ordinal order.
                Ui.Call(form.listViewCallMonitor, "listViewCallMonitor_ColumnClick", form.listViewCallMonitor, new ColumnClickEventArgs(3));
                Query(form, "A?");
                Assert.Equal(new[] { "A?", "A?\n", "C?\n" }, Data(form).OrderBy(d => d, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void PrintPagesCarryEveryLineWhole()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            using (Bitmap page = new Bitmap(400, 400))
            using (Graphics graphics = Graphics.FromImage(page))
            {
                float lineHeight = new Font("Arial", 10).GetHeight(graphics);
                // A page 2.5 line heights tall fits two whole lines but not three.
                Rectangle margins = new Rectangle(0, 0, 300, (int)(lineHeight * 2.5));
                string[] lines = { "first\r", "reply\n", "last\r" };
                // The joined text is "first\r\nreply\n\nlast\r\n", so the lines end in different
                // ways.
                Ui.Set(form, "m_strCallMonitorData", string.Join("\n", lines) + "\n");
                string[] printed = lines.Select(l => l.TrimEnd('\r', '\n')).ToArray();
                // GetLine returns text up to the first CR or LF: "first\r\nx" gives "first".
                Assert.Equal(("reply", "first"), ((string)Ui.Call(form, "GetLine", "reply\nx", null), (string)Ui.Call(form, "GetLine", "first\r\nx", null)));

                PrintPageEventArgs first = new PrintPageEventArgs(graphics, margins, margins, new PageSettings());
                // The first page prints the lines that fit, sets HasMorePages and leaves only
                // "last\r\n" for the next page.
                Ui.Call(form, "PrintDocument_PrintPage", form, first);
                Assert.True(first.HasMorePages);
                Assert.Equal("last\r\n", Ui.Field<string>(form, "m_strCallMonitorData"));
                PrintPageEventArgs second = new PrintPageEventArgs(graphics, margins, margins, new PageSettings());
                Ui.Call(form, "PrintDocument_PrintPage", form, second);
                Assert.False(second.HasMorePages);

                Ui.Set(form, "m_strCallMonitorData", "one\r\ntwo\r\n");
                Rectangle twoLines = new Rectangle(0, 0, 300, (int)(lineHeight * 2));
                PrintPageEventArgs full = new PrintPageEventArgs(graphics, twoLines, twoLines, new PageSettings());
                Ui.Call(form, "PrintDocument_PrintPage", form, full);
                // Exactly two line heights hold both lines, so no extra page is requested.
                Assert.False(full.HasMorePages);
            }
        }

        [Fact]
        public void HelpReachesTheViewerWithFileAndTopicAndAboutShows()
        {
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("VISA_STUB_LOG", log);
            // The help viewer path resolves relative to the test output folder.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", Path.GetFullPath("../../../../stubs/bin/helpviewer"));
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            using (COptions options = new COptions(form))
            {
                Ui.Call(form, "menuItemHelp_Click", form, EventArgs.Empty);
                Ui.Call(form, "menuItemCustomerSupport_Click", form, EventArgs.Empty);
                Ui.Call(form, "menuItemLoop_Click", form, EventArgs.Empty);
                Ui.Call(options, "COptions_HelpRequested", options, new HelpEventArgs(Point.Empty));
                // Help is launched separately and the log may fill later, so the test pumps until
                // four lines exist, up to ten seconds.
                Ui.Pump(() => File.ReadAllLines(log).Length == 4);
                // Compared unordered, since the launches may log in any order; the options dialog
                // asks for its topic by relative file name.
                Assert.Equal(new[] {
                    "help C:/VXIPNP/WinNT/TekVISA/Bin/TalkerListener.chm",
                    "help C:/VXIPNP/WinNT/TekVISA/Bin/TalkerListener.chm::/Introduction/Contacting_Zalrotor.htm",
                    "help C:/VXIPNP/WinNT/TekVISA/Bin/TalkerListener.chm::/How_To/Run,_Single_Step,_or_Loop_a_Command.htm",
                    "help TalkerListener.chm::/Operating_Basics/Talker_Listener_Options.htm" }.OrderBy(l => l), File.ReadAllLines(log).OrderBy(l => l));

                // The about box is modal, so a timer closes it and keeps its first control's text.
                Ui.CloseNext("CAboutForm", about => about.Controls[0].Text);
                Ui.Call(form, "menuItemAbout_Click", form, EventArgs.Empty);
                Assert.Equal("TalkerListener\nVersion 1.0.0.0", Ui.Shown);
            }
            File.Delete(log);
        }
    }
}
