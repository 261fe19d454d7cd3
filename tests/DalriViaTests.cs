/*
 * Checks two preference dialogs against the per-user preferences registry key: Preferences keeps
 * three check boxes as "0" or "1" strings and CLocalHelp keeps a language choice as its combo
 * index. Each dialog shows the stored values when constructed and writes them back when disposed,
 * which the tests see by reading the key after the using block ends. The static helpers clear, set
 * and read values in that key directly.
 */
using System.Reflection;
using System.Windows.Forms;
using DalriVia;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class DalriViaTests
    {
        const string KEY = "Software\\Zalrotor\\BeltaraVisa\\Preferences";

        /// <summary>
        /// CreateSubKey opens the key or makes it; false lets DeleteValue skip names that are
        /// absent.
        /// </summary>
        static void Clear(params string[] names)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
                foreach (string name in names)
                    key.DeleteValue(name, false);
        }

        static void Store(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
                key.SetValue(name, value);
        }

        /// <summary>
        /// Null when the key or the value is missing.
        /// </summary>
        static string Stored(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
                return key?.GetValue(name) as string;
        }

        /// <summary>
        /// Searches nested controls too; a name that matches nothing throws on the index.
        /// </summary>
        static T Control<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        [Fact]
        public void PreferencesStoresTheBoxesAndShowsThemAgain()
        {
            // With no values stored, the boxes start unchecked.
            Clear("ScanOnStartup", "DetailedStatus", "Popup");
            using (Preferences preferences = new Preferences())
                Assert.False(Control<CheckBox>(preferences, "strtUpcheckBox").Checked);
            Store("ScanOnStartup", "0");
            Store("Popup", "1");
            using (Preferences preferences = new Preferences())
            {
                Assert.True(Control<CheckBox>(preferences, "popUpCheckBox").Checked);
                Control<CheckBox>(preferences, "detStatuscheckBox").Checked = true;
                Control<CheckBox>(preferences, "popUpCheckBox").Checked = false;
            }
            // Disposal writes all three values: ScanOnStartup keeps "0", the checked
            // DetailedStatus becomes "1" and the cleared Popup "0".
            Assert.Equal(("0", "1", "0"), (Stored("ScanOnStartup"), Stored("DetailedStatus"), Stored("Popup")));
            using (Preferences preferences = new Preferences())
            {
                Assert.True(Control<CheckBox>(preferences, "detStatuscheckBox").Checked);
                Assert.False(Control<CheckBox>(preferences, "popUpCheckBox").Checked);
            }
        }

        [Fact]
        public void PreferencesTooltipComesFromTheMessageFile()
        {
            using (Preferences preferences = new Preferences())
            {
                CheckBox box = Control<CheckBox>(preferences, "popUpCheckBox");
                // The hover handler sets the box's tooltip text from the message file.
                typeof(Preferences).GetMethod("popUpCheckBox_MouseHover", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(preferences, new object[] { box, System.EventArgs.Empty });
                ToolTip tip = (ToolTip)typeof(Preferences).GetField("PrefToolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preferences);
                Assert.Equal("Show a popup message when an instrument is found or lost.", tip.GetToolTip(box));
            }
        }

        /// <summary>
        /// Presses and clicks whatever the form has at the centre of Done, as a mouse click reaches it.
        /// </summary>
        static void ClickDone(Form form)
        {
            form.Show();
            PictureBox done = Control<PictureBox>(form, "DonPrefPicBox");
            // Take whatever child sits at Done's centre, since another control may cover the
            // picture box there, and send it the press and click a mouse would.
            Control target = form.GetChildAtPoint(new System.Drawing.Point(done.Left + done.Width / 2, done.Top + done.Height / 2));
            Ui.Call(target, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, done.Width / 2, done.Height / 2, 0));
            Ui.Call(target, "OnClick", System.EventArgs.Empty);
            // The dialog closes itself after the click, so pump until it is disposed.
            Ui.Pump(() => form.IsDisposed);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void DoneClosesBothDialogs()
        {
            ClickDone(new Preferences());
            ClickDone(new CLocalHelp());
        }

        [Fact]
        public void LocalHelpStoresTheLanguageAndShowsItAgain()
        {
            Clear("VisaHelpLanguage");
            using (CLocalHelp help = new CLocalHelp())
            {
                ComboBox languages = Control<ComboBox>(help, "comboBox1");
                // With no stored language, the first of the four entries is chosen.
                Assert.Equal(0, languages.SelectedIndex);
                Assert.Equal(4, languages.Items.Count);
                languages.SelectedIndex = 2;
            }
            // The index is stored as a string.
            Assert.Equal("2", Stored("VisaHelpLanguage"));
            using (CLocalHelp help = new CLocalHelp())
                Assert.Equal(2, Control<ComboBox>(help, "comboBox1").SelectedIndex);
        }
    }
}
