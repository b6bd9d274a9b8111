namespace Zallavio.SearchEngine.Web.ConfigurationEditor
{
    using System;

    public interface IValueEditor
    {
        string LabelText { get; set; }

        object Value { get; set; }

        event EventHandler Changed;
    }
}
