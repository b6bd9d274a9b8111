/*
 * Lets the user pick an index directory, opens it as an IndexModel and hands that model to the
 * vertical menu, whose content controls fill the right side of the split container. Opening always
 * goes through SetNewIndex, reached from the Open button, the Browse dialog, Enter in the path
 * box, the unlock overlay and the presetIndexDir setter. It checks or creates the directory,
 * closes any open model, offers a v2010 conversion when the format is not current, and shows an
 * overlay when the index is locked. Recently used paths live in a persistent list bound to the
 * combo box, with the most recently opened path first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Web.Design.IMT2.Menu;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Logs;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Help;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.About;
using System.Configuration;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Plugin;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.DeleteIndex;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The open model; null until an index is first opened, then replaced by each successful
        /// SetNewIndex.
        /// </summary>
        IndexModel mIndexingModel;

        /// <summary>
        /// Overlay created once and reused; shown only when opening throws IndexLockedException.
        /// </summary>
        LockedIDUserControl mLockedIDUserControl;
        
        /// <summary>
        /// Saved index paths, bound as the combo box DataSource; entry 0 is the most recently
        /// opened path.
        /// </summary>
        PersistentStringList mIndexPaths;

        /// <summary>
        /// Static, so other code can read the license level; it is overwritten each time a MainForm
        /// is constructed.
        /// </summary>
        internal static LicenseType CurrentLicense;

        public string presetIndexDir
        {
            // There is no getter; setting the path opens it at once, so any prompts or the lock
            // overlay appear as a side effect of the assignment.
            set { cmbIndexPath.Text = value; SetNewIndex(); }
        }

        public MainForm()
        {
            InitializeComponent();

            // The license must be read before the menu items are added, because several
            // AddMenuItem calls take an argument derived from it. An expired evaluation shows a
            // modal form, after which construction carries on.
            CurrentLicense = new LicenseLevel().Level;
            if (CurrentLicense == LicenseType.EvaluationExpired)
                new NagForm().ShowDialog(this);

            mLockedIDUserControl = new LockedIDUserControl();
            mLockedIDUserControl.Visible = false;
            mLockedIDUserControl.UnlockRequest += new EventHandler(mLockedIDUserControl_UnlockRequest);
            this.Controls.Add(mLockedIDUserControl);

            verticalMenuBar1.MenuSelect += new VerticalMenuBar.MenuSelectEventHandler(verticalMenuBar1_MenuSelect);
            // Only this first item passes true as the third argument; items with a fifth argument
            // get whether the license is anything other than Basic.
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.IndexedSources, Shared.Constants.ImageUrl.IndexedSources, true, new IndexedSources());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Configuration, Shared.Constants.ImageUrl.ConfigurationOptions, false, new Web.Design.IMT2.Content.Configuration.ConfigurationEditor());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Locations, Shared.Constants.ImageUrl.Locations, false, new Locations(), CurrentLicense != LicenseType.Basic);//Professional
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Contents, Shared.Constants.ImageUrl.TextFormats, false, new Web.Design.IMT2.Content.Contents.ContentsEditor(), CurrentLicense != LicenseType.Basic);//Professional
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.DocumentSecurityGroups, Shared.Constants.ImageUrl.ConfigurationOptions, false, new DocumentSecurityGroups(), CurrentLicense != LicenseType.Basic);//Professional
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Plugin, Shared.Constants.ImageUrl.Features, false, new Plugin());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.SearchOptions, Shared.Constants.ImageUrl.Preview, false, new Web.Design.IMT2.Content.Search.Search());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Optimizer, Shared.Constants.ImageUrl.OptimizeIndex, false, new Web.Design.IMT2.Content.Optimize.Optimizer());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Publish, Shared.Constants.ImageUrl.PublishIndex, false, new Publisher());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.WindowsService, Shared.Constants.ImageUrl.WindowsService, false, new Content.WindowsService.WindowsService(), CurrentLicense != LicenseType.Basic);//Professional
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.DeleteIndex, Shared.Constants.ImageUrl.DeleteIndex, false, new DeleteIndex());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Logs, Shared.Constants.ImageUrl.EventLog, false, new LogViewer());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.Help, Shared.Constants.ImageUrl.Help, false, new Help2());
            verticalMenuBar1.AddMenuItem(Shared.Constants.Source.About, Shared.Constants.ImageUrl.About, false, new About());

            // Called after every item has been added.
            verticalMenuBar1.RegisterMessageFilter();

            // Setting Text here does not open the index; the menu stays disabled, as set in the
            // designer, until SetNewIndex succeeds.
            mIndexPaths = new PersistentStringList("IndexManagerPaths");
            cmbIndexPath.DataSource = mIndexPaths;
            if (mIndexPaths.Count > 0)
                cmbIndexPath.Text = mIndexPaths[0];
            else
            {
                // With no saved paths, a Lucene folder under My Documents is proposed and saved,
                // so the list has at least one entry after startup.
                cmbIndexPath.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Lucene");
                mIndexPaths.Add(cmbIndexPath.Text);
            }

            // Closes the open model and the persistent path list when the form is disposed.
            this.Disposed += new EventHandler(MainForm_Disposed);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // WS_EX_COMPOSITED makes Windows paint the window and its children
                // double-buffered, which reduces flicker when content panels are swapped.
                const int WS_EX_COMPOSITED = 0x02000000;
                // Applied only when the OS major version is above 5; otherwise the base parameters
                // are returned unchanged.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    // turn on WS_EX_COMPOSITED (Vista or higher)
                    CreateParams cp = base.CreateParams;
                    cp.ExStyle |= WS_EX_COMPOSITED;
                    return cp;
                }
                return base.CreateParams;
            }
        }

        private void mLockedIDUserControl_UnlockRequest(object sender, EventArgs e)
        {
           // Clears the lock on the directory stored in the overlay, then retries. SetNewIndex
           // reads cmbIndexPath.Text, not LockedDirectory.
           IndexModel.Unlock(mLockedIDUserControl.LockedDirectory);
           SetNewIndex();
        }

        private void MainForm_Disposed(object sender, EventArgs e)
        {
            if (mIndexingModel != null)
                mIndexingModel.Close();

            mIndexPaths.Close();
        }

        void verticalMenuBar1_MenuSelect(object sender, VerticalMenuBar.MenuSelectEventArgs e)
        {
            // The cast yields null if the content object is not a Control.
            Control UserControl = e.ContentControl as Control;

            // Clear removes controls without disposing them, so content controls held by the menu
            // can be shown again later.
            splitContainer1.Panel2.Controls.Clear();

            if (e.DisabledNonPro)
            {
                // When the event flags the item as not available, a new ProOnlyUserControl is
                // shown instead of the item's content.
                ProOnlyUserControl pro = new ProOnlyUserControl();
                pro.Dock = DockStyle.Fill;
                splitContainer1.Panel2.Controls.Add(pro);
                
            }
            else
            {
                splitContainer1.Panel2.Controls.Add(UserControl);
            }



            // The content control's Dock is also set in the pro-only branch, where the control is
            // not added.
            if (UserControl != null)
                UserControl.Dock = DockStyle.Fill;
        }

        private void splitContainer1_Resize(object sender, EventArgs e)
        {
            // Resets the splitter on every resize so the menu column keeps 175 pixels, the width
            // of the menu bar.
            splitContainer1.SplitterDistance = 175;
        }

        private void btnOpenIndex_Click(object sender, EventArgs e)
        {
            SetNewIndex();
        }

        void SetNewIndex()
        {
            // An empty or whitespace path shows a message and returns; any currently open model
            // stays open.
            if (cmbIndexPath.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, Shared.Constants.No_index_path_stored, Shared.Constants.Invalid_path_title, MessageBoxButtons.OK);
                return;
            }
            if (!Directory.Exists(cmbIndexPath.Text))
            {
                // Declining to create the missing directory returns before anything is closed.
                if (MessageBox.Show(this, Shared.Constants.Create_path, Shared.Constants.Create_path_title, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Directory.CreateDirectory(cmbIndexPath.Text);
                }
                else
                {
                    return;
                }
            }

            string mStoredIndexDirectory = null;
            
            // The current model is closed before the new path is tried, and its directory is
            // remembered so it can be reopened if the new one is rejected.
            if (mIndexingModel != null)
            {//will close first index location if a new one entered, new index will only open if valid
                mStoredIndexDirectory = mIndexingModel.Configuration.IndexDirectory;
                mIndexingModel.Close();
            }
            
            // Opening goes ahead only if the format is current or a v2010 index was converted
            // after the user agreed; otherwise the previous index, if any, is reopened and
            // rewired.
            if (!IndexConvertor.IsIndexFormatCurrent(cmbIndexPath.Text) && !Checkv2010Convert(cmbIndexPath.Text))
            {
                MessageBox.Show(this, Shared.Constants.Could_not_open_index, Shared.Constants.Could_not_open_index_title, MessageBoxButtons.OK);
                if (mStoredIndexDirectory != null)
                {//will reopen original index if user declines conversion to v2010
                    mIndexingModel = new IndexModel(mStoredIndexDirectory);
                    mIndexingModel.ImportError += new IndexModel.ImportErrorDelegate(mIndexModel_ImportError);
                    verticalMenuBar1.SwitchModel(mIndexingModel);
                }
                return;
            }

            try
            {
                // Hides the overlay before the attempt; the catch block shows it again if the
                // index is still locked.
                mLockedIDUserControl.Visible = false;
                mIndexingModel = new IndexModel(cmbIndexPath.Text);
                mIndexingModel.ImportError += new IndexModel.ImportErrorDelegate(mIndexModel_ImportError);
                // The menu is enabled only here, after a model has been created without throwing.
                verticalMenuBar1.Enabled = true;
                verticalMenuBar1.SwitchModel(mIndexingModel);
                // A new path goes to the front: with [A, B], opening C gives [C, A, B]. The path
                // is copied first because clearing and resetting DataSource makes the combo
                // re-read the list and changes its text.
                if (!mIndexPaths.Contains(cmbIndexPath.Text))
                {
                    string path = cmbIndexPath.Text;
                    mIndexPaths.Insert(0, path);
                    cmbIndexPath.DataSource = null;
                    cmbIndexPath.DataSource = mIndexPaths;
                    cmbIndexPath.Text = path;

                }
                else
                {
                    // A known path is moved to the front without rebinding: [A, B, C] opening C
                    // gives [C, A, B].
                    mIndexPaths.Remove(cmbIndexPath.Text);
                    mIndexPaths.Insert(0, cmbIndexPath.Text);
                }
            }
            catch (IndexLockedException)
            {
                // Records the locked path, puts the overlay first in the z-order and sizes it to
                // cover the form from 5 pixels below the header panel down to the bottom edge.
                mLockedIDUserControl.LockedDirectory = cmbIndexPath.Text;
                this.Controls.SetChildIndex(mLockedIDUserControl, 0);
                mLockedIDUserControl.Visible = true;
                mLockedIDUserControl.Left = 0;
                mLockedIDUserControl.Top = panel1.Height + 5;
                mLockedIDUserControl.Width = mLockedIDUserControl.Parent.Width - 1;
                mLockedIDUserControl.Height = mLockedIDUserControl.Parent.Height - mLockedIDUserControl.Top - 1;
            }
        }

        /// <summary>
        /// Returns true only for a v2010-format index that the user agreed to convert and that was
        /// converted; every other format, or a refusal, gives false.
        /// </summary>
        private bool Checkv2010Convert(string DirectoryPath)
        {
            if (IndexConvertor.Isv2010IndexFormat(DirectoryPath))
            {//Ask user if they want it converted
                if (MessageBox.Show(this, Shared.Constants.Convert_v2010_to_v3, Shared.Constants.Convert_v2010_to_v3_title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    IndexConvertor.Convertv2010(DirectoryPath);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        void mIndexModel_ImportError(object sender, ExceptionEventArgs e)
        {
            // Import errors can be raised off the UI thread; Invoke re-runs this handler on the UI
            // thread and blocks the caller until it has shown the message.
            if (this.InvokeRequired)
            {
                this.Invoke(new IndexModel.ImportErrorDelegate(mIndexModel_ImportError), new object[] { sender, e });
            }
            else
            {
                MessageBox.Show(this, e.Exception().Message);
            }
        }

        private void btnSelectIndexDirectory_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                cmbIndexPath.Text = folderBrowserDialog1.SelectedPath;
                SetNewIndex();
            }
        }

        private void cmbIndexPath_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the typed path.
            if (e.KeyCode == Keys.Enter)
            {
                SetNewIndex();
            }
            if (e.KeyCode == Keys.Delete)
            {
                if (cmbIndexPath.SelectedItem != null)
                {
                    // Delete removes a saved path from the list, not from disk, only while the
                    // drop-down is open and an item is selected; the combo is then rebound and the
                    // key marked handled.
                    if (cmbIndexPath.DroppedDown)
                    {//user is trying to remove an item from saved paths
                        string sRemove = cmbIndexPath.SelectedItem.ToString();
                        mIndexPaths.Remove(sRemove);
                        cmbIndexPath.DataSource = null;
                        cmbIndexPath.DataSource = mIndexPaths;
                        e.Handled = true;
                        // When the last saved path has been removed, the combo box is disabled and
                        // enabled again.
                        if (mIndexPaths.Count == 0)
                        {
                            cmbIndexPath.Enabled = false;
                            cmbIndexPath.Enabled = true;
                        }
                    }
                }
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool cancelled = false;

            // The selected menu item can set the flag through the ref parameter; if it does,
            // closing is cancelled and the form stays open.
            verticalMenuBar1.CheckSelectedItem(ref cancelled);

            if (cancelled)
            {
                e.Cancel = true;
            }
        }
    }
}
