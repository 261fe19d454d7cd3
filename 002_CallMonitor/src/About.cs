/*
 * The about box: the program's name and version, read from its assembly, and an OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CallMonitor
{
	public class About : Form
	{
		public About()
		{
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			Label label = new Label();
			label.Text = name.Name + "\nVersion " + name.Version;
			label.Location = new Point(16, 16);
			label.Size = new Size(248, 40);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(96, 64);
			Controls.Add(label);
			Controls.Add(ok);
			AcceptButton = ok;
			Text = "About " + name.Name;
			ClientSize = new Size(280, 100);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
