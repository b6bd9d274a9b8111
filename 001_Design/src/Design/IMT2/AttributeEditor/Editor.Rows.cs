using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    public partial class Editor
    {
        /// <summary>
        /// The name of the grid column that holds an item's name (the column providers name it so).
        /// </summary>
        internal const string ATTR_NAME = "Name";

        /// <summary>
        /// The first row holds the default item (ID 1): its name is shown greyed and cannot be edited.
        /// </summary>
        private void dataGridViewAttributes_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // RowIndex is the first row of the added batch. With an empty list, row 0 is the new
            // row, which must stay editable. The Contains check covers a grid that has no columns
            // yet.
            if (e.RowIndex == 0 && dataGridViewAttributes.Columns.Contains(ATTR_NAME) && !dataGridViewAttributes.Rows[0].IsNewRow)
            {
                DataGridViewCell nameCell = dataGridViewAttributes.Rows[0].Cells[ATTR_NAME];
                nameCell.ReadOnly = true;
                nameCell.Style.ForeColor = Color.Gray;
            }
        }
    }
}
