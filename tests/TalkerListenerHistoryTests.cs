/*
 * Exercises the command history tree on the TalkerListener form, which records written commands as
 * nodes and can send them again. Commands reach it as the user would, by filling the command box
 * and clicking Write, or directly through AddCommandToCommandHistory, and Sent reads the writes
 * back from the form's call list. Script nodes, whose children are commands and DELAY lines, are
 * run, stepped, looped on a poller thread, saved and reopened, while keys, drag and drop and the
 * menus edit the tree.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TalkerListener;
using Xunit;

namespace Tests
{
    public class TalkerListenerHistoryTests
    {

        /// <summary>
        /// Sends the command as a click on Write does, which also adds it to the history.
        /// </summary>
        static void Write(TalkerListenerForm form, string command)
        {
            Ui.Field<TextBox>(form, "textBoxCommand").Text = command;
            Ui.Call(form, "pictureBoxWrite_Click", form, EventArgs.Empty);
        }

        static string[] Top(TalkerListenerForm form) => form.treeViewCommandHistory.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>
        /// Commands written so far: rows whose column 4 reads "Write", taking column 3.
        /// </summary>
        static string[] Sent(TalkerListenerForm form) =>
            form.listViewCallMonitor.Items.Cast<ListViewItem>().Where(i => i.SubItems[4].Text == "Write").Select(i => i.SubItems[3].Text).ToArray();


        [Fact]
        public void WrittenCommandsAreAddedInsertedAndNotRepeated()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                CCommandHistory history = form.treeViewCommandHistory;
                Write(form, "*IDN?");
                Write(form, "*RST");
                Assert.Equal(new[] { "*IDN?", "*RST" }, Top(form));
                history.SelectedNode = history.Nodes[0];
                // Selecting a node puts its command back in the command box.
                Assert.Equal("*IDN?", Ui.Field<TextBox>(form, "textBoxCommand").Text);
                // With *IDN? selected, *CLS is inserted after it, and the repeated *RST adds no
                // second node.
                Write(form, "*CLS");
                Write(form, "*RST");
                Assert.Equal(new[] { "*IDN?", "*CLS", "*RST" }, Top(form));
                history.SelectedNode = history.Nodes[2];
                // Double-clicking sends the selected node's command again.
                Ui.Call(form, "treeViewCommandHistory_DoubleClick", history, EventArgs.Empty);
                Assert.Equal("*RST", Sent(form).Last());
                // After a right-button press on Query, Return in the command box sends the text as
                // a write.
                Ui.Call(form, "pictureBoxQuery_MouseDown", form, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
                Ui.Field<TextBox>(form, "textBoxCommand").Text = "*OPC";
                Ui.Call(form, "textBoxCommand_KeyUp", form, new KeyEventArgs(Keys.Return));
                Assert.Equal("*OPC", Sent(form).Last());
            }
        }

        [Fact]
        public void ClipboardKeysCutCopyPasteAndClear()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                CCommandHistory history = form.treeViewCommandHistory;
                Write(form, "A");
                Write(form, "B");
                history.SelectedNode = history.Nodes[0];
                // Ctrl+C copies the selected command; Ctrl+X copies and removes it.
                Ui.Key(history, Keys.Control | Keys.C);
                Assert.Equal("A", Clipboard.GetText());
                Ui.Key(history, Keys.Control | Keys.X);
                Assert.Equal(new[] { "B" }, Top(form));
                history.SelectedNode = history.Nodes[0];
                // Ctrl+V pastes after the selected node, so A follows B.
                Ui.Key(history, Keys.Control | Keys.V);
                Assert.Equal(new[] { "B", "A" }, Top(form));
                Ui.Key(history, Keys.Delete);
                Assert.Single(history.Nodes);
            }
        }

        [Fact]
        public void DragMovesTheDraggedNodeAndADropOnEmptySpaceDoesNothing()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                CCommandHistory history = form.treeViewCommandHistory;
                Write(form, "A");
                Write(form, "B");
                Write(form, "C");
                history.SelectedNode = history.Nodes[2];
                // Drop coordinates are in screen space, so a point just inside A's bounds is
                // converted from client space.
                Point target = history.PointToScreen(history.Nodes[0].Bounds.Location + new Size(2, 2));
                // Dropping onto A moves the selected node C ahead of it.
                history.HandleCommandHistoryDragDrop(new DragEventArgs(new DataObject(DataFormats.Text, "C"), 0, target.X, target.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(new[] { "C", "A", "B" }, Top(form));
                // A point near the bottom, below all three nodes, hits no node, so the drop
                // changes nothing.
                Point empty = history.PointToScreen(new Point(5, history.Height - 5));
                history.HandleCommandHistoryDragDrop(new DragEventArgs(new DataObject(DataFormats.Text, "B"), 0, empty.X, empty.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(new[] { "C", "A", "B" }, Top(form));
            }
        }

        [Fact]
        public void RunAndSingleStepWaitOnDelaysAndSendNone()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                CCommandHistory history = form.treeViewCommandHistory;
                // Added without sending, so only the run below sends anything.
                foreach (string command in new[] { "*IDN?", "DELAY 0.2", "DELAY 0.1", "*RST", "DELAY 0.15" })
                    history.AddCommandToCommandHistory(command);
                history.SelectedNode = history.Nodes[0];
                Stopwatch watch = Stopwatch.StartNew();
                // Runs from the selected node to the end, waiting on each DELAY line for its
                // seconds: 0.2 + 0.1 + 0.15 = 0.45 s, hence the 400 ms floor; DELAY lines are
                // never sent.
                history.RunScript();
                Assert.True(watch.ElapsedMilliseconds >= 400);
                Assert.Equal(new[] { "*IDN?", "*RST" }, Sent(form));

                history.SelectedNode = history.Nodes[0];
                // Three steps from the first node send one more command, *RST, and no DELAY line.
                history.SingleStep();
                history.SingleStep();
                history.SingleStep();
                Assert.Equal(new[] { "*IDN?", "*RST", "*RST" }, Sent(form));
            }
        }

        [Fact]
        public void LoopStartsStopsCountsAndStartsAgain()
        {
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                CCommandHistory history = form.treeViewCommandHistory;
                history.AddCommandToCommandHistory("*IDN?");
                history.AddCommandToCommandHistory("DELAY 0.05");
                // A script node is named " <<ScriptN>>", with its commands as children.
                TreeNode script = new TreeNode(" <<Script0>>");
                script.Nodes.Add("*RST");
                script.Nodes.Add("DELAY 0.05");
                history.AddCommandToCommandHistory(script);
                history.SelectedNode = script;
                // Loop starts the selected script on a new poller thread and returns true.
                Assert.True(history.Loop());
                System.Threading.Thread first = history.m_pollerThread;
                Ui.Pump(() => Sent(form).Length >= 2);
                // Further calls while it runs keep the same thread, and after the third call it
                // finishes.
                history.Loop();
                history.Loop();
                Assert.Same(first, history.m_pollerThread);
                history.Loop();
                Ui.Pump(() => !first.IsAlive);
                Assert.False(first.IsAlive);
                // Only the script's *RST was sent: *IDN? sits outside it and DELAY lines are not
                // sent.
                Assert.All(Sent(form), s => Assert.Equal("*RST", s));
                Assert.Matches(@"Looping,N = \d+;", Ui.Field<TextBox>(form, "textBoxLoopCount").Text);
                // Once stopped, Loop starts a fresh thread; the next call ends it so no thread
                // outlives the test.
                Assert.True(history.Loop());
                Assert.NotSame(first, history.m_pollerThread);
                history.Loop();
                Ui.Pump(() => !history.m_pollerThread.IsAlive);
            }
        }

        [Fact]
        public void SavedScriptOpensAsTheSameScript()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                CCommandHistory history = form.treeViewCommandHistory;
                TreeNode script = new TreeNode(" <<Script7>>");
                script.Nodes.Add("*RST");
                script.Nodes.Add("DELAY 1");
                history.AddCommandToCommandHistory(script);
                history.SelectedNode = script;
                Ui.AnswerNextFileDialog(file);
                Ui.Call(form, "menuItemSaveScript_Click", form, EventArgs.Empty);
                // Read-only, so opening must not need write access to the file.
                File.SetAttributes(file, FileAttributes.ReadOnly);
                history.Nodes.Clear();
                Ui.AnswerNextFileDialog(file);
                Ui.Call(form, "menuItemOpen_Click", form, EventArgs.Empty);
                TreeNode opened = history.Nodes[0];
                Assert.Equal(" <<Script7>>", opened.Text);
                // The reopened node has the same name and children in the same order.
                Assert.Equal(new[] { "*RST", "DELAY 1" }, opened.Nodes.Cast<TreeNode>().Select(n => n.Text));

                File.SetAttributes(file, FileAttributes.Normal);
                // A bare command without a script header is not loaded: the tree keeps its one
                // node and the error code becomes 4.
                File.WriteAllText(file, "*RST\r\n");
                Ui.AnswerNextFileDialog(file);
                Ui.Call(form, "menuItemOpen_Click", form, EventArgs.Empty);
                Assert.Single(history.Nodes);
                Assert.Equal(4, CTalkerListenerDefines.s_nErrorCode);
            }
            File.Delete(file);
        }

        [Fact]
        public void NewScriptStartsNotepad()
        {
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("VISA_STUB_LOG", log);
            // Puts that folder first on the search path, with ':' between entries, so the editor
            // that New starts is found there and the log shows notepad was started.
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath("../../../../stubs/bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            using (TalkerListenerForm form = Ui.OpenTalkerListener())
            {
                Ui.Call(form, "menuItemNew_Click", form, EventArgs.Empty);
                Ui.Pump(() => File.ReadAllText(log).Length > 0);
                Assert.StartsWith("notepad", File.ReadAllText(log));
            }
            File.Delete(log);
        }
    }
}
