using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.DeleteSource;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.EditSource;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.RefreshSourceContent;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    /// <summary>
    /// Texts of the content tabs. The context-menu texts of the sources list are the texts of the options
    /// they stand for, so that the tab's option handler recognises them.
    /// </summary>
    internal static class Strings
    {
        // Indexed sources: the all-sources item and the context menus of the sources list
        internal static string AllSources { get { return AllIndexableSourceRecords.DefaultLocationName; } }
        internal static string SettingsTitle { get { return EditSourceCommand.Text; } }
        internal static string SourceAdvancedSettings { get { return RefreshSourceContentCommand.Text; } }
        internal static string ExportSource { get { return DeleteSourceCommand.Text; } }
        internal static string ExportAll { get { return ResourceDecoding.ResourceCipher.GetString(47190); } }

        // Document security groups
        internal const string TAB_DOCUMENT_SECURITY_GROUPS = "Document Security Groups";
        internal const string ASSIGNER_ITEM = Zallavio.SearchEngine.DataAccess.SecurityGroupRecord.EveryoneGroupName;
        internal const string SECURITY_GROUP_NAME_HEADER = "Security group";
        internal const string SECURITY_GROUP_TAG_HEADER = "Tag";
        internal const string SECURITY_GROUP_DELETE_MESSAGE = "Documents are assigned to this security group. Remove the group from those documents and delete it?";
        internal const string SECURITY_GROUP_DELETE_MESSAGE_TITLE = "Delete security group";
        internal const string SECURITY_GROUP_INACTIVE_MESSAGE = "This security group is inactive: it cannot be assigned to documents.";
        internal const string SECURITY_GROUP_INACTIVE_MESSAGE_TITLE = "Inactive security group";
        internal const string BLANK_SECURITY_GROUP_FULL_NAME_DIALOG_TEXT = "Please enter a name for the security group.";
        internal const string BLANK_SECURITY_GROUP_FULL_NAME_DIALOG_TITLE = "Name required";
        internal const string TAG_EXISTS_DIALOG_TEXT = "A security group with this name already exists. Please choose another name.";
        internal const string TAG_EXISTS_DIALOG_TITLE = "Name already used";
        internal const string AUTO_ASSIGN_FINISHED = "Security groups were assigned automatically.";
    }
}
