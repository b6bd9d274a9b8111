/*
 * Copies each editor's current value by reflection into the configuration property that keys it in
 * the hashtable.
 */
using System.Collections;
using System.Reflection;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor
{
    public class ValueEditorConvertor
    {
        public static void ConvertSetToConfiguration(Hashtable valueEditorSet, Configuration configuration)
        {
            foreach (PropertyInfo info in valueEditorSet.Keys)
            {
                IValueEditor editor = valueEditorSet[info] as IValueEditor;
                // A value that isn't an IValueEditor yields null here.
                info.SetValue(configuration, editor.Value, null);
            }
        }
    }
}
