using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Reaches the forms' own controls and handlers, which are private to them.
    /// </summary>
    static class Ui
    {
        const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static FieldInfo FieldOf(object owner, string name)
        {
            for (System.Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, ANY | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field;
            }
            return null;
        }

        public static T Field<T>(object owner, string name) => (T)FieldOf(owner, name).GetValue(owner);

        public static object Call(object owner, string name, params object[] args) => owner.GetType().GetMethod(name, ANY).Invoke(owner, args);

        public static void Key(Control control, Keys keys)
        {
            Message message = new Message();
            Call(control, "ProcessCmdKey", message, keys);
        }

        /// <summary>
        /// TalkerListener as the program shows it: the instrument list has its selection once shown.
        /// </summary>
        public static TalkerListener.TalkerListenerForm OpenTalkerListener(string resource = "GPIB0::1::INSTR")
        {
            TalkerListener.TalkerListenerForm form = new TalkerListener.TalkerListenerForm(resource);
            form.Show();
            return form;
        }

        public static void Set(object owner, string name, object value) => FieldOf(owner, name).SetValue(owner, value);

        /// <summary>
        /// Closes the next message box that opens, and keeps the text it showed in Shown.
        /// </summary>
        public static string Shown;

        /// <summary>
        /// Answers the next file dialog that opens with the given file name, as a user would type it.
        /// </summary>
        public static void AnswerNextFileDialog(string fileName)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
                if (form != null)
                {
                    timer.Stop();
                    object dialog = Field<object>(form, "owner");
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                    Field<Button>(dialog, "openSaveButton").PerformClick();
                }
            };
            timer.Start();
        }

        public static void DismissNextMessageBox() => CloseNext("MessageBoxForm", box => Field<string>(box, "msgbox_text"));

        /// <summary>
        /// Closes the next form of the given type name that opens; Shown keeps what describe tells of it.
        /// </summary>
        public static void CloseNext(string typeName, System.Func<Form, string> describe) => OnNext(typeName, box =>
        {
            Shown = describe(box);
            box.Close();
        });

        /// <summary>
        /// Acts on the next form of the given type name that opens, as a user would on a dialog.
        /// </summary>
        public static void OnNext(string typeName, System.Action<Form> act)
        {
            Shown = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName);
                if (box != null)
                {
                    timer.Stop();
                    act(box);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Runs the form's message loop until done or ten seconds have passed.
        /// </summary>
        public static void Pump(System.Func<bool> done)
        {
            System.DateTime until = System.DateTime.Now.AddSeconds(10);
            while (!done() && System.DateTime.Now < until)
                Application.DoEvents();
        }
    }
}
