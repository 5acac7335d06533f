/*
 * Runs the settings dialog. The constructor loads the general exchange settings from
 * IExpressSettings into the controls. The licences tab lists the EDI accounts of one platform. The
 * relationships tab loads the chosen account's relations into a RelationDataSource, and its six
 * filter combos narrow the grid. Grid edits set _hasChanges and enable Apply; changing the user, a
 * filter or the tab runs AskQuestionAboutSavingChanges before the grid is rebuilt. OK and Apply
 * both check the exchange interval and the directories, then save the general settings through
 * UpdateSettings and each visible grid row through RefreshRelationSetting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Connector.Common;
using ExpressPlatform.Core;
using ExpressPlatform.Core.Interfaces;
using ExpressPlatform.Properties;
using ExpressPlatform.Settings;

namespace ExpressPlatform.UI
{
	public partial class SettingsForm : Form
	{
		#region Fields

		/// <summary>
		/// Status words written into the activity log line when a relation's activity checkbox is
		/// toggled.
		/// </summary>
		private const string StatusActivated = @"Активирована";
		private const string StatusDeactivated = @"Деактивирована";
		/// <summary>
		/// Allowed exchange interval in minutes. FillGeneralSetting clamps the stored value into
		/// this range, and CheckExchangePeriod rejects any value outside it before saving.
		/// </summary>
		private const int MinExchangePeriod = 5;
		private const int MaxExchangePeriod = 120;
		/// <summary>
		/// Relation direction values. CheckDirectories compares against DirectionOut to pick the
		/// relations whose directories must differ from each other.
		/// </summary>
		private const string DirectionIn = "IN";
		private const string DirectionOut = "OUT";

		private readonly ILicensesWorker _licenseWorker;
		private readonly IEcodDatabaseUIFactory _ecodDatabaseUIFactory;
		private readonly IRouterFactory _routerFactory;
		/// <summary>
		/// Only accounts of this platform are listed on the licences tab, offered in the users
		/// combo, synchronised after a licence is added and used when saving relations.
		/// </summary>
		private readonly ExchangePlatform _exchangePlatform = ExchangePlatform.Eds;
		private readonly IExpressSettings _expressSettings;

		/// <summary>
		/// Relations of the current user plus the current filter selections. GetDataForRelations
		/// rebuilds it each time a user is chosen. It is null until then, and FilterValidating
		/// checks for that.
		/// </summary>
		private RelationDataSource _dataSource;
		/// <summary>
		/// Login whose relations fill the grid. SaveRelationSetting looks the account up by this
		/// value, so it must still name the old user while that user's edits are being saved.
		/// </summary>
		private string _currentUserLogin;
		/// <summary>
		/// _newSettings decides the DialogResult in SettingsFormClosed. _hasChanges marks relation
		/// grid edits that are not saved yet and triggers the save prompt.
		/// </summary>
		private bool _newSettings;
		private bool _hasChanges;
		/// <summary>
		/// Assigned only in FillAccountsTabPage, as the license worker's accounts filtered to
		/// _exchangePlatform. RelationshipSettingEnter and SaveRelationSetting read it afterwards.
		/// </summary>
		private IEnumerable<ILicenseEDIAccount> _accounts;

		#endregion

		#region .ctor

		/// <summary>
		/// InitializeComponent must run before FillGeneralSetting, which writes into the controls
		/// it creates. tabPrizma is detached from the tab control, which hides it. It is reattached
		/// only when PrizmaSettings exists, and its checkbox and directory are then loaded from
		/// those settings. A missing Enabled value gives false and a missing Directory gives an
		/// empty string.
		/// </summary>
		public SettingsForm(IRouterFactory routerFactory, IExpressSettings expressSettings, ILicensesWorker licensesWorker, IEcodDatabaseUIFactory ecodDatabaseUIFactory)
		{
			_licenseWorker = licensesWorker;
			_ecodDatabaseUIFactory = ecodDatabaseUIFactory;
			_routerFactory = routerFactory;
			_expressSettings = expressSettings;

			InitializeComponent();
			Text = Text + " СФЕРА EDI";

			FillGeneralSetting();

			// Setting Parent to null removes the page from the tab strip, but the page object
			// stays in its field and can be added back below.
			tabPrizma.Parent = null;

			if (_expressSettings.PrizmaSettings is not null)
			{
				tabPrizma.Parent = relationshipsTabControl;

				checkboxEnableUpload.Checked = _expressSettings.PrizmaSettings?.Enabled ?? default;
				textBoxUploadDirectory.Text = _expressSettings.PrizmaSettings?.Directory ?? string.Empty;
			}
		}

		#endregion

		/// <summary>
		/// Measures each item's text in the combo's own font and returns the widest pixel width, so
		/// the drop-down shows the longest entry whole. For example, items measuring 40 and 130 px
		/// give 130. With no items, the current DropDownWidth is kept.
		/// </summary>
		private int GetDropDownMaxWidth(ComboBox comboBox)
		{
			var maxWidth = 0;

			foreach (var item in comboBox.Items)
			{
				var currentWidth = TextRenderer.MeasureText(item.ToString(), comboBox.Font).Width;
				if (currentWidth > maxWidth)
				{
					maxWidth = currentWidth;
				}
			}

			return maxWidth != 0 ? maxWidth : comboBox.DropDownWidth;
		}

		#region Licenses Tab

		/// <summary>
		/// Добавить лицензии
		/// </summary>
		private void AddLicenses(object sender, EventArgs e)
		{
			// ComplexChallenge.AddLicenses yields tuples: Item2 tells whether a licence was added
			// and Item3 carries the account. Only added items produce a message. An added account
			// of this platform also has its relationships synchronised through a router before the
			// message is shown.
			foreach (var t in ComplexChallenge.AddLicenses(_licenseWorker))
			{
				var message = @"Добавлена лицензия на учётную запись: ";
				if (t.Item2)
				{
					if (t.Item3 is ILicenseEDIAccount account)
					{
						if (account.ExchangePlatform == _exchangePlatform)
						{
							// The router is created for the account and gets empty handlers for
							// its progress events. SynchRelationship runs inside the using block,
							// so the router is disposed as soon as the synchronisation returns.
							using (var router = _routerFactory.Get(account, ExchangePlatform.Eds))
							{
								router.ProgressbarActivity += value => { };
								router.ProgressbarTextLabel += value => { };

                                router.SynchRelationship();
							}
						}

						message += @"Логин = " + account.Login + @"; ";
						// Only the first work range is shown in the message, so WorkRange must
						// hold at least one entry here.
						message += @"Диапазон работы = " + account.WorkRange[0].Item1.ToShortDateString() + @" - " + account.WorkRange[0].Item2.ToShortDateString() + @". Обращаем Ваше внимание, что для начала документооборота с контрагентами Вам следует активировать нужные вам взаимосвязи во вкладке ""Взаимосвязи"".";
					}
					else
					{
						message += @"СФЕРА Курьер. Смотрите настройки другой платформы обмена.";
					}

					MessageBox.Show(message, @"Информационное окно");
				}
			}

			// The licence grid and _accounts are reloaded so the new licences appear. _newSettings
			// makes the dialog close with DialogResult.OK.
			FillAccountsTabPage(sender, e);
			_newSettings = true;
		}

		/// <summary>
		/// Runs each time the licences tab is entered and after licences are added. The grid gets
		/// one row per work range, with both dates formatted dd.MM.yyyy, so an account with two
		/// ranges appears twice under the same login.
		/// </summary>
		private void FillAccountsTabPage(object sender, EventArgs e)
		{
			dataGridView2.Rows.Clear();

			_accounts = _licenseWorker.GetLicenseEdiAccounts().Where(s => s.ExchangePlatform == _exchangePlatform);

			foreach (var account in _accounts)
			{
				foreach (var range in account.WorkRange)
				{
					dataGridView2.Rows.Add(account.Login, range.Item1.ToString("dd.MM.yyyy"), range.Item2.ToString("dd.MM.yyyy"));
				}
			}
		}

		#endregion

		#region General Settings Tab

		/// <summary>
		/// загрузка основных настроек для записи в форму
		/// </summary>
		private void FillGeneralSetting()
		{
			// The stored interval is clamped into 5..120 before it is shown: 3 becomes 5, 200
			// becomes 120 and 30 stays 30.
			var exchangePeriod = _expressSettings.ExchangePeriod;
			exchangePeriod = exchangePeriod < MinExchangePeriod ? MinExchangePeriod : exchangePeriod;
			exchangePeriod = exchangePeriod > MaxExchangePeriod ? MaxExchangePeriod : exchangePeriod;
			numericUpDownExchangePeriod.Value = exchangePeriod;

			// Both input handlers are attached here. The constructor is the only caller shown, so
			// they are attached once.
			numericUpDownExchangePeriod.KeyPress += (sender, e) =>
			{
				//Позволяем ввод только цифр 
				e.Handled = !(Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar));
			};

			// The text is cut down to its first run of digits, so "12a3" becomes "12". Text with
			// no digits becomes empty.
			numericUpDownExchangePeriod.TextChanged += (sender, e) =>
			{
				//Позволяем ввод только цифр 
				numericUpDownExchangePeriod.Text = Regex.Match(numericUpDownExchangePeriod.Text, @"\d+").Value;
			};

			textBoxServerAddress.Text = _expressSettings.ServerAddress;

			receiveFilesMask_TextBox.Text = _expressSettings.NameReceivedFileMask;

			// Adds one grid row per stored per-type mask. Adding rows and setting cells raise
			// RowsAdded and CellValueChanged, and both enable Apply.
			foreach (var maskFilename in _expressSettings.NameReceivedFileMasksByDocumentType)
			{
				var rowIndex = documentTypeMaskDataGridView.Rows.Add();
				var row = documentTypeMaskDataGridView.Rows[rowIndex];
				row.Cells[columnDocumentTypeCode.Name].Value = maskFilename.DocumentTypeCode;
				row.Cells[columnMask.Name].Value = maskFilename.Mask;
			}

			// Loading the controls fires SettingsSaveEnabled through their change handlers, so
			// Apply is disabled again to show that nothing is unsaved yet.
			buttonApply.Enabled = false;
		}

		/// <summary>
		/// Запись общих настроек
		/// </summary>
		private void SaveGeneralSettings()
		{
			// The decimal value is cast to int. Both callers run CheckExchangePeriod first, so the
			// value lies within 5..120 here.
			_expressSettings.ExchangePeriod = (int)numericUpDownExchangePeriod.Value;
			_expressSettings.ServerAddress = textBoxServerAddress.Text;
			_expressSettings.NameReceivedFileMask = receiveFilesMask_TextBox.Text;

			// The per-type mask list is rebuilt from the grid in row order. A row added by the Add
			// button whose mask cell was never edited stores a null mask.
			_expressSettings.NameReceivedFileMasksByDocumentType.Clear();
			for (var i = 0; i < documentTypeMaskDataGridView.RowCount; i++)
			{
				_expressSettings.NameReceivedFileMasksByDocumentType.Add(new DocumentTypeMaskFileName(
					(string)documentTypeMaskDataGridView.Rows[i].Cells[columnDocumentTypeCode.Name].Value,
					(string)documentTypeMaskDataGridView.Rows[i].Cells[columnMask.Name].Value));
			}

			// One save covers every tab, so all three Apply buttons are disabled together and
			// _hasChanges is cleared.
			_newSettings = true;
			buttonApply.Enabled = false;
			buttonRelationsApply.Enabled = false;
			buttonPrizmaApply.Enabled = false;
			_hasChanges = false;

			// The upload options are written only when PrizmaSettings exists, which is the same
			// case in which the constructor shows tabPrizma.
			if (_expressSettings.PrizmaSettings is not null)
			{
				_expressSettings.PrizmaSettings.Enabled = checkboxEnableUpload.Checked;
				_expressSettings.PrizmaSettings.Directory = textBoxUploadDirectory.Text;
			}

			// Called last, after every property above has been set.
			_expressSettings.UpdateSettings();
		}

		#endregion

		#region Relationship Settings Tab

		/// <summary>
		/// Загрузка взаимосвязей
		/// </summary>
		private void RelationshipSettingEnter(object sender, EventArgs e)
		{
			// Runs each time the relationships tab is entered and refills the users list from
			// _accounts. Clearing drops the selection, so setting index 0 raises
			// UsersComboBoxSelectedIndexChanged, which loads the first user's relations.
			users.Items.Clear();

			foreach (var account in _accounts)
			{
				users.Items.Add(account.Login);
			}

			if (users.Items.Count != 0)
			{
				users.SelectedIndex = 0;
			}
		}

		#endregion

		#region Closing form

		/// <summary>
		/// Shared by the Apply buttons of all three tabs. It saves the general settings and the
		/// relation grid only when the interval and every relation directory pass their checks.
		/// Each failed check shows its own message.
		/// </summary>
		private void ButtonApplyClick(object sender, EventArgs e)
		{
			if (CheckExchangePeriod() && CheckDirectories())
			{
				SaveGeneralSettings();
				SaveRelationSetting();
			}
		}

		private void SettingsFormClosing(object sender, FormClosingEventArgs e)
		{
			//Устанавливаем индекс обратно на закладку "Основные параметры"
			relationshipsTabControl.SelectedIndex = 0;
		}

		#endregion

		#region Users Combobox

		private void UsersComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// Returns when the list is empty, because there is no selected item to read.
			if (users.Items.Count == 0)
			{
				return;
			}

			var userLogin = users.SelectedItem.ToString();

			// When switching from one user to another, the grid is rebuilt first, and the rebuild
			// runs the save prompt. This must happen before _currentUserLogin changes, because
			// SaveRelationSetting finds the account by that login.
			if (_currentUserLogin is not null && _currentUserLogin != userLogin)
			{
				UpdateRelationshipsGrid();
			}

			var login = _accounts.FirstOrDefault(p => p.Login == userLogin && p.ExchangePlatform == _exchangePlatform);

			_currentUserLogin = login.Login;
			GetDataForRelations(login);
		}

		/// <summary>
		/// Reads the user's relations through GetRelationsThisAttribute("ALL", false) and wraps
		/// them in a new RelationDataSource. It then refills the six filter combos and selects the
		/// data source's initial choices, widens each drop-down to its longest item, and finally
		/// fills the grid.
		/// </summary>
		private void GetDataForRelations(ILicenseEDIAccount user)
		{
			var ecodDatabase = _ecodDatabaseUIFactory.Get(user);

			var relations = ecodDatabase.GetRelationsThisAttribute("ALL", false);

			_dataSource = new RelationDataSource(relations);

			senderFilter.Items.Clear();
			receiverFilter.Items.Clear();
			typeFilter.Items.Clear();
			activityFilter.Items.Clear();
			titleFilter.Items.Clear();
			partnerIlnFilter.Items.Clear();

			_dataSource.SenderCompanies.ForEach(s => senderFilter.Items.Add(s));
			_dataSource.ReceiverCompanies.ForEach(s => receiverFilter.Items.Add(s));
			_dataSource.RelationTypes.ForEach(s => typeFilter.Items.Add(s));
			_dataSource.ActivityRelations.ForEach(s => activityFilter.Items.Add(s));
			_dataSource.ActivityTitles.ForEach(s => titleFilter.Items.Add(s));
			_dataSource.SelectedPartnerIlns.ForEach(s => partnerIlnFilter.Items.Add(s));

			// The selections come from the new data source, so choosing another user resets every
			// filter.
			senderFilter.SelectedItem = _dataSource.SelectedSenderCompany;
			receiverFilter.SelectedItem = _dataSource.SelectedReceiverCompany;
			typeFilter.SelectedItem = _dataSource.SelectedRelationType;
			activityFilter.SelectedItem = _dataSource.SelectedActivityRelation;
			titleFilter.SelectedItem = _dataSource.SelectedTitle;
			partnerIlnFilter.SelectedItem = _dataSource.SelectedPartnerIln;

			senderFilter.DropDownWidth = GetDropDownMaxWidth(senderFilter);
			typeFilter.DropDownWidth = GetDropDownMaxWidth(typeFilter);
			receiverFilter.DropDownWidth = GetDropDownMaxWidth(receiverFilter);
			activityFilter.DropDownWidth = GetDropDownMaxWidth(activityFilter);
			titleFilter.DropDownWidth = GetDropDownMaxWidth(titleFilter);
			partnerIlnFilter.DropDownWidth = GetDropDownMaxWidth(partnerIlnFilter);
			users.DropDownWidth = GetDropDownMaxWidth(users);

			// This rebuild runs AskQuestionAboutSavingChanges again. If the earlier rebuild
			// already saved or declined, _hasChanges is false and nothing is asked.
			UpdateRelationshipsGrid();
		}

		/// <summary>
		/// Закрытие окна
		/// </summary>
		private void SettingsFormClosed(object sender, FormClosedEventArgs e)
		{
			// Gives OK when something was saved, a licence was added or a relation was edited
			// during the session, and Cancel otherwise.
			DialogResult = _newSettings ? DialogResult.OK : DialogResult.Cancel;
		}

		#endregion

		#region Relationship Filter

		/// <summary>
		/// Every filter handler follows the same steps: store the committed choice in _dataSource,
		/// re-narrow the other combos through UpdateCombos, then rebuild the grid from
		/// _dataSource.SelectedItems. SelectionChangeCommitted fires only for choices made by the
		/// user, so the SelectedItem assignments in the helper methods do not come back here.
		/// </summary>
		private void SenderFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			var senderFilter = sender as ComboBox;

			if (senderFilter is not null)
			{
				_dataSource.SelectedSenderCompany = senderFilter.SelectedItem as string;
				UpdateCombos(senderFilter.Name);
				UpdateRelationshipsGrid();
			}
		}

		private void ActivityFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			var isActivityFilter = sender as ComboBox;

			if (isActivityFilter is not null)
			{
				_dataSource.SelectedActivityRelation = isActivityFilter.SelectedItem as string;
				UpdateCombos(isActivityFilter.Name);
				UpdateRelationshipsGrid();
			}
		}

		private void UpdateRelationshipsGrid()
		{
			// Runs before Rows.Clear, because clearing the rows would lose edited cells that have
			// not been saved.
			AskQuestionAboutSavingChanges();
			relationships_DataGridView.Rows.Clear();

			// Row values are positional and follow the designer's column order: Id, sender, type,
			// test flag, receiver, encoding, path, the button, activity, declaration. Description
			// lands in the Relationship column that the activity log reads. Reordering columns
			// requires reordering these values. Mono raises CellValueChanged while Rows.Add fills a row,
			// so the handler is detached: the fill is no user edit.
			relationships_DataGridView.CellValueChanged -= Relationships_DataGridView_CellValueChanged;
			_dataSource.SelectedItems.ForEach(s =>
				relationships_DataGridView.Rows.Add(
					s.Id,
					s.DescriptionSourceCompany,
					s.DescriptionType,
					s.DocumentTest,
					s.DescriptionTargetCompany,
					s.Encoding,
					s.Path,
					new Button(),
					s.Activity,
					s.WithDeclaration,
					s.Description));
			relationships_DataGridView.CellValueChanged += Relationships_DataGridView_CellValueChanged;
		}

		private void TypeFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			var typeFilter = sender as ComboBox;

			if (typeFilter is not null)
			{
				_dataSource.SelectedRelationType = typeFilter.SelectedItem as string;
				UpdateCombos(typeFilter.Name);
				UpdateRelationshipsGrid();
			}
		}

		private void TitleFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			var isTitleFilter = sender as ComboBox;

			if (isTitleFilter is not null)
			{
				_dataSource.SelectedTitle = isTitleFilter.SelectedItem as string;
				UpdateCombos(isTitleFilter.Name);
				UpdateRelationshipsGrid();
			}
		}

		private void PartnerIlnFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			var isPartnerIlnFilterFilter = sender as ComboBox;

			if (isPartnerIlnFilterFilter is not null)
			{
				_dataSource.SelectedPartnerIln = isPartnerIlnFilterFilter.SelectedItem as string;
				UpdateCombos(isPartnerIlnFilterFilter.Name);
				UpdateRelationshipsGrid();
			}
		}

		private void ReceiverFilterSelectionChangeCommitted(object sender, EventArgs e)
		{
			var receiverFilter = sender as ComboBox;

			if (receiverFilter is not null)
			{
				_dataSource.SelectedReceiverCompany = receiverFilter.SelectedItem as string;
				UpdateCombos(receiverFilter.Name);
				UpdateRelationshipsGrid();
			}
		}

		/// <summary>
		/// Typed text that matches no item is replaced with that filter's current selection in
		/// _dataSource, so free text never stays in a filter box. The method returns early before
		/// any relations are loaded, and it identifies the filter by comparing control names.
		/// </summary>
		private void FilterValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_dataSource is null)
			{
				return;
			}

			var filter = sender as ComboBox;

			if (filter is not null)
			{
				var text = filter.Text;
				if (filter.Items.Contains(text) == false)
				{
					string currentChoice = string.Empty;
					if (filter.Name == senderFilter.Name)
					{
						currentChoice = _dataSource.SelectedSenderCompany;
					}
					else if (filter.Name == receiverFilter.Name)
					{
						currentChoice = _dataSource.SelectedReceiverCompany;
					}
					else if (filter.Name == typeFilter.Name)
					{
						currentChoice = _dataSource.SelectedRelationType;
					}
					else if (filter.Name == activityFilter.Name)
					{
						currentChoice = _dataSource.SelectedActivityRelation;
					}
					else if (filter.Name == titleFilter.Name)
					{
						currentChoice = _dataSource.SelectedTitle;
					}
					else if (filter.Name == partnerIlnFilter.Name)
					{
						currentChoice = _dataSource.SelectedPartnerIln;
					}

					filter.Text = currentChoice;
				}
			}
		}

		/// <summary>
		/// Re-narrows the filter combos after the combo named by name has changed. For each other
		/// combo the rule is: if every filter except that combo is on the all choice and that combo
		/// is not, it is refilled with its full list by an AddAll helper; otherwise an Update
		/// helper refills it from the narrowed list. For example, if the user sets sender back to
		/// all while receiver holds one company and every other filter is on all, the receiver
		/// combo gets the full list; had type also been set, the receiver combo would be narrowed
		/// instead.
		/// </summary>
		private void UpdateCombos(string name)
		{
			// The selections are read once, up front. The helpers called below change the combos'
			// contents, but these locals keep the values from before any refill.
			var sender = (string) senderFilter.SelectedItem;
			var receiver = (string) receiverFilter.SelectedItem;
			var type = (string) typeFilter.SelectedItem;
			var isActivity = (string) activityFilter.SelectedItem;
			var title = (string) titleFilter.SelectedItem;
			var partnerIln = (string) partnerIlnFilter.SelectedItem;

			if (name == senderFilter.Name)
			{
				// The changed combo itself is refilled only when type or receiver is narrowed;
				// otherwise it keeps its current list.
				if (type != _dataSource.AllItemsChoice || receiver != _dataSource.AllItemsChoice)
				{
					UpdateSenderCombo();
				}

				if (sender == _dataSource.AllItemsChoice 
                    && type == _dataSource.AllItemsChoice 
                    && isActivity == _dataSource.AllItemsChoice 
                    && title == _dataSource.AllItemsChoice 
                    && partnerIln == _dataSource.AllItemsChoice 
                    && receiver != _dataSource.AllItemsChoice)
				{
					AddAllReceiverCombo();
				}
				else
				{
					UpdateReceiverCombo();
				}

				if (sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& type != _dataSource.AllItemsChoice)
				{
					AddAllTypeCombo();
				}
				else
				{
					UpdateTypeCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& isActivity != _dataSource.AllItemsChoice)
				{
					AddAllActiveCombo();
				}
				else
				{
					UpdateActiveCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& title != _dataSource.AllItemsChoice)
				{
					AddAllTitleCombo();
				}
				else
				{
					UpdateTitleCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln != _dataSource.AllItemsChoice)
				{
					AddAllPartherIlnCombo();
				}
				else
				{
					UpdatePartnerIlnCombo();
				}
			}

			if (name == receiverFilter.Name)
			{
				// Same rules, with receiver as the changed combo. It is refilled itself only when
				// type or sender is narrowed.
				if (type != _dataSource.AllItemsChoice || sender != _dataSource.AllItemsChoice)
				{
					UpdateReceiverCombo();
				}

				if (receiver == _dataSource.AllItemsChoice
					&& type == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& sender != _dataSource.AllItemsChoice)
				{
					AddAllSenderCombo();
				}
				else
				{
					UpdateSenderCombo();
				}

				if (receiver == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& type != _dataSource.AllItemsChoice)
				{
					AddAllTypeCombo();
				}
				else
				{
					UpdateTypeCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& isActivity != _dataSource.AllItemsChoice)
				{
					AddAllActiveCombo();
				}
				else
				{
					UpdateActiveCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& title != _dataSource.AllItemsChoice)
				{
					AddAllTitleCombo();
				}
				else
				{
					UpdateTitleCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln != _dataSource.AllItemsChoice)
				{
					AddAllPartherIlnCombo();
				}
				else
				{
					UpdatePartnerIlnCombo();
				}
			}

			if (name == typeFilter.Name)
			{
				// Same rules, with type as the changed combo. It is refilled itself only when
				// receiver or sender is narrowed.
				if (receiver != _dataSource.AllItemsChoice || sender != _dataSource.AllItemsChoice)
				{
					UpdateTypeCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& sender != _dataSource.AllItemsChoice)
				{
					AddAllSenderCombo();
				}
				else
				{
					UpdateSenderCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& receiver != _dataSource.AllItemsChoice)
				{
					AddAllReceiverCombo();
				}
				else
				{
					UpdateReceiverCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& isActivity != _dataSource.AllItemsChoice)
				{
					AddAllActiveCombo();
				}
				else
				{
					UpdateActiveCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& title != _dataSource.AllItemsChoice)
				{
					AddAllTitleCombo();
				}
				else
				{
					UpdateTitleCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln != _dataSource.AllItemsChoice)
				{
					AddAllPartherIlnCombo();
				}
				else
				{
					UpdatePartnerIlnCombo();
				}
			}

			if (name == titleFilter.Name)
			{
				// With title as the changed combo, this first step refills the type combo when
				// receiver or sender is narrowed. The rules for the remaining combos follow.
				if (receiver != _dataSource.AllItemsChoice || sender != _dataSource.AllItemsChoice)
				{
					UpdateTypeCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& sender != _dataSource.AllItemsChoice)
				{
					AddAllSenderCombo();
				}
				else
				{
					UpdateSenderCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& receiver != _dataSource.AllItemsChoice)
				{
					AddAllReceiverCombo();
				}
				else
				{
					UpdateReceiverCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& isActivity != _dataSource.AllItemsChoice)
				{
					AddAllActiveCombo();
				}
				else
				{
					UpdateActiveCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& title != _dataSource.AllItemsChoice)
				{
					AddAllTitleCombo();
				}
				else
				{
					UpdateTitleCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln != _dataSource.AllItemsChoice)
				{
					AddAllPartherIlnCombo();
				}
				else
				{
					UpdatePartnerIlnCombo();
				}
			}

			if (name == partnerIlnFilter.Name)
			{
				// With partnerIln as the changed combo, it is refilled itself when type or sender
				// is narrowed. Rules for sender, type, activity and title follow.
				if (type != _dataSource.AllItemsChoice || sender != _dataSource.AllItemsChoice)
				{
					UpdatePartnerIlnCombo();
				}

				if (receiver == _dataSource.AllItemsChoice
					&& type == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& sender != _dataSource.AllItemsChoice)
				{
					AddAllSenderCombo();
				}
				else
				{
					UpdateSenderCombo();
				}

				if (receiver == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& type != _dataSource.AllItemsChoice)
				{
					AddAllTypeCombo();
				}
				else
				{
					UpdateTypeCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& title == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& isActivity != _dataSource.AllItemsChoice)
				{
					AddAllActiveCombo();
				}
				else
				{
					UpdateActiveCombo();
				}

				if (type == _dataSource.AllItemsChoice
					&& sender == _dataSource.AllItemsChoice
					&& receiver == _dataSource.AllItemsChoice
					&& isActivity == _dataSource.AllItemsChoice
					&& partnerIln == _dataSource.AllItemsChoice
					&& title != _dataSource.AllItemsChoice)
				{
					AddAllTitleCombo();
				}
				else
				{
					UpdateTitleCombo();
				}
			}
		}

		/// <summary>
		/// The Update helpers remember the current selection, refill the combo from the narrowed
		/// list, and keep the old selection only if it is still offered. If it is not, they select
		/// the all choice. For example, a sender no longer in SelectedSenderCompanies makes the
		/// combo show the all choice.
		/// </summary>
		private void UpdateSenderCombo()
		{
			var selectedItem = senderFilter.SelectedItem;
			senderFilter.Items.Clear();
			_dataSource.SelectedSenderCompanies.ForEach(s => senderFilter.Items.Add(s));
			senderFilter.SelectedItem = _dataSource.SelectedSenderCompanies.Contains(selectedItem) ? selectedItem : _dataSource.AllItemsChoice;
		}

		private void UpdateReceiverCombo()
		{
			var selectedItem = receiverFilter.SelectedItem;
			receiverFilter.Items.Clear();
			_dataSource.SelectedReceiverCompanies.ForEach(s => receiverFilter.Items.Add(s));
			receiverFilter.SelectedItem = _dataSource.SelectedReceiverCompanies.Contains(selectedItem) ? selectedItem : _dataSource.AllItemsChoice;
		}

		private void UpdateTypeCombo()
		{
			var selectedItem = typeFilter.SelectedItem;
			typeFilter.Items.Clear();
			_dataSource.SelectedRelationTypes.ForEach(s => typeFilter.Items.Add(s));
			typeFilter.SelectedItem = _dataSource.SelectedRelationTypes.Contains(selectedItem) ? selectedItem : _dataSource.AllItemsChoice;
		}

		private void UpdateActiveCombo()
		{
			var selectedItem = activityFilter.SelectedItem;
			activityFilter.Items.Clear();
			_dataSource.SelectedActivityRelations.ForEach(s => activityFilter.Items.Add(s));
			activityFilter.SelectedItem = _dataSource.SelectedActivityRelations.Contains(selectedItem) ? selectedItem : _dataSource.AllItemsChoice;
		}

		private void UpdateTitleCombo()
		{
			var selectedItem = titleFilter.SelectedItem;
			titleFilter.Items.Clear();
			_dataSource.SelectedActivityTitles.ForEach(s => titleFilter.Items.Add(s));
			titleFilter.SelectedItem = _dataSource.SelectedActivityTitles.Contains(selectedItem) ? selectedItem : _dataSource.AllItemsChoice;
		}

		private void UpdatePartnerIlnCombo()
		{
			var selectedItem = partnerIlnFilter.SelectedItem;
			partnerIlnFilter.Items.Clear();
			_dataSource.SelectedPartnerIlns.ForEach(s => partnerIlnFilter.Items.Add(s));
			partnerIlnFilter.SelectedItem = _dataSource.SelectedPartnerIlns.Contains(selectedItem) ? selectedItem : _dataSource.AllItemsChoice;
		}

		private void AddAllSenderCombo()
		{
			// The AddAll helpers refill the combo from the data source's list and put the previous
			// selection back without checking the new list.
			var selectedItem = senderFilter.SelectedItem;
			senderFilter.Items.Clear();
			_dataSource.SenderCompanies.ForEach(s => senderFilter.Items.Add(s));
			senderFilter.SelectedItem = selectedItem;
		}

		private void AddAllReceiverCombo()
		{
			var selectedItem = receiverFilter.SelectedItem;
			receiverFilter.Items.Clear();
			_dataSource.ReceiverCompanies.ForEach(s => receiverFilter.Items.Add(s));
			receiverFilter.SelectedItem = selectedItem;
		}

		private void AddAllTypeCombo()
		{
			var selectedItem = typeFilter.SelectedItem;
			typeFilter.Items.Clear();
			_dataSource.RelationTypes.ForEach(s => typeFilter.Items.Add(s));
			typeFilter.SelectedItem = selectedItem;
		}

		private void AddAllActiveCombo()
		{
			var selectedItem = activityFilter.SelectedItem;
			activityFilter.Items.Clear();
			_dataSource.ActivityRelations.ForEach(s => activityFilter.Items.Add(s));
			activityFilter.SelectedItem = selectedItem;
		}

		private void AddAllTitleCombo()
		{
			var selectedItem = titleFilter.SelectedItem;
			titleFilter.Items.Clear();
			_dataSource.ActivityTitles.ForEach(s => titleFilter.Items.Add(s));
			titleFilter.SelectedItem = selectedItem;
		}

		private void AddAllPartherIlnCombo()
		{
			var selectedItem = partnerIlnFilter.SelectedItem;
			partnerIlnFilter.Items.Clear();
			_dataSource.SelectedPartnerIlns.ForEach(s => partnerIlnFilter.Items.Add(s));
			partnerIlnFilter.SelectedItem = selectedItem;
		}

		#endregion

		#region Settings events

		/// <summary>
		/// Shared by the main tab's inputs and the mask grid events. It enables only the main tab's
		/// Apply button.
		/// </summary>
		private void SettingsSaveEnabled(object sender, EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void ButttonCloseClick(object sender, EventArgs e)
		{
			// Cleared before Close, so the tab reset in SettingsFormClosing does not offer to save
			// relation edits that are being discarded.
			_hasChanges = false;
			Close();
		}

		#endregion

		#region RelationshipsDataGridView Events

		private void Relationships_DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			var dataGridView = (DataGridView) sender;
			// Only the directory button column reacts, and header clicks (row -1) are skipped. The
			// chosen path goes into cell 6, the Directory column in the designer's column order.
			// That write raises CellValueChanged, which marks the grid as changed.
			if (dataGridView.Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0)
			{
				using (var folderBrowser = new FolderBrowserDialog())
				{
					if (folderBrowser.ShowDialog() == DialogResult.OK)
					{
						dataGridView.Rows[e.RowIndex].Cells[6].Value = folderBrowser.SelectedPath;
					}
				}
			}
		}

		private void Relationships_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Header changes (row -1) are ignored. Any cell edit marks the relation grid as
			// changed and enables that tab's Apply button. An activity toggle is also logged with
			// the user's login, the relation text and the new status.
			if (e.RowIndex > -1)
			{
				_hasChanges = true;
				_newSettings = true;
				buttonRelationsApply.Enabled = true;

				var dataGridView = (DataGridView)sender;
				if (e.ColumnIndex == checkBoxColumnActivity.Index)
				{
					var login = _currentUserLogin;
					var relationShip = dataGridView.Rows[e.RowIndex].Cells[textBoxColumnRelationship.Index].Value.ToString();
					var status = ((bool)dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) ? StatusActivated : StatusDeactivated;

                    Logger.Write($"[{login}] изменил активность взаимосвязи [{relationShip}] : {status}.");
                }
			}
		}

		#endregion

		private void AskQuestionAboutSavingChanges()
		{
			// Asks only when _hasChanges is set. On Yes, the grid is saved if every directory
			// passes CheckDirectories; otherwise the user is told nothing was saved. On No, the
			// edits are dropped. In every case both flags are cleared, so the same edits are not
			// asked about again.
			if (_hasChanges)
			{
				if (MessageBox.Show(@"Есть несохранённые изменения в таблице взаимосвязей. Сохранить?", @"Внимание!", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					if (CheckDirectories())
					{
						SaveRelationSetting();
					}
					else
					{
						MessageBox.Show(@"Изменения в таблице взаимосвязей не были сохранены.", @"Внимание!");
					}
				}

				_hasChanges = false;
				_newSettings = false;
			}
		}

		private void RelationshipsTabControl_TabIndexChanged(object sender, EventArgs e)
		{
			// Runs on every tab switch, so leaving the relationships tab with unsaved edits offers
			// to save them.
			AskQuestionAboutSavingChanges();
		}

		private void ButtonOkClick(object sender, EventArgs e)
		{
			// Same checks and saves as Apply. SettingsFormClosed is then called directly so
			// DialogResult is set from _newSettings, which SaveGeneralSettings has just set true,
			// before Close.
			if (CheckExchangePeriod() && CheckDirectories())
			{
				SaveGeneralSettings();
				SaveRelationSetting();

				SettingsFormClosed(null, null);
				Close();
			}
		}

		private void RelationshipsDataGridViewCurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Without this, a checkbox click stays an uncommitted edit until the cell loses focus.
			// Committing at once makes CellValueChanged fire on the click, so activity toggles are
			// logged and Apply is enabled immediately.
			if (relationships_DataGridView.CurrentCell is DataGridViewCheckBoxCell)
			{
				relationships_DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		private void ButtonPriorityDocumentTypeClick(object sender, EventArgs e)
		{
			// Opens the priority dialog on the same settings object. Only an OK result recolours
			// the priority button and enables OK and Apply.
			using (var form = new DownloadDocumentPriorityForm(_expressSettings))
			{
				if (form.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				UpdateButtonsColor();
				buttonOk.Enabled = true;
				buttonApply.Enabled = true;
			}
		}

		private void UpdateButtonsColor()
		{
			// Blue text shows that loading by type-code priority is on; black shows it is off.
			buttonTypeCodesPriority.ForeColor = _expressSettings.ByTypeCodesPriority
				? Color.FromArgb(0, 98, 160)
				: Color.Black;
		}

		private void ButtonAddDocumentTypeMask_Click(object sender, EventArgs e)
		{
			// The codes already in the grid are passed to AddDocumentType. On OK, a row is added
			// with the returned code and an empty mask, which the user then fills in the editable
			// Mask column.
			var existCodes = new List<string>();
			foreach (var row in documentTypeMaskDataGridView.Rows.Cast<DataGridViewRow>())
			{
				existCodes.Add((string)row.Cells[columnDocumentTypeCode.Name].Value);
			}

			using (var addDocumentType = new AddDocumentType(existCodes))
			{
				if (addDocumentType.ShowDialog() == DialogResult.OK)
				{
					var rowIndex = documentTypeMaskDataGridView.Rows.Add();
					documentTypeMaskDataGridView.Rows[rowIndex].Cells[columnDocumentTypeCode.Name].Value = addDocumentType.Result;
				}
			}
		}

		private void DocumentTypeMaskDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Removes the mask row whose delete image was clicked; header clicks have row -1 and
			// are skipped. The removal raises RowsRemoved, which enables Apply.
			if (e.ColumnIndex == documentTypeMaskDataGridView.Columns[columnDelete.Name]?.Index && e.RowIndex >= 0)
			{
				documentTypeMaskDataGridView.Rows.RemoveAt(e.RowIndex);
			}
		}

		private void DocumentTypeMaskDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Every change to the mask grid, including rows added during loading, enables Apply.
			// FillGeneralSetting disables it again once loading ends.
			SettingsSaveEnabled(null, null);
		}

		private void DocumentTypeMaskDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			SettingsSaveEnabled(null, null);
		}

		private void DocumentTypeMaskDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			SettingsSaveEnabled(null, null);
		}

		#region Prizma
		private void SaveRelationSetting()
		{
			// Writes every row currently in the grid to the account's database by id, with its
			// encoding, directory, activity and declaration flag. It then copies the same values
			// into _dataSource.Items, so later filtering and grid rebuilds show them. Rows hidden
			// by the filters are not touched. Nothing is written when no account matches
			// _currentUserLogin, for example before any user has been chosen.
			var account = _accounts.FirstOrDefault(p => p.Login == _currentUserLogin && p.ExchangePlatform == _exchangePlatform);
			if (account is not null)
			{
				var ecodDatabase = _ecodDatabaseUIFactory.Get(account);

				for (var i = 0; i < relationships_DataGridView.Rows.Count; i++)
				{
					var relId       = relationships_DataGridView.Rows[i].Cells[textBoxColumnId.Index].Value.ToString();
					var encoding    = relationships_DataGridView.Rows[i].Cells[comboBoxColumnEncoding.Index].Value.ToString();
					// An empty directory cell is stored as an empty string.
					var path        = relationships_DataGridView.Rows[i].Cells[textBoxColumnDirectory.Index].Value?.ToString() ?? string.Empty;
					// The checkbox values go through ToString and bool.Parse, so these cells must
					// hold boolean values.
					var activity    = bool.Parse(relationships_DataGridView.Rows[i].Cells[checkBoxColumnActivity.Index].Value.ToString());
					var withDeclar  = bool.Parse(relationships_DataGridView.Rows[i].Cells[checkBoxColumnWithDeclaration.Index].Value.ToString());

					ecodDatabase.RefreshRelationSetting(relId, encoding, path, activity, withDeclar);

					//тут дополнительно обновляем параметры взаимосвязей в памяти приложения, чтобы не читать данные из базы можно было и пересобрать выборку 
					var relation = _dataSource.Items.FirstOrDefault(s => s.Id == relId);
					if (relation is not null)
					{
						relation.Encoding = encoding;
						relation.Path = path;
						relation.Activity = activity;
						relation.WithDeclaration = withDeclar;
					}
				}
			}
		}

		private bool CheckExchangePeriod()
		{
			var exchangePeriod = Convert.ToInt32(numericUpDownExchangePeriod.Value);
			// Both bounds are inclusive: 5 and 120 pass, while 4 and 121 fail with the message
			// below.
			if (exchangePeriod < MinExchangePeriod || MaxExchangePeriod < exchangePeriod)
			{
				MessageBox.Show($@"Интервал автоматического обмена должен быть от {MinExchangePeriod} до {MaxExchangePeriod} минут.", @"Внимание!");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks every grid row. Each row needs a non-empty directory, and no two rows whose
		/// relation has direction OUT may share a directory, while incoming rows may. For example,
		/// two outgoing rows with the same path fail, but one incoming and one outgoing row with
		/// that path pass. An empty grid passes. Any exception is logged and counts as a failure.
		/// </summary>
		private bool CheckDirectories()
		{
			try
			{
				var rows = new DataGridViewRow[relationships_DataGridView.Rows.Count];
				// The rows are copied into an array so LINQ can query them.
				relationships_DataGridView.Rows.CopyTo(rows, 0);

				var isDirectoryNull = rows
					.Select(r => r.Cells[textBoxColumnDirectory.Index].Value?.ToString())
					.Any(d => string.IsNullOrEmpty(d));

				// A row whose id has no match in _dataSource.Items has no direction, so it is left
				// out of the uniqueness check.
				var isDirectoryDuplicate = rows
					.Where(r => _dataSource.Items.FirstOrDefault(x => x.Id == r.Cells[textBoxColumnId.Index].Value?.ToString())?.Direction == DirectionOut)
					.GroupBy(r => r.Cells[textBoxColumnDirectory.Index].Value?.ToString())
					.Any(g => g.Count() > 1);

				var message = string.Empty;
				if (isDirectoryNull)
				{
					message += @"Поле ""Каталог"" должно быть задано для всех взаимосвязей.";
				}
				if (isDirectoryDuplicate)
				{
					if (!string.IsNullOrEmpty(message))
					{
						// When both checks fail, the two messages are separated by a blank line
						// and shown in one box.
						message += Environment.NewLine + Environment.NewLine;
					}

					message += @"Поле ""Каталог"" не является уникальным для всех исходящих взаимосвязей.";
				}

				if (!string.IsNullOrEmpty(message))
				{
					MessageBox.Show(message, @"Внимание!");
					return false;
				}

				return true;
			}
			catch (Exception exc)
			{
				Logger.Error(@"Ошибка при проверке правильного заполнения расширения файлов.", exc, true);

				return false;
			}
		}

		private void EnableUploadCheckedChanged(object sender, EventArgs e)
		{
			// The directory button follows the checkbox, and any change enables this tab's Apply.
			// textBoxUploadDirectory stays disabled, so its path is set through the folder picker.
			buttonPrizmaDirectory.Enabled = checkboxEnableUpload.Checked;
			buttonPrizmaApply.Enabled = true;
		}

		private void SharedFolderDirectoryTextChanged(object sender, EventArgs e)
		{
			buttonPrizmaApply.Enabled = true;
		}

		private void ChoiceSharedDirectoryClick(object sender, EventArgs e)
		{
			using (var folderBrowser = new FolderBrowserDialog())
			{
				if (folderBrowser.ShowDialog() == DialogResult.OK)
				{
					// Setting the text raises SharedFolderDirectoryTextChanged, which enables this
					// tab's Apply button.
					textBoxUploadDirectory.Text = folderBrowser.SelectedPath;
				}
			}
		}
		#endregion
	}
}
