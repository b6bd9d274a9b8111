using System;
using System.ComponentModel;
using System.Linq;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;

namespace CategoryEditing
{
    /// <summary>
    /// Implements INotifyPropertyChanged. Is used to store attribute records for root items in ContentsEditor, Locations and DocumentSecurityGroups, and for the name and root of those items.
    /// </summary>
    internal class CategoryItem : INotifyPropertyChanged
    {
        private string _Name;
        private string _Root;
        private Object _Data;
        /// <summary>
        /// Only the parameterless constructor sets this to true; items built from a record start
        /// with it false.
        /// </summary>
        internal bool isActive;

        /// <summary>
        /// Returns attribute of type LocationCategoryRecord, but creates one if none exists. If _Data exists but is not of type LocationCategoryRecord it returns null.
        /// </summary>
        internal Zallavio.SearchEngine.DataAccess.LocationCategoryRecord GetLocationCategoryRecord()
        {
            // _Data stays null only for items made with the parameterless constructor. The first
            // Get call fixes the record type, and after that a Get for any other type returns
            // null.
            if (_Data == null)
                _Data = Zallavio.SearchEngine.DataAccess.LocationCategoryRecord.CreateLocationCategoryRecord(Name, Root);

            return _Data as Zallavio.SearchEngine.DataAccess.LocationCategoryRecord;
        }

        /// <summary>
        /// Returns attribute of type SecurityGroupRecord, but creates one if none exists. If _Data exists but is not of type SecurityGroupRecord it returns null.
        /// </summary>
        internal Zallavio.SearchEngine.DataAccess.SecurityGroupRecord GetSecurityGroupRecord()
        {
            if (_Data == null)
                _Data = Zallavio.SearchEngine.DataAccess.SecurityGroupRecord.CreateSecurityGroupRecord(Name, Root);

            return _Data as Zallavio.SearchEngine.DataAccess.SecurityGroupRecord;
        }

        /// <summary>
        /// Returns attribute of type ContentCategoryRecord, but creates one if none exists. If _Data exists but is not of type ContentCategoryRecord it returns null.
        /// </summary>
        internal Zallavio.SearchEngine.DataAccess.ContentCategoryRecord GetContentCategoryRecord()
        {
            if (_Data == null)
                _Data = Zallavio.SearchEngine.DataAccess.ContentCategoryRecord.CreateContentCategoryRecord(Name);

            return _Data as Zallavio.SearchEngine.DataAccess.ContentCategoryRecord;
        }
        /// <summary>
        /// Constructor for CategoryItem
        /// </summary>
        public CategoryItem()
        {
            isActive = true;
            // Empty strings, not null, are what a record created later by a Get method receives as
            // name and root.
            _Name = "";
            _Root = "";
        }

