/*
 * A settings dialog that reads the "VisaHelpLanguage" preference through CRemoteAPI, shows it as
 * one of four combo-box entries and writes the chosen index back whenever the selection changes.
 * The constructor builds the controls first, then selects the entry matching the stored value.
 * Clicking either the label or the picture box closes the dialog, and pressing the left button on
 * them first shows the pressed image.
 */
namespace DalriVia
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using TekVRAPI;

    public class CLocalHelp : Form
    {
        /// <summary>
        /// Index of the pressed-button image in imageListForButtons, which has two images, 0 and 1.
        /// </summary>
        private static int LANG_BUTTON_DOWN = 1;
        private IContainer components;
        private ComboBox comboBox1;
        private PictureBox DonPrefPicBox;
        private ImageList imageListForButtons;
        public string localHelp = "0";
        private Label SCDoneLabel;
        private CRemoteAPI remAPI = new CRemoteAPI();

        public CLocalHelp()
        {
            this.InitializeComponent();
            this.AutoScaleBaseSize = new Size(5, 13);
            // Must follow InitializeComponent, since it needs the four combo items and the wired
            // change handler.
            this.setComboControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void DonPrefPicBox_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void DonPrefPicBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.DonPrefPicBox.Enabled && (e.Button == MouseButtons.Left))
            {
                this.DonPrefPicBox.Image = this.imageListForButtons.Images[LANG_BUTTON_DOWN];
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(CLocalHelp));
            this.SCDoneLabel = new Label();
            this.DonPrefPicBox = new PictureBox();
            this.comboBox1 = new ComboBox();
            this.imageListForButtons = new ImageList(this.components);
            ((ISupportInitialize) this.DonPrefPicBox).BeginInit();
            this.SuspendLayout();
            manager.ApplyResources(this.SCDoneLabel, "SCDoneLabel");
            this.SCDoneLabel.BackColor = Color.Transparent;
            this.SCDoneLabel.ForeColor = Color.White;
            this.SCDoneLabel.Name = "SCDoneLabel";
            this.SCDoneLabel.Click += new EventHandler(this.DonPrefPicBox_Click);
            this.SCDoneLabel.MouseDown += new MouseEventHandler(this.DonPrefPicBox_MouseDown);
            this.DonPrefPicBox.BackColor = Color.Transparent;
            manager.ApplyResources(this.DonPrefPicBox, "DonPrefPicBox");
            this.DonPrefPicBox.Name = "DonPrefPicBox";
            this.DonPrefPicBox.TabStop = false;
            this.DonPrefPicBox.Click += new EventHandler(this.DonPrefPicBox_Click);
            this.DonPrefPicBox.MouseDown += new MouseEventHandler(this.DonPrefPicBox_MouseDown);
            this.comboBox1.BackColor = Color.AliceBlue;
            this.comboBox1.DisplayMember = "(none)";
            this.comboBox1.DropDownWidth = 140;
            manager.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Items.AddRange(new object[] { manager.GetString("comboBox1.Items"), manager.GetString("comboBox1.Items1"), manager.GetString("comboBox1.Items2"), manager.GetString("comboBox1.Items3") });
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.imageListForButtons.ImageStream = (ImageListStreamer) manager.GetObject("imageListForButtons.ImageStream");
            this.imageListForButtons.TransparentColor = Color.Transparent;
            this.imageListForButtons.Images.SetKeyName(0, "");
            this.imageListForButtons.Images.SetKeyName(1, "");
            this.AutoScaleMode = AutoScaleMode.None;
            manager.ApplyResources(this, "$this");
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.SCDoneLabel);
            this.Controls.Add(this.DonPrefPicBox);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "CLocalHelp";
            this.ShowInTaskbar = false;
            ((ISupportInitialize) this.DonPrefPicBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void setComboControl()
        {
            // The out argument replaces the "0" field default with whatever value the preference
            // call returns.
            this.remAPI.TekVGetPreferences("VisaHelpLanguage", out this.localHelp);
            switch (this.localHelp)
            {
                case "0":
                    this.comboBox1.SelectedItem = this.comboBox1.Items[0];
                    return;
                case "1":
                    this.comboBox1.SelectedItem = this.comboBox1.Items[1];
                    return;
                case "2":
                    this.comboBox1.SelectedItem = this.comboBox1.Items[2];
                    return;
                case "3":
                    this.comboBox1.SelectedItem = this.comboBox1.Items[3];
                    return;
            }
            // Any other stored value falls back to the first entry, and the change handler then
            // saves "0".
            this.comboBox1.SelectedItem = this.comboBox1.Items[0];
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the zero-based position as text, so the third entry saves "2", matching the
            // cases in setComboControl.
            this.remAPI.TekVSetPreferences("VisaHelpLanguage", this.comboBox1.SelectedIndex.ToString());
        }
    }
}
