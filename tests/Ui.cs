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

        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, ANY).GetValue(owner);

        public static object Call(object owner, string name, params object[] args) => owner.GetType().GetMethod(name, ANY).Invoke(owner, args);

        public static void Set(object owner, string name, object value) => owner.GetType().GetField(name, ANY).SetValue(owner, value);

        /// <summary>
        /// Closes the next message box that opens, and keeps the text it showed in Shown.
        /// </summary>
        public static string Shown;

        public static void DismissNextMessageBox()
        {
            Shown = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (box != null)
                {
                    Shown = Field<string>(box, "msgbox_text");
                    timer.Stop();
                    box.Close();
                }
            };
            timer.Start();
        }
    }
}
