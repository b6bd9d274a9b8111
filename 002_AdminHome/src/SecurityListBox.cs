namespace Zallavio.SearchEngine.Admin {
    using System.Collections;
    using Zallavio.SearchEngine.DataAccess;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A list box of security group names that selects the security groups of the document it is handed.
    /// </summary>
    public class SecurityListBox : ListBox {
        private ArrayList selectedNames = new ArrayList();

        public SecurityListBox() {
            // Multiple selection, because a document can belong to several security groups.
            this.SelectionMode = ListSelectionMode.Multiple;
        }

        /// <summary>
        /// Can be set before the items are bound. The names are kept and applied again after data
        /// binding.
        /// </summary>
        public Zallavio.SearchEngine.Documents.Document DocRec {
            set {
                selectedNames.Clear();
                foreach(SecurityGroupRecord group in value.SecurityGroups) {
                    selectedNames.Add(group.Name);
                }
                SelectNames();
            }
        }

        protected override void PerformDataBinding(IEnumerable dataSource) {
            base.PerformDataBinding(dataSource);
            // Binding replaces the items, so the selection is reapplied to the new ones.
            SelectNames();
        }

        private void SelectNames() {
            foreach(ListItem item in this.Items) {
                // Matches on item Value, which is the item's Text when no value was given.
                item.Selected = selectedNames.Contains(item.Value);
            }
        }
    }
}