        /// <summary>
        /// Constructor for CategoryItem that sets the attribute to the supplied one, as well as name and root from the LocationCategoryRecord.
        /// </summary>
        public CategoryItem(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord record)
        {          
            _Data = record;
            _Name = record.Name;
            _Root = record.Root;
        }
        /// <summary>
        /// Constructor for CategoryItem that sets the attribute to the supplied one, as well as name from the ContentCategoryRecord. It also sets the root to null.
        /// </summary>
        public CategoryItem(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord record)
        {
            _Data = record;
            _Name = record.Name;
            // Content categories carry no root, and the Root setter never pushes a value into a
            // ContentCategoryRecord.
            _Root = null;
        }
        /// <summary>
        /// Gets or sets the name. This also calls the same for the underlying attribute. If the name changes, listeners to PropertyChanged for this are notified. If any listeners set e.Cancelled = true for the argument when handling PropertyChanged, the value returns to what it was before, and the attribute name is changed back as well.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set {
                var oldName = _Name;
                _Name = value;
                // The same args instance is passed to every handler, so Cancelled can be read back
                // after RaisePropertyChanged returns.
                CancellablePropertyChangedEventArgs args = new CancellablePropertyChangedEventArgs("Name");
                // The type checks guard the Get calls, because a Get call would create a record
                // when _Data is null. The record is updated before listeners run, so handlers see
                // the new name on both the item and its record.
                if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.SecurityGroupRecord)
                    GetSecurityGroupRecord().Name = _Name;
                if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)
                    GetLocationCategoryRecord().Name = _Name;
                if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.ContentCategoryRecord)
                    GetContentCategoryRecord().Name = _Name;

                // Assigning the current name raises nothing, so Cancelled stays false and no
                // rollback happens.
                if (_Name != oldName)
                    RaisePropertyChanged(this, args);
                // The rollback restores the old name on the item and its record without raising
                // PropertyChanged a second time.
                if (args.Cancelled)
                {
                    _Name = oldName;
                    if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.SecurityGroupRecord)
                        GetSecurityGroupRecord().Name = _Name;
                    if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)
                        GetLocationCategoryRecord().Name = _Name;
                    if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.ContentCategoryRecord)
                        GetContentCategoryRecord().Name = _Name;
                }
              
            }
        }
        /// <summary>
        /// Gets or sets the root. This also calls the same for the underlying attribute. If the root changes, listeners to PropertyChanged for this are notified. If any listeners set e.Cancelled = true for the argument when handling PropertyChanged, the value returns to what it was before, and the attribute root is changed back as well.
        /// </summary>
        public string Root
        {
            get { return _Root; }
            set {
                var oldRoot = _Root;
                _Root = value;
                CancellablePropertyChangedEventArgs args = new CancellablePropertyChangedEventArgs("Root");
                if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.SecurityGroupRecord)
                    GetSecurityGroupRecord().Root = _Root;
                if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)
                    GetLocationCategoryRecord().Root = _Root;

                // Assigning the current root raises nothing. A cancel restores the old root in the
                // same way as Name does.
                if (_Root != oldRoot)
                    RaisePropertyChanged(this, args);
                if (args.Cancelled)
                {
                    _Root = oldRoot;
                    if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.SecurityGroupRecord)
                        GetSecurityGroupRecord().Root = _Root;
                    if (_Data != null && _Data is Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)
                        GetLocationCategoryRecord().Root = _Root;
                }
            }
        }
        
        /// <summary>
        /// Generates a list of items from the provided security group records, and attaches the supplied DocumentSecurityGroups to any listeners to PropertyChanged.
        /// </summary>
        internal static CustomBindingList<CategoryItem> CreateFromSecurityGroups(Zallavio.SearchEngine.Utils.SecurityGroupRecordList groups, Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups.DocumentSecurityGroups listener)
        {
            CustomBindingList<CategoryItem> tree = new CustomBindingList<CategoryItem>();

            // Items are added in the order of the input collection, and each one is subscribed to
            // the listener before it is added.
            foreach (Zallavio.SearchEngine.DataAccess.SecurityGroupRecord group in groups)
            {
                CategoryItem item = new CategoryItem(group);
                item.PropertyChanged += listener.OnGroupPropertyChanged;
                tree.Add(item); 
            }
            return tree;
        }
        /// <summary>
        /// Generates a list of items from the provided content category attributes, and attaches the supplied ContentsEditor to any listeners to PropertyChanged.
        /// </summary>
        internal static CustomBindingList<CategoryItem> CreateFromContentCategories(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord[] categories, Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents.ContentsEditor listener)
        {
            CustomBindingList<CategoryItem> tree = new CustomBindingList<CategoryItem>();

            foreach (var category in categories)
            {
                CategoryItem item = new CategoryItem(category);
                item.PropertyChanged += listener.OnCategoryPropertyChanged;
                tree.Add(item);
            }
            return tree;
        }

        /// <summary>
        /// Generates a list of items from the provided location category attributes, and attaches the supplied Locations to any listeners to PropertyChanged.
        /// </summary>
        internal static CustomBindingList<CategoryItem> CreateFromLocationCategories(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord[] locations, Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations.Locations listener)
        {
            CustomBindingList<CategoryItem> tree = new CustomBindingList<CategoryItem>();

            foreach (var location in locations)
            {
                CategoryItem item = new CategoryItem(location);
                item.PropertyChanged += listener.OnItemPropertyChanged;
                tree.Add(item);
            }
            return tree;
        }
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the current instance of PropertyChanged with the supplied arguments.
        /// </summary>
        protected void RaisePropertyChanged(object sender, CancellablePropertyChangedEventArgs e)
        {
            // Handlers always receive this item as sender, whatever is passed in.
            if (PropertyChanged != null)
                PropertyChanged(this, e);                          
        }
    }
}
