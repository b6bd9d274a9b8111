namespace Zallavio.SearchEngine.Admin {
    using System.Collections;
    using Zallavio.SearchEngine.DataAccess;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A list box of content category names that selects the categories of the document it is handed.
    /// </summary>
    public class ContentListBox : ListBox {
        /// <summary>
        /// Kept apart from Items so the selection survives data binding, which rebuilds Items.
        /// </summary>
        private ArrayList selectedNames = new ArrayList();

        public ContentListBox() {
            this.SelectionMode = ListSelectionMode.Multiple;
        }

        public Zallavio.SearchEngine.Documents.Document DocRec {
            set {
                selectedNames.Clear();
                foreach(ContentCategoryRecord category in value.ContentCategories) {
                    selectedNames.Add(category.Name);
                }
                SelectNames();
            }
        }

        protected override void PerformDataBinding(IEnumerable dataSource) {
            base.PerformDataBinding(dataSource);
            // Binding replaced the items, so the selection is reapplied.
            SelectNames();
        }

        private void SelectNames() {
            foreach(ListItem item in this.Items) {
                // Item values must equal category names exactly, case included.
                item.Selected = selectedNames.Contains(item.Value);
            }
        }
    }
}
