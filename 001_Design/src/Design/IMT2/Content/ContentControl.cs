/*
 * A base view control that tracks whether it is active and holds a model, and two event-argument
 * classes that carry a source record or a document URI. SetModel refreshes the view right away
 * when the control is active, and otherwise marks it stale so the next Activate refreshes it.
 * Deactivate can refuse to let the view go: it always refuses while an indexing run blocks it, and
 * when there are unsaved edits it asks whether to save them. Subclasses supply RefreshView,
 * ControlNeedsToUpdateSelf and Save.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    [ToolboxItem(false)]
    public class ContentControl : UserControl, IContentControl
    {
        private bool _Active;
        /// <summary>
        /// Set when a model arrives while the control is inactive. Activate clears it after any
        /// refresh.
        /// </summary>
        private bool _Stale = false;

        protected IndexModel model;
        /// <summary>
        /// Subclasses set this flag. Activate resets it to false, and Deactivate asks about saving
        /// while it is true.
        /// </summary>
        protected bool dirty;
        protected internal bool blockTabChange = false;

        protected virtual void RefreshView()
        { }

        public bool IsActive
        {
            get { return _Active; }
        }

        protected virtual bool ControlNeedsToUpdateSelf() { return false; }

        public virtual void SetModel(IndexModel model)
        {
            this.model = model;

            if (IsActive)
                RefreshView();
            else
                _Stale = true;
        }

        public virtual void Activate()
        {
            dirty = false;
            _Active = true;

            // The view refreshes when it is stale, has no model, the model reports an invalid
            // document list, or the subclass asks for it. The null test comes first, so
            // DocumentListInvalid is never read on a null model.
            if (_Stale || model == null || model.DocumentListInvalid
                || ControlNeedsToUpdateSelf())
            {
                RefreshView();
            }
            _Stale = false;
        }

        /// <summary>
        /// The caller reads cancel afterwards, and true keeps this view. When the view is neither
        /// blocked nor dirty, cancel is left as the caller passed it and the view just becomes
        /// inactive.
        /// </summary>
        public virtual void Deactivate(ref bool cancel)
        {
            if (blockTabChange)
            {
                cancel = true;
                MessageBox.Show(this, "The indexing operation must complete before moving away from this view.", 
                    "Indexing In Progress", MessageBoxButtons.OK);
                return;
            }
            if (dirty)
            {
                DialogResult Result = MessageBox.Show(this, 
                    "You have unsaved changes. Would you like to save your changes before continuing?", 
                    "Save Changes", MessageBoxButtons.YesNoCancel);
                if (Result == System.Windows.Forms.DialogResult.Yes)
                {
                    // A failed Save cancels the move and keeps the view active. Choosing Cancel
                    // also keeps the view, and _Active stays unchanged.
                    cancel = !Save();
                    _Active = cancel;
                }
                else if (Result == System.Windows.Forms.DialogResult.No)
                {
                    cancel = false;
                    _Active = false;
                }
                else
                    cancel = true;
            }
            else
                _Active = false;
        }

        /// <summary>
        /// By default Save reports success, so answering Yes lets the view go unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual bool Save()
        {
            return true;
        }
    }

    public class SourceSelectEventArgs : EventArgs
    {
        private IndexableSourceRecord _Record;
        public IndexableSourceRecord Record
        {
            get { return _Record; }
            set { _Record = value; }
        }
        public SourceSelectEventArgs(IndexableSourceRecord record)
        {
            this.Record = record;
        }
    }

    public class DocumentSelectEventArgs : EventArgs
    {
        private string _Uri;
        public string Uri
        {
            get { return _Uri; }
            set { _Uri = value; }
        }
        public DocumentSelectEventArgs(string uri)
        {
            this.Uri = uri;
        }

    }

}
