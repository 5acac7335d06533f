/*
 * Shows each licensed account's partner relations as a tree, a grid of document metadata for the
 * selected relation, a partner ILN filter, and buttons for settings and exchange. The constructor
 * prepares the grid's empty table and then builds the tree. FillTreeView reads the accounts,
 * attaches an EcodDatabase to each account node, and asks the server for relations when none are
 * stored locally. Exchange and relation sync share one named mutex. Exchange runs on its own
 * thread, and router events are passed back to the UI thread through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RalleRex.Core;
using RalleRex.Settings;
using Connector.Common;

namespace RalleRex.UI
{
    public sealed partial class MainControl : UserControl
    {
        /// <summary>
        /// A named mutex is visible system-wide, so exchange and relation sync are serialized
        /// across processes too. GetRelationfromServer runs on the UI thread and waits here while
        /// an exchange holds it.
        /// </summary>
        static readonly Mutex Locker = new Mutex(false, "RalleRex.UI.ServiceControl");
        private const ExchangePlatform ExchangePlatformEcod = ExchangePlatform.Ecod;
        private readonly IRouterFactory _dalnerixRouterFactory;
        private readonly ILicensesWorker _licensesWorker;
        private IDalnerixSettings _dalnerixSettings;
        /// <summary>
        /// Holds either AllItemsChoice or an ILN picked in the combo box. A null or empty value is
        /// treated as AllItemsChoice by FillTreeView.
        /// </summary>
        private string _selectedPartnerIln;

        /// <summary>
        /// CreateMetaData has to run before any tree selection, because TreeViewBeforeSelect fills
        /// the DataTable it binds. A failure here is only logged, so the control can still appear
        /// with an empty tree.
        /// </summary>
        public MainControl(IDalnerixSettings dalnerixSettings, IRouterFactory dalnerixRouterFactory, ILicensesWorker licensesWorker)
        {
            Text = "DALNERIX EDI";
            InitializeComponent();
            _dalnerixRouterFactory = dalnerixRouterFactory;
            _licensesWorker = licensesWorker;
            try
            {
                _dalnerixSettings = dalnerixSettings;
                panel1.Visible = true;
                CreateMetaData();
                FillTreeView();
            }
            catch (Exception e)
            {
                Logger.Write("Конструктор DALNERIX EDI message " + e.Message + " StackTrace " + e.StackTrace);
            }
        }

        /// <summary>
        /// Sentinel that means no partner filter. It is also the first entry added to the combo box
        /// list.
        /// </summary>
        private static string AllItemsChoice => "<Все>";

        /// <summary>
        /// The parent is hidden while the modal dialog is open. Afterwards the filter is reset and
        /// the tree rebuilt, since the accounts or relations may have changed.
        /// </summary>
        private void ConfigMenuItemClick(object sender, EventArgs e)
        {
            using (var f = new SettingsForm(_dalnerixSettings, _dalnerixRouterFactory, _licensesWorker))
            {
                Parent.Hide();
                f.ShowDialog();
                Parent.Show();
            }
            _selectedPartnerIln = AllItemsChoice;
            FillTreeView();
        }

        /// <summary>
        /// The column names must match the grid columns' DataPropertyName values and the row keys
        /// written in TreeViewBeforeSelect.
        /// </summary>
        private void CreateMetaData()
        {
            DataTable table = new DataTable("MetaData");
            DataColumn dama = new DataColumn() { DataType = System.Type.GetType("System.Int32"), ColumnName = "LocalID" };
            table.Columns.Add(dama);
            DataColumn pass = new DataColumn() { DataType = System.Type.GetType("System.DateTime"), ColumnName = "Date" };
            table.Columns.Add(pass);
            DataColumn passport = new DataColumn() { DataType = System.Type.GetType("System.String"), ColumnName = "Status" };
            table.Columns.Add(passport);
            DataColumn trackedid = new DataColumn() { DataType = System.Type.GetType("System.String"), ColumnName = "TrackerID" };
            table.Columns.Add(trackedid);
            DataColumn fpath = new DataColumn() { DataType = System.Type.GetType("System.String"), ColumnName = "FilePath" };
            table.Columns.Add(fpath);
            dtgrdMetaData.DataSource = table;
        }

        /// <summary>
        /// Runs on a worker thread. Each router is disposed after its exchange. The catch sits
        /// outside the loop, so an exception from one router also skips the routers after it.
        /// </summary>
        private void ExchangeIteration()
        {
            Locker.WaitOne();
            try
            {
                var user = _licensesWorker.GetLicenseEdiAccounts();
                var rout = _dalnerixRouterFactory.Get(user, ExchangePlatformEcod);
                foreach (var router in rout)
                {
                    using (router)
                    {
                        router.ProgressbarTextLabel += MainFormProgressbarTextLabel;
                        router.ProgressbarActivity += MainFormProgressbarActivate;
                        router.Exchange(CancellationToken.None);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка обмена. ", ex);
            }
            Locker.ReleaseMutex();
        }

        /// <summary>
        /// Start returns at once. Because the thread is not a background thread, the process stays
        /// alive until the exchange ends. Progress arrives through the router events.
        /// </summary>
        private void ExchangeMenuItemClick(object sender, EventArgs e)
        {
            prgbrExchangeIteration.Value = 0;
            prgbrExchangeIteration.Text = "Итерация обмена в процессе";
            new Thread(ExchangeIteration) { IsBackground = false }.Start();
            prgbrExchangeIteration.Text = "Обмен завершен";
        }

        /// <summary>
        /// Builds the tree user → partner → direction → document. Only Ecod accounts are shown. The
        /// combo list gathers every partner ILN whatever the current filter, so all choices stay
        /// available.
        /// </summary>
        private void FillTreeView()
        {
            treeView1.Nodes.Clear();
            var users = _licensesWorker.GetLicenseEdiAccounts();
            var partnerIlns = new List<string>() { AllItemsChoice };

            if (string.IsNullOrEmpty(_selectedPartnerIln))
            {
                _selectedPartnerIln= AllItemsChoice;
            }

            foreach (var user in users.Where(x => x.ExchangePlatform == ExchangePlatform.Ecod))
            {
                var userNodeText = "Пользователь [  " + user.Login + " ]";
                var userNode = treeView1.Nodes.Add(userNodeText);
                var ed = new EcodDatabase(user);
                userNode.Tag = ed;
                var relations = ed.GetRelationsThisAttribute("ALL", false);
                // An empty local relation list starts a server sync, and the relations are then
                // read again.
                if (!relations.Any())
                {
                    GetRelationfromServer(user);
                    relations = ed.GetRelationsThisAttribute("ALL", false);
                }

                partnerIlns.AddRange(relations.Select(s => s.PartnerIln).Where(s => !string.IsNullOrEmpty(s)).Distinct());

                // GroupBy keeps the source order, so sorting by Direction first leaves each
                // partner's relations sorted by direction. The loop below relies on that. With a
                // filter, a relation matches when its PartnerIln contains the selected text as a
                // substring.
                var groupedPartners = _selectedPartnerIln == AllItemsChoice
                    ? relations.OrderBy(rel => rel.Direction).GroupBy(rel => rel.PartnerName).OrderBy(g => g.Key)
                    : relations.Where(r => r.PartnerIln != null && r.PartnerIln.Contains(_selectedPartnerIln)).OrderBy(rel => rel.Direction).GroupBy(rel => rel.PartnerName).OrderBy(g => g.Key);

                foreach (var partnerRelation in groupedPartners)
                {
                    // The node label takes the ILN of the group's first relation. Grouping is by
                    // PartnerName only.
                    var firstRelation = partnerRelation.First();
                    var partnerIlnNodeText = firstRelation.PartnerName + " [ " + firstRelation.PartnerIln + " ]";
                    var partnerIlnNodeNode = userNode.Nodes.Add(partnerIlnNodeText);
                    
                    string direction = null;
                    TreeNode curDirection = null;
                    foreach (var r in partnerRelation)
                    {
                        // A new direction node starts at each change in Direction. For example,
                        // IN, IN, OUT gives two nodes, with two and one documents under them.
                        if (r.Direction != direction)
                        {
                            direction = r.Direction;
                            curDirection = partnerIlnNodeNode.Nodes.Add(direction);
                        }
                        var text = r.DocumentType + " [" + r.DocumentVersion + "] " + r.DocumentTest;
                        if (curDirection != null)
                        {
                            curDirection.Nodes.Add(text).Tag = r;
                        }
                    }
                }
            }

            // SelectedItem is set after DataSource so the combo box keeps showing the active
            // filter.
            partnerIlnFilter.DataSource = partnerIlns.Distinct().OrderBy(s => s).ToList();
            partnerIlnFilter.SelectedItem = _selectedPartnerIln;
        }

        /// <summary>
        /// Synchronizes the partner relations of a single account from the server. The caller reads
        /// the local database again afterwards.
        /// </summary>
        private void GetRelationfromServer(ILicenseEDIAccount user)
        {
            Locker.WaitOne();
            try
            {
                using (var rout = _dalnerixRouterFactory.Get(user, ExchangePlatformEcod))
                {
                    rout.ProgressbarTextLabel += MainFormProgressbarTextLabel;
                    rout.ProgressbarActivity += MainFormProgressbarActivate;
                    rout.SynchRelationship();
                }

            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка обмена. ", ex);
            }
            Locker.ReleaseMutex();
        }

        /// <summary>
        /// Router events arrive on the exchange thread. Update forces an immediate repaint once the
        /// visibility change has been queued.
        /// </summary>
        private void MainFormProgressbarActivate(bool visible)
        {
            // Router events are raised on the exchange thread. BeginInvoke queues the update on
            // the UI thread and returns without waiting for it.
            lblExchangeIteration.BeginInvoke((MethodInvoker)(() =>
            {
                lblExchangeIteration.Visible = visible;
                prgbrExchangeIteration.Visible = visible;
                Update();
            }));
        }

        private void MainFormProgressbarTextLabel(string value)
        {
            lblExchangeIteration.BeginInvoke((MethodInvoker)(() => { lblExchangeIteration.Text = value; }));
        }

        private void OpenSelectedDirectory(object sender, EventArgs e)
        {
            try
            {
                var treeView = (TreeView)sender;
                var clickedNode = treeView.SelectedNode;
                if (clickedNode != null)
                {
                    // Only document nodes carry an IRelation. For other nodes the path is null,
                    // Directory.Exists returns false, and nothing opens.
                    var path = (clickedNode.Tag as IRelation)?.Path;
                    if (Directory.Exists(path))
                    {
                        Process.Start(path);
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        private void PartnerIlnFilterSelectionChangeCommitted(object sender, EventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // SelectionChangeCommitted fires only on a user choice. Setting SelectedItem
                // inside FillTreeView therefore does not call this handler again.
                _selectedPartnerIln = comboBox.SelectedItem as string;
                FillTreeView();
            }
        }

        private void TreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Only document leaves are tagged with an IRelation. Three Parent steps up is the user
            // node, whose Tag is the EcodDatabase set in FillTreeView.
            if (e.Node.Tag is IRelation relation)
            {
                var metaDatas = ((IEcodDatabaseUI)e.Node.Parent.Parent.Parent.Tag).GetDocMetaDataForRelation(relation.Id);
                var metaData = dtgrdMetaData.DataSource as DataTable;
                if (metaData != null)
                {
                    metaData.Clear();
                    // The sort is cleared while rows are added and then set to Date descending, so
                    // the newest documents are listed first.
                    metaData.DefaultView.Sort = null;
                    foreach (var doc in metaDatas)
                    {
                        DataRow row = metaData.NewRow();
                        row["LocalID"] = doc.LocalID;
                        row["Date"] = doc.Date;
                        row["Status"] = doc.Status;
                        row["TrackerID"] = doc.TrackerID;
                        row["FilePath"] = doc.FilePath;
                        metaData.Rows.Add(row);
                    }

                    metaData.DefaultView.Sort = "[Date] DESC";
                }
            }
        }

    }
}
