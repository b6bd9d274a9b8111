using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace SourceImport
{
    partial class GUIToolLauncher
    {
        /// <summary>
        /// What the presenter is started for: importing a new source, editing the selected one, or refreshing its content.
        /// </summary>
        public enum EditMode
        {
            New,
            EditSource,
            RefreshContent
        }

        /// <summary>
        /// The mode the source editor form opens in: a new source can be set and imported, an edited source
        /// is saved, and a source whose content is refreshed is shown read only and imported again.
        /// </summary>
        private SourceEditorSettings.EditMode FormMode
        {
            get
            {
                // Mode and FormMode are separate enums, so each launcher mode is mapped here.
                if (Mode == EditMode.EditSource)
                    return SourceEditorSettings.EditMode.Edit;
                if (Mode == EditMode.RefreshContent)
                    return SourceEditorSettings.EditMode.View;
                // New, and any value not matched above, opens the form for adding.
                return SourceEditorSettings.EditMode.Add;
            }
        }

        /// <summary>
        /// This is true once an import finished while the editor was open, whether or not the
        /// source was saved.
        /// </summary>
        public bool IsCompleted()
        {
            return IsImported;
        }
    }
}
