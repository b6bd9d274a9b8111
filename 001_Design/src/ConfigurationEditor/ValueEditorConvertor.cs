using System.Collections;
using System.Reflection;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor
{
    public class ValueEditorConvertor
    {
        public static void ConvertSetToConfiguration(Hashtable iValueEditorSet, Configuration configuration)
        {
            foreach (PropertyInfo info in iValueEditorSet.Keys)
            {
                IValueEditor editor = iValueEditorSet[info] as IValueEditor;
                info.SetValue(configuration, editor.Value, null);
            }
        }
    }
}
