using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// One row of an editor table: the label and help on the left, the input control on the right.
    /// </summary>
    public abstract class ValueEditorBase : CompositeControl, IValueEditor
    {
        private readonly Label label = new Label();
        private readonly HelpPopUp help = new HelpPopUp();
        private readonly Label note = new Label();

        public event EventHandler Changed;

        protected ValueEditorBase(ConfigurationPropertyAttribute att)
        {
            if (att != null)
            {
                help.HelpText = att.HelpText;
                note.Text = att.Note;
            }
        }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public abstract object Value { get; set; }

        /// <summary>The control the value is typed or chosen in.</summary>
        protected abstract Control Input { get; }

        protected void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        protected override void CreateChildControls()
        {
            Controls.Add(label);
            Controls.Add(help);
            Input.ID = "value";
            Controls.Add(Input);
            Controls.Add(note);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            EnsureChildControls();
            writer.Write("<tr><td valign=\"top\">");
            label.RenderControl(writer);
            writer.Write(" ");
            help.RenderControl(writer);
            writer.Write("</td><td>");
            Input.RenderControl(writer);
            if (!string.IsNullOrEmpty(note.Text))
            {
                writer.Write("<br /><small>");
                note.RenderControl(writer);
                writer.Write("</small>");
            }
            writer.Write("</td></tr>");
        }

        protected UnableToParseException ParseError(string text, Type type, Exception inner)
        {
            return new UnableToParseException("The value '" + text + "' of '" + LabelText + "' is not a valid " + type.Name + ".", inner);
        }
    }
}
