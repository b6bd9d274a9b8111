/*
 * A panel that lists LinkLabel commands from top to bottom. Assigning Commands replaces the links
 * shown, colours each one, and sets its width to the panel's width. A click on any link raises
 * OptionSelected with that link's text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    [ToolboxItem(false)]
    public class OptionsPanel : UserControl
    {
        private LinkLabel[] _commands;

        private IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1;

        public OptionsPanel()
        {
            InitializeComponent();
        }

        public LinkLabel[] Commands
        {
            get
            {
                return _commands;
            }
            set
            {
                this._commands = value;
                // Links from the previous assignment are removed first. Assigning null leaves the
                // panel empty.
                flowLayoutPanel1.Controls.Clear();
                if (_commands != null)
                {

                    foreach (LinkLabel command in _commands)
                    {
                        command.LinkColor = Color.FromArgb(56, 100, 166);
                        // The handler is removed before it is added, so a link that is assigned
                        // again keeps exactly one subscription and one click raises one event.
                        command.LinkClicked -= new LinkLabelLinkClickedEventHandler(command_LinkClicked);
                        command.LinkClicked += new LinkLabelLinkClickedEventHandler(command_LinkClicked);
                        // The width is taken when the commands are assigned, and nothing here
                        // updates it when the panel resizes later.
                        command.Width = flowLayoutPanel1.Width;
                        flowLayoutPanel1.Controls.Add(command);
                    }
                }
            }
        }

        void command_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (OptionSelected != null)
            {
                // Only the link's Text reaches handlers, so two commands with the same text cannot
                // be told apart.
                OptionSelected(this,new OptionSelectedEventArgs((sender as LinkLabel).Text));
            }
        }
        public event OptionSelectedEventHandler OptionSelected;
        public delegate void OptionSelectedEventHandler(object sender, OptionSelectedEventArgs e);
        public class OptionSelectedEventArgs : EventArgs
        {
            public string SelectedOption;
            public OptionSelectedEventArgs(string selectedOption)
            {
                this.SelectedOption = selectedOption;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.BackColor = Color.White;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new Point(3, 3);
            this.flowLayoutPanel1.Margin = new Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new Padding(5);
            this.flowLayoutPanel1.Size = new Size(180, 207);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(165, 195, 223);
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(186, 213);
            this.panel1.TabIndex = 1;
            // 
            // OptionsPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(165, 195, 223);
            this.Controls.Add(this.panel1);
            this.Font = new Font(this.Font.FontFamily, 8.25F);
            this.Name = "OptionsPanel";
            this.Size = new Size(186, 213);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
