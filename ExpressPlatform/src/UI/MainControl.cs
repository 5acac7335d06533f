/*
 * Shows a tree of user, partner, direction and relation nodes for each EDI account of the Express
 * platform. Selecting a relation node loads its documents into the grid, and the button runs a
 * manual exchange on a background thread. FillTreeView rebuilds the whole tree from the
 * constructor, after the settings dialog, after a filter change and after an exchange, and each
 * time it disposes the databases held by the previous user nodes. Exchange and server sync of
 * relations share the static Locker. Router progress events reach the UI thread through
 * BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using ExpressPlatform.Core;
using ExpressPlatform.Core.Interfaces;
using ExpressPlatform.Settings;

namespace ExpressPlatform.UI
{
	/// <summary>
	/// Страница платформы СФЕРА EDI: учётные записи и их взаимосвязи, документы выбранной взаимосвязи,
	/// обмен вручную и настройки.
	/// </summary>
	public sealed partial class MainControl : UserControl
	{
		/// <summary>
		/// Обмен вручную и синхронизация взаимосвязей не идут одновременно.
		/// </summary>
		private static readonly object Locker = new object();
		private const ExchangePlatform ExchangePlatformExpress = ExchangePlatform.Express;
		private readonly IExpressSettings _expressSettings;
		private readonly ILicensesWorker _licensesWorker;
		private readonly IEcodDatabaseUIFactory _ecodDatabaseUIFactory;
		private readonly IRouterFactory _routerFactory;
		/// <summary>
		/// Current partner ILN filter; FillTreeView turns null or empty into AllItemsChoice.
		/// </summary>
		private string _selectedPartnerIln;

		public MainControl(IExpressSettings expressSettings, ILicensesWorker licensesWorker, IEcodDatabaseUIFactory ecodDatabaseUIFactory, IRouterFactory routerFactory)
		{
			Text = "СФЕРА EDI";
			// Designer controls must exist before CreateMetaData and FillTreeView use the grid and
			// the tree.
			InitializeComponent();
			_expressSettings = expressSettings;
			_licensesWorker = licensesWorker;
			_ecodDatabaseUIFactory = ecodDatabaseUIFactory;
			_routerFactory = routerFactory;
			CreateMetaData();
			// A failure here is only logged, so the control is still created, with an empty or
			// partly filled tree.
			try
			{
				FillTreeView();
			}
			catch (Exception e)
			{
				Logger.Error("Не удалось заполнить список взаимосвязей СФЕРА EDI", e);
			}
		}

		private static string AllItemsChoice => "<Все>";

		private void ConfigButtonClick(object sender, EventArgs e)
		{
			using (var form = new SettingsForm(_routerFactory, _expressSettings, _licensesWorker, _ecodDatabaseUIFactory))
			{
				form.ShowDialog(FindForm());
			}
			// The filter goes back to all, since accounts or relations may have changed in the
			// dialog.
			_selectedPartnerIln = AllItemsChoice;
			FillTreeView();
		}

		private void CreateMetaData()
		{
			// These column names must match the ones TreeViewBeforeSelect writes and the "[Date]
			// DESC" sort expression.
			var table = new DataTable("MetaData");
			table.Columns.Add("LocalID", typeof(int));
			table.Columns.Add("Date", typeof(DateTime));
			table.Columns.Add("Status", typeof(string));
			table.Columns.Add("TrackerID", typeof(string));
			table.Columns.Add("FilePath", typeof(string));
			dtgrdMetaData.DataSource = table;
		}

		private void ExchangeIteration()
		{
			lock (Locker)
			{
				try
				{
					// An exception from one router is caught outside the loop, so the accounts
					// after it are not exchanged in this iteration.
					foreach (var router in _routerFactory.Get(_licensesWorker.GetLicenseEdiAccounts(), ExchangePlatformExpress))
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
					Logger.Error("Ошибка обмена. ", ex);
				}
			}

			// Runs on the worker thread after the lock is released, whether the exchange succeeded
			// or not; it re-enables the button and rebuilds the tree on the UI thread.
			BeginInvoke((MethodInvoker)(() =>
			{
				lblExchangeIteration.Text = "Обмен завершен";
				buttonExchange.Enabled = true;
				FillTreeView();
			}));
		}

		private void ExchangeButtonClick(object sender, EventArgs e)
		{
			// The button stays disabled until ExchangeIteration posts completion, so a second
			// click cannot start another exchange thread; a background thread does not keep the
			// process alive on exit.
			buttonExchange.Enabled = false;
			lblExchangeIteration.Text = "Итерация обмена в процессе";
			new Thread(ExchangeIteration) { IsBackground = true }.Start();
		}

		private void FillTreeView()
		{
			// Only user nodes hold disposable databases in their tags; they are released before
			// the nodes are cleared.
			foreach (TreeNode node in treeView1.Nodes)
			{
				(node.Tag as IDisposable)?.Dispose();
			}
			treeView1.Nodes.Clear();
			// The choice list always starts with AllItemsChoice and collects the ILNs of every
			// relation, not just the filtered ones, so the list does not shrink to the current
			// selection.
			var partnerIlns = new List<string> { AllItemsChoice };
			if (string.IsNullOrEmpty(_selectedPartnerIln))
			{
				_selectedPartnerIln = AllItemsChoice;
			}

			foreach (var user in _licensesWorker.GetLicenseEdiAccounts().Where(x => x.ExchangePlatform == ExchangePlatformExpress))
			{
				var userNode = treeView1.Nodes.Add("Пользователь [  " + user.Login + " ]");
				var ecodDatabase = _ecodDatabaseUIFactory.Get(user);
				userNode.Tag = ecodDatabase;
				var relations = ecodDatabase.GetRelationsThisAttribute("ALL", false);
				// Пустой локальный список берётся с сервера.
				if (!relations.Any())
				{
					GetRelationFromServer(user);
					relations = ecodDatabase.GetRelationsThisAttribute("ALL", false);
				}

				partnerIlns.AddRange(relations.Select(s => s.PartnerIln).Where(s => !string.IsNullOrEmpty(s)));

				// With a selected ILN a relation matches by substring, so "4600" keeps both
				// "4600123" and "1234600". Sorting by Direction before grouping by partner name
				// makes the direction groups below appear in sorted order.
				var groupedPartners = relations
					.Where(r => _selectedPartnerIln == AllItemsChoice || (r.PartnerIln != null && r.PartnerIln.Contains(_selectedPartnerIln)))
					.OrderBy(rel => rel.Direction).GroupBy(rel => rel.PartnerName).OrderBy(g => g.Key);

				foreach (var partnerRelations in groupedPartners)
				{
					var first = partnerRelations.First();
					// The label takes the ILN of the group's first relation, so partners with the
					// same name but different ILNs appear as one node.
					var partnerNode = userNode.Nodes.Add(first.PartnerName + " [ " + first.PartnerIln + " ]");
					foreach (var direction in partnerRelations.GroupBy(r => r.Direction))
					{
						var directionNode = partnerNode.Nodes.Add(direction.Key);
						foreach (var r in direction)
						{
							// The Tag holds the relation, which TreeViewBeforeSelect and
							// OpenSelectedDirectory read back.
							directionNode.Nodes.Add(r.DocumentType + " [" + r.DocumentVersion + "] " + r.DocumentTest + (r.Activity ? string.Empty : " (неактивна)")).Tag = r;
						}
					}
				}
			}

			treeView1.ExpandAll();
			// Distinct removes ILNs repeated across relations and accounts; the previous choice is
			// then reselected.
			partnerIlnFilter.DataSource = partnerIlns.Distinct().OrderBy(s => s).ToList();
			partnerIlnFilter.SelectedItem = _selectedPartnerIln;
		}

		private void GetRelationFromServer(ILicenseEDIAccount user)
		{
			lock (Locker)
			{
				try
				{
					using (var router = _routerFactory.Get(user, ExchangePlatformExpress))
					{
						// With no router there is nothing to sync, and the caller rereads a list
						// that stays empty.
						router?.SynchRelationship();
					}
				}
				catch (Exception ex)
				{
					Logger.Error("Ошибка получения взаимосвязей. ", ex);
				}
			}
		}

		private void MainFormProgressbarActivate(bool visible)
		{
			// Called from router events on the exchange thread; BeginInvoke posts the change
			// without waiting for it.
			BeginInvoke((MethodInvoker)(() => prgbrExchangeIteration.Visible = visible));
		}

		private void MainFormProgressbarTextLabel(string value)
		{
			BeginInvoke((MethodInvoker)(() => lblExchangeIteration.Text = value));
		}

		private void OpenSelectedDirectory(object sender, EventArgs e)
		{
			try
			{
				// Only relation nodes give a path; for other nodes it is null and Directory.Exists
				// returns false.
				var path = (treeView1.SelectedNode?.Tag as IRelation)?.Path;
				if (Directory.Exists(path))
				{
					Process.Start(path);
				}
			}
			catch (Exception)
			{
				//ignore
			}
		}

		private void PartnerIlnFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			// A selected item that is not a string gives null, which FillTreeView treats as all.
			_selectedPartnerIln = partnerIlnFilter.SelectedItem as string;
			FillTreeView();
		}

		private void TreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Nodes without a relation leave the grid as it was.
			if (e.Node.Tag is IRelation relation && dtgrdMetaData.DataSource is DataTable metaData)
			{
				// Взаимосвязь лежит под узлами пользователь > партнёр > направление.
				var ecodDatabase = (IEcodDatabaseUI)e.Node.Parent.Parent.Parent.Tag;
				metaData.Clear();
				// The sort is dropped while rows are added one by one and set again afterwards,
				// newest first.
				metaData.DefaultView.Sort = null;
				foreach (var doc in ecodDatabase.GetDocMetaDataForRelation(relation.Id))
				{
					var row = metaData.NewRow();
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
