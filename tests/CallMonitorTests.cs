/*
 * Drives the call monitor form on the test thread, feeding it rows either from real traced VISA
 * calls or through ExecuteCommand with text shaped as "duration command". Each test starts the
 * form with Start, uses the Ui helpers to press keys, call handlers or answer dialogs, and then
 * checks the list view, the clipboard, files or the preferences registry value. Rows keep time,
 * duration and command in columns 0, 1 and 2. Capture state runs through every test: copying and
 * the context menu items need capture stopped, and the stored StartCallMonitor value follows the
 * state.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CallMonitor;
using Microsoft.Win32;
using VISA64Interop;
using Xunit;

namespace Tests
{
    public class CallMonitorTests
    {
        /// <summary>
        /// One library instance for all tests; calls made through it are traced into the running
        /// monitor form.
        /// </summary>
        static readonly VISA64InteropLibrary visa = new VISA64InteropLibrary();

        /// <summary>
        /// The monitor as the program starts it, on a thread that runs forms.
        /// </summary>
        static CallMonitorForm Start()
        {
            // A Windows Forms context on the test thread lets work the form posts to its UI thread
            // be marshalled to this thread's message queue.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            CallMonitorForm form = new CallMonitorForm();
            // Show raises Load and creates the handles as the program's own start does; capture is
            // already on afterwards, as the first test's registry check shows.
            form.Show();
            return form;
        }

        /// <summary>
        /// Makes a VISA call that the VISA library traces, and lets the trace arrive.
        /// </summary>
        static void Call(CallMonitorForm form, string resource)
        {
            visa.OpenDefaultRM(out uint rm);
            visa.Open(rm, resource, 0, 0, out uint vi);
            // The trace reaches the form later than the call returns, so pump until some row's
            // command column names the resource.
            Ui.Pump(() => Commands(form).Any(c => c.Contains(resource)));
        }

        /// <summary>
        /// The command column (index 2) of every row, in list order.
        /// </summary>
        static string[] Commands(CallMonitorForm form) => form.listViewCallMonitor.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();


        /// <summary>
        /// Reads StartCallMonitor as a string, or null if the key or value is absent; the tests
        /// expect "1" while capturing and "0" once capture stops or the form is disposed.
        /// </summary>
        static string StartCallMonitor()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Zalrotor\\BeltaraVisa\\Preferences"))
                return key?.GetValue("StartCallMonitor") as string;
        }

        [Fact]
        public void TracedCallsAppearAsRowsWhileCapturing()
        {
            using (CallMonitorForm form = Start())
            {
                Assert.Equal("1", StartCallMonitor());
                Call(form, "GPIB0::3::INSTR");
                // The trailing space in "viOpen " skips viOpenDefaultRM rows, and Last takes the
                // newest viOpen row.
                ListViewItem row = form.listViewCallMonitor.Items.Cast<ListViewItem>().Last(i => i.SubItems[2].Text.StartsWith("viOpen "));
                // The time column ends in a space, two-digit seconds, a dot and three digits, such
                // as " 07.512".
                Assert.Matches(@" \d\d\.\d{3}$", row.Text);
                // Duration has six decimals, such as "0.000215".
                Assert.Matches(@"^\d+\.\d{6}$", row.SubItems[1].Text);
                // The command column shows the call with its arguments, the session handle as
                // eight upper-case hex digits, and the returned status; the open of this resource
                // is traced even though it returns the status the LanteNor tests see for a
                // resource that is not found.
                Assert.Matches(@"^viOpen \(0x[0-9A-F]{8}, ""GPIB0::3::INSTR"", 0, 0, 0x00000000\) = 0xBFFF0011$", row.SubItems[2].Text);
                Assert.Equal(SystemColors.WindowText, row.ForeColor);
            }
            // Disposing the form stores "0" again.
            Assert.Equal("0", StartCallMonitor());
        }

        [Fact]
        public void StoppedCaptureShowsNoRowsAndStartResumes()
        {
            using (CallMonitorForm form = Start())
            {
                // Stopping capture through the menu handler also stores "0".
                Ui.Call(form, "menuItemStopCapture_Click", form, EventArgs.Empty);
                Assert.Equal("0", StartCallMonitor());
                int rows = form.listViewCallMonitor.Items.Count;
                visa.OpenDefaultRM(out uint rm);
                visa.Open(rm, "GPIB0::4::INSTR", 0, 0, out uint vi);
                // An uncaptured call leaves no row to wait for, so pump for a fixed half second
                // before checking that the count is unchanged.
                DateTime until = DateTime.Now.AddMilliseconds(500);
                Ui.Pump(() => DateTime.Now > until);
                Assert.Equal(rows, form.listViewCallMonitor.Items.Count);
                // Starting again resumes tracing, and Call waits for the new row.
                Ui.Call(form, "menuItemStartCapture_Click", form, EventArgs.Empty);
                Call(form, "GPIB0::5::INSTR");
                Assert.Contains(Commands(form), c => c.Contains("GPIB0::5::INSTR"));
            }
        }

        [Fact]
        public void CopyAndClearFromMenusAndKeysOnlyWhileStopped()
        {
            using (CallMonitorForm form = Start())
            {
                // Drop the rows traced so far so the expected copies hold only the two rows added
                // below.
                form.listViewCallMonitor.Items.Clear();
                // The text before the first space becomes the duration: "0.1 viOpen (A)" gives
                // duration 0.1 and command "viOpen (A)".
                form.ExecuteCommand("0.1 viOpen (A)");
                form.ExecuteCommand("0.2 viClose (B)");
                // A known clipboard value shows whether Ctrl+A copied anything; while capturing it
                // does not.
                Clipboard.SetText("before");
                Ui.Key(form, Keys.Control | Keys.A);
                Assert.Equal("before", Clipboard.GetText());
                Ui.Call(form, "menuItemStopCapture_Click", form, EventArgs.Empty);
                // Expected copy of a row: each column's text followed by " \t ", then "\r\n"; the
                // second row ends " \t 0.2 \t viClose (B) \t \r\n".
                string[] rows = form.listViewCallMonitor.Items.Cast<ListViewItem>().Select(i => string.Concat(i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text + " \t ")) + "\r\n").ToArray();
                Ui.Key(form, Keys.Control | Keys.A);
                Assert.Equal(string.Concat(rows), Clipboard.GetText());
                // Ctrl+D copies only the command column, one line per row.
                Ui.Key(form, Keys.Control | Keys.D);
                Assert.Equal("viOpen (A)\r\nviClose (B)\r\n", Clipboard.GetText());
                form.listViewCallMonitor.Items[1].Selected = true;
                // Ctrl+S copies just the selected row, in the same format as Ctrl+A.
                Ui.Key(form, Keys.Control | Keys.S);
                Assert.Equal(rows[1], Clipboard.GetText());
                // The Copy menu copies every row even with a row selected.
                Ui.Call(form, "menuItemCopy_Click", form, EventArgs.Empty);
                Assert.Equal(string.Concat(rows), Clipboard.GetText());
                Ui.Call(form, "menuItemContextMenuCopyParameters_Click", form, EventArgs.Empty);
                Assert.Equal("viOpen (A)\r\nviClose (B)\r\n", Clipboard.GetText());
                // Delete empties the whole list, not only the selected row.
                Ui.Key(form, Keys.Delete);
                Assert.Empty(form.listViewCallMonitor.Items);
                // Add a row so the Clear menu has something to remove.
                form.ExecuteCommand("0.3 viRead (C)");
                Ui.Call(form, "menuItemClear_Click", form, EventArgs.Empty);
                Assert.Empty(form.listViewCallMonitor.Items);
            }
        }

        [Fact]
        public void ContextMenuOpensWithItsItemsEnabledOnlyWhileStopped()
        {
            using (CallMonitorForm form = Start())
            {
                form.ExecuteCommand("0.1 viOpen (A)");
                ContextMenu menu = form.listViewCallMonitor.ContextMenu;
                // Raises the menu's Popup as opening it would, then reads each of its four items'
                // Enabled state.
                bool[] Opened()
                {
                    Ui.Call(menu, "OnPopup", EventArgs.Empty);
                    return menu.MenuItems.Cast<MenuItem>().Select(i => i.Enabled).ToArray();
                }
                // While capturing, every item is disabled even though a row exists.
                Assert.Equal(new[] { false, false, false, false }, Opened());
                Ui.Call(form, "menuItemStopCapture_Click", form, EventArgs.Empty);
                form.listViewCallMonitor.Items[0].Selected = true;
                Assert.Equal(new[] { true, true, true, true }, Opened());
                Ui.Call(form, "menuItemStartCapture_Click", form, EventArgs.Empty);
                // Restarting capture disables them again although the row stays selected.
                Assert.Equal(new[] { false, false, false, false }, Opened());
            }
        }

        [Fact]
        public void RowLimitDropsTheOldestRowsAfterLoweringAndSorting()
        {
            using (CallMonitorForm form = Start())
            {
                // Stopped, so no traced calls add rows during the test.
                Ui.Call(form, "menuItemStopCapture_Click", form, EventArgs.Empty);
                form.listViewCallMonitor.Items.Clear();
                foreach (string call in new[] { "1 c", "2 a", "3 d", "4 b" })
                    form.ExecuteCommand(call);
                // Clicking column 2 sorts the rows by command text, ascending.
                Ui.Call(form.listViewCallMonitor, "listViewCallMonitor_ColumnClick", form.listViewCallMonitor, new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "a", "b", "c", "d" }, Commands(form));
                form.ExecuteCommand("5 e");
                // Adding f at a limit of three drops the oldest rows by arrival, not by sorted
                // place: arrival order is c, a, d, b, e, f, so c, a and d go and b, e, f remain;
                // the result is sorted because the list order after adding is not checked.
                form.MAX_ITEM_COUNT = 3;
                form.ExecuteCommand("6 f");
                Assert.Equal(new[] { "b", "e", "f" }, Commands(form).OrderBy(c => c));
                // Text with no space gives an empty duration, and at the limit the count stays
                // three.
                form.ExecuteCommand("viClose");
                Assert.Equal("", form.listViewCallMonitor.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "viClose").SubItems[1].Text);
                Assert.Equal(3, form.listViewCallMonitor.Items.Count);
            }
        }

        [Fact]
        public void SaveWritesTheRowsToTheChosenFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            using (CallMonitorForm form = Start())
            {
                Ui.Call(form, "menuItemStopCapture_Click", form, EventArgs.Empty);
                form.listViewCallMonitor.Items.Clear();
                form.ExecuteCommand("0.5 viWrite (X)");
                // CopyAll gives the text the saved file must match exactly.
                form.listViewCallMonitor.CopyAll(out string rows);
                // The next file dialog returns this path as if the user chose it.
                Ui.AnswerNextFileDialog(file);
                Ui.Call(form, "menuItemSave_Click", form, EventArgs.Empty);
                Assert.Equal(rows, File.ReadAllText(file));
            }
            File.Delete(file);
        }

        [Fact]
        public void PrintedPagesEndWithTheTextAndKeepEachLineWhole()
        {
            using (CallMonitorForm form = Start())
            using (Bitmap page = new Bitmap(400, 400))
            using (Graphics graphics = Graphics.FromImage(page))
            {
                // One Arial 10 line on this bitmap, used to size the page.
                float lineHeight = new Font("Arial", 10).GetHeight(graphics);
                // A page 300 wide and two lines tall, passed as both margin and page bounds.
                Rectangle margins = new Rectangle(0, 0, 300, (int)(lineHeight * 2));
                // Sets the text to print directly; its two lines, one ending "\r\n" and one "\n",
                // both fit, so no further page is asked for.
                Ui.Set(form, "m_strCallMonitorData", "one\r\ntwo\n");
                PrintPageEventArgs args = new PrintPageEventArgs(graphics, margins, margins, new PageSettings());
                Ui.Call(form, "PrintDocument_PrintPage", form, args);
                Assert.False(args.HasMorePages);
                // GetLine returns the text before the first line feed: "two\nrest" gives "two".
                Assert.Equal("two", (string)Ui.Call(form, "GetLine", "two\nrest", null));
            }
        }

        [Fact]
        public void LogToFileWritesEachRowToTheFileChosenInOptions()
        {
            string log = Path.GetTempFileName();
            using (CallMonitorForm form = Start())
            {
                // When Options next shows, turn logging on, set the log file and a list size of
                // 500, then press OK.
                Ui.OnNext("Options", options =>
                {
                    Ui.Field<CheckBox>(options, "checkBoxLogToFile").Checked = true;
                    Ui.Field<TextBox>(options, "textBoxLogFilePath").Text = log;
                    Ui.Field<TextBox>(options, "textBoxMaxListSize").Text = "500";
                    Ui.Call(options, "pictureBoxOK_Click", options, EventArgs.Empty);
                });
                Ui.Call(form, "menuItemOptions_Click", form, EventArgs.Empty);
                Assert.Equal((500, log), (form.MAX_ITEM_COUNT, form.m_strLogFilename));
                form.ExecuteCommand("0.7 viWrite (L)");
                // Each added row appends "Time: … Duration: … Command: …" to the log.
                Assert.Matches(@"^Time: .* Duration: 0\.7 Command: viWrite \(L\)$", File.ReadAllLines(log).Last());

                Ui.Call(form, "menuItemStopCapture_Click", form, EventArgs.Empty);
                // With capture stopped, Ctrl+L toggles logging: the first press turns it off, so
                // row M is not written, and the second turns it on, so row N is.
                Ui.Key(form, Keys.Control | Keys.L);
                form.ExecuteCommand("0.8 viRead (M)");
                Assert.DoesNotContain(File.ReadAllLines(log), l => l.Contains("viRead (M)"));
                Ui.Key(form, Keys.Control | Keys.L);
                form.ExecuteCommand("0.9 viRead (N)");
                Assert.Contains(File.ReadAllLines(log), l => l.Contains("viRead (N)"));
                // Close the log writer, if one was opened, before the file is deleted.
                form.fp?.Close();
            }
            File.Delete(log);
        }

        [Fact]
        public void OptionsColourCancelKeepsTheColour()
        {
            using (CallMonitorForm form = Start())
            using (Options options = new Options(form))
            {
                PictureBox swatch = Ui.Field<PictureBox>(options, "pictureBoxASCIIcolor");
                // The colour dialog runs in a form named DialogForm; closing it without OK leaves
                // the swatch at its default.
                Ui.OnNext("DialogForm", dialog => dialog.Close());
                Ui.Call(options, "pictureBoxASCIIcolor_Click", options, EventArgs.Empty);
                Assert.Equal(SystemColors.WindowText, swatch.BackColor);
                Ui.OnNext("DialogForm", dialog =>
                {
                    // The dialog form keeps the ColorDialog in its owner field; set a colour and
                    // invoke its OK handler as a click would.
                    ColorDialog colors = Ui.Field<ColorDialog>(dialog, "owner");
                    colors.Color = Color.Green;
                    Ui.Call(colors, "OnClickOkButton", colors, EventArgs.Empty);
                });
                Ui.Call(options, "pictureBoxASCIIcolor_Click", options, EventArgs.Empty);
                // OK in Options applies the swatch colour to rows added afterwards.
                Ui.Call(options, "pictureBoxOK_Click", options, EventArgs.Empty);
                form.ExecuteCommand("1 viClear (G)");
                Assert.Equal(swatch.BackColor, form.listViewCallMonitor.Items.Cast<ListViewItem>().Last().ForeColor);
                Assert.NotEqual(SystemColors.WindowText, swatch.BackColor);
            }
        }

        [Fact]
        public void HelpAndAboutShow()
        {
            string log = Path.GetTempFileName();
            // Help is expected to start the viewer named by MONO_HELP_VIEWER, after which this
            // file holds the request; the test waits until it has content.
            Environment.SetEnvironmentVariable("VISA_STUB_LOG", log);
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", Path.GetFullPath("../../../../stubs/bin/helpviewer"));
            using (CallMonitorForm form = Start())
            {
                Ui.Call(form, "menuItemHelp_Click", form, EventArgs.Empty);
                Ui.Pump(() => File.ReadAllText(log).Length > 0);
                Assert.Equal("help C:/VXIPNP/WinNT/BeltaraVISA/Bin/Call_Monitor.chm\n", File.ReadAllText(log));
                // When About next shows, close it and keep its first control's text in Ui.Shown.
                Ui.CloseNext("About", about => about.Controls[0].Text);
                Ui.Call(form, "menuItemAbout_Click", form, EventArgs.Empty);
                Assert.Equal("CallMonitor\nVersion 1.0.0.0", Ui.Shown);
            }
            File.Delete(log);
        }
    }
}
