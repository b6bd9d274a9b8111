/*
 * A one-row strip that edits which security group a record belongs to. LoadGroups binds the combo
 * box to a copy of the given groups without the Everyone group, and keeps that copy in step with
 * the source list through ListChanged. SetRecord shows the current record's name and turns
 * Unassign on or off. The buttons only raise AssignRequested or UnassignRequested; the host then
 * calls GetSelectedGroup and GetSelectedRecord to decide what to change. Call LoadGroups and
 * SetRecord before the buttons are used.
 */
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups
{
    using global::CategoryEditing;
    using global::Zallavio.SearchEngine.DataAccess;
    using global::Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    [ToolboxItem(false)]
    public class SecurityGroupAssigner : UserControl
    {
        /// <summary>
        /// Backing delegates for the custom event accessors at the end of the class.
        /// </summary>
        private EventHandler assignRequestedHandler;
        private EventHandler unassignRequestedHandler;
        /// <summary>
        /// Filtered copy bound to the combo box; it is rebuilt on each LoadGroups call.
        /// </summary>
        private BindingList<CategoryItem> lstUsers;
        /// <summary>
        /// The unfiltered source list; ListChanged indexes refer to positions in this list.
        /// </summary>
        private BindingList<CategoryItem> allAndEveryoneUsers;
        private SecurityGroupRecord currentSecurityGroup;
        private IContainer components;
        private Button btnAssignSelected;
        private Label lblAssignTo;
        internal ComboBox groupComboBox;
        private Label lblAssigneeNamed;
        private Button btnUnassignSelf;
        private Button btnStatus;
        private Panel pnlAssigned;
        private Panel pnlStatus;
        private Panel pnlAssign;

        public SecurityGroupAssigner()
        {
            InitializeComponent();
        }

        private void btnAssignSelected_Click(object sender, EventArgs e)
        {
            // With no subscribers, clicking does nothing.
            if (assignRequestedHandler != null)
                assignRequestedHandler(this, EventArgs.Empty);
        }

        internal CategoryItem GetSelectedGroup()
        {
            // With no ValueMember set, SelectedValue is the bound item itself, so this is null
            // only when nothing is selected.
            return groupComboBox.SelectedValue as CategoryItem;
        }

        internal SecurityGroupRecord GetSelectedRecord()
        {
            return this.currentSecurityGroup;
        }

        internal void LoadGroups(BindingList<CategoryItem> users)
        {
            lstUsers = new BindingList<CategoryItem>();
            foreach (CategoryItem l in users)
            {
                if (l.Name != SecurityGroupRecord.EveryoneGroupName)
                {
                    lstUsers.Add(l);
                }
            }

            allAndEveryoneUsers = users;
            // Later changes to the source list are mirrored into the filtered copy by
            // Users_ListChanged.
            users.ListChanged += Users_ListChanged;

            groupComboBox.DataSource = lstUsers;
            btnAssignSelected.Enabled = lstUsers.Count != 0;
        }

        private void Users_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // A new item is appended to the end of the filtered list, not at its matching
                // position, and its name is not checked.
                lstUsers.Add(allAndEveryoneUsers[e.NewIndex]);
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                // A removal is applied only for this event-args type, and one position lower: for
                // example, NewIndex 3 removes filtered entry 2 when the list holds more than 2
                // items.
                if (e is ListChangedEventArgsItemDeleted<CategoryItem> &&
                    e.NewIndex - 1 < lstUsers.Count)
                    lstUsers.RemoveAt(e.NewIndex - 1);
            }
            // This runs after every change, so Assign is disabled whenever no assignable group
            // remains.
            btnAssignSelected.Enabled = lstUsers.Count != 0;
        }

        internal void SetRecord(SecurityGroupRecord rec)
        {
            currentSecurityGroup = rec;
            // rec must not be null, because its Name is read here.
            lblAssigneeNamed.Text = "Assigned to: " + rec.Name;
            // Unassign is disabled when the record carries the default group's name.
            btnUnassignSelf.Enabled = rec.Name != SecurityGroupRecord.CreateDefaultSecurityGroupRecord().Name;
        }

        private void btnUnassignSelf_Click(object sender, EventArgs e)
        {
            if (unassignRequestedHandler != null)
                unassignRequestedHandler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnAssignSelected = new Button();
            this.lblAssignTo = new Label();
            this.groupComboBox = new ComboBox();
            this.lblAssigneeNamed = new Label();
            this.btnUnassignSelf = new Button();
            this.btnStatus = new Button();
            this.pnlAssigned = new Panel();
            this.pnlStatus = new Panel();
            this.pnlAssign = new Panel();
            this.pnlAssigned.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            this.pnlAssign.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAssignSelected
            // 
            this.btnAssignSelected.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.btnAssignSelected.Location = new Point(3, 4);
            this.btnAssignSelected.Name = "btnAssignSelected";
            this.btnAssignSelected.Size = new Size(161, 23);
            this.btnAssignSelected.TabIndex = 1;
            this.btnAssignSelected.Text = "Assign Selected";
            this.btnAssignSelected.UseVisualStyleBackColor = true;
            this.btnAssignSelected.Click += new EventHandler(this.btnAssignSelected_Click);
            // 
            // lblAssignTo
            // 
            this.lblAssignTo.AutoSize = true;
            this.lblAssignTo.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.lblAssignTo.Location = new Point(170, 9);
            this.lblAssignTo.Name = "lblAssignTo";
            this.lblAssignTo.Size = new Size(21, 13);
            this.lblAssignTo.TabIndex = 2;
            this.lblAssignTo.Text = "to:";
            // 
            // groupComboBox
            // 
            this.groupComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.groupComboBox.FlatStyle = FlatStyle.System;
            this.groupComboBox.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.groupComboBox.FormattingEnabled = true;
            this.groupComboBox.Location = new Point(197, 6);
            this.groupComboBox.Name = "groupComboBox";
            this.groupComboBox.Size = new Size(154, 21);
            this.groupComboBox.TabIndex = 3;
            // 
            // lblAssigneeNamed
            // 
            this.lblAssigneeNamed.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblAssigneeNamed.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.lblAssigneeNamed.Location = new Point(201, 8);
            this.lblAssigneeNamed.Name = "lblAssigneeNamed";
            this.lblAssigneeNamed.Size = new Size(172, 13);
            this.lblAssigneeNamed.TabIndex = 5;
            this.lblAssigneeNamed.Text = "Assigned to: ";
            // 
            // btnUnassignSelf
            // 
            this.btnUnassignSelf.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnUnassignSelf.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.btnUnassignSelf.Location = new Point(4, 3);
            this.btnUnassignSelf.Name = "btnUnassignSelf";
            this.btnUnassignSelf.Size = new Size(191, 23);
            this.btnUnassignSelf.TabIndex = 4;
            this.btnUnassignSelf.Text = "Unassign";
            this.btnUnassignSelf.UseVisualStyleBackColor = true;
            this.btnUnassignSelf.Click += new EventHandler(this.btnUnassignSelf_Click);
            // 
            // btnStatus
            // 
            this.btnStatus.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.btnStatus.Location = new Point(3, 4);
            this.btnStatus.Name = "btnStatus";
            this.btnStatus.Size = new Size(200, 23);
            this.btnStatus.TabIndex = 6;
            this.btnStatus.Text = "Status";
            this.btnStatus.UseVisualStyleBackColor = true;
            // 
            // pnlAssigned
            // 
            this.pnlAssigned.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAssigned.Controls.Add(this.btnUnassignSelf);
            this.pnlAssigned.Controls.Add(this.lblAssigneeNamed);
            this.pnlAssigned.Location = new Point(626, 0);
            this.pnlAssigned.Name = "pnlAssigned";
            this.pnlAssigned.Size = new Size(378, 30);
            this.pnlAssigned.TabIndex = 7;
            // 
            // pnlStatus
            // 
            this.pnlStatus.BorderStyle = BorderStyle.FixedSingle;
            this.pnlStatus.Controls.Add(this.btnStatus);
            this.pnlStatus.Location = new Point(365, 0);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new Size(207, 30);
            this.pnlStatus.TabIndex = 8;
            // 
            // pnlAssign
            // 
            this.pnlAssign.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAssign.Controls.Add(this.btnAssignSelected);
            this.pnlAssign.Controls.Add(this.lblAssignTo);
            this.pnlAssign.Controls.Add(this.groupComboBox);
            this.pnlAssign.Location = new Point(3, 0);
            this.pnlAssign.Name = "pnlAssign";
            this.pnlAssign.Size = new Size(356, 30);
            this.pnlAssign.TabIndex = 9;
            // 
            // SecurityGroupAssigner
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlAssign);
            this.Controls.Add(this.pnlStatus);
            this.Controls.Add(this.pnlAssigned);
            this.Name = "SecurityGroupAssigner";
            this.Size = new Size(1004, 30);
            this.pnlAssigned.ResumeLayout(false);
            this.pnlStatus.ResumeLayout(false);
            this.pnlAssign.ResumeLayout(false);
            this.pnlAssign.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Raised when Assign Selected is clicked; the handler should read GetSelectedGroup to find
        /// the chosen group.
        /// </summary>
        public event EventHandler AssignRequested
        {
            add
            {
                assignRequestedHandler += value;
            }

            remove
            {
                assignRequestedHandler -= value;
            }
        }

        /// <summary>
        /// Raised when Unassign is clicked; the target is the record given to SetRecord.
        /// </summary>
        public event EventHandler UnassignRequested
        {
            add
            {
                unassignRequestedHandler += value;
            }

            remove
            {
                unassignRequestedHandler -= value;
            }
        }
    }
}
