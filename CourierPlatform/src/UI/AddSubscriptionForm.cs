/*
 * Dialog for choosing a subscription token for one Connector account, working on DeepClone results
 * of the passed token info and reversible actions and exposing them as TokenInfo and
 * ReversibleActions for the caller to read after closing. The list joins tokens of the Connector
 * account list, tokens added in this dialog and the current token, hides those recorded as
 * deleted, and checks each against the server. Adding needs a token the server accepts, selecting
 * needs an active token, and deleting records the deletion and clears the choice if it was the
 * current token. Each change rebuilds the list through FillTokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using CourierPlatform.Core.Courier;
using Syletro.Eds.Api;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Подписка учётной записи: выбор токена подписки из известных (учётных записей Коннектора и добавленных),
    /// добавление и удаление токена. Действительность токена проверяется на сервере.
    /// </summary>
    public class AddSubscriptionForm : Form
    {
        private readonly IClientWrapper _clientWrapper;
        private readonly SubscriptionDependentSettings _subscriptionDependentSettings;
        /// <summary>
        /// Only the SubscriptionToken part of each pair is used here.
        /// </summary>
        private readonly List<(string ConnectorLogin, string SubscriptionToken)> _connectorAndAuthTokenList;
        private readonly ListBox _listTokens = new ListBox { Dock = DockStyle.Fill, DisplayMember = "InfoText", IntegralHeight = false };
        private readonly TextBox _textBoxToken = new TextBox { Width = 330 };

        public AddSubscriptionForm(string connectorLogin, List<(string ConnectorLogin, string SubscriptionToken)> connectorAndAuthTokenList, TokenInfo tokenInfo,
            ReversibleTokenActions reversibleActions, SubscriptionDependentSettings subscriptionDependentSettings, IClientWrapper clientWrapper)
        {
            // A null tokenInfo means no token is chosen; ?. keeps TokenInfo null then.
            TokenInfo = tokenInfo?.DeepClone();
            ReversibleActions = reversibleActions.DeepClone();
            _connectorAndAuthTokenList = connectorAndAuthTokenList;
            _subscriptionDependentSettings = subscriptionDependentSettings;
            _clientWrapper = clientWrapper;
            Text = $"Подписка учётной записи {connectorLogin}";
            ClientSize = new System.Drawing.Size(520, 320);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = MinimizeBox = false;

            var buttonAdd = new Button { Text = "Добавить", AutoSize = true };
            buttonAdd.Click += (s, e) => AddToken(_textBoxToken.Text.Trim());
            var add = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            add.Controls.AddRange(new Control[] { new Label { Text = "Токен подписки", AutoSize = true, Anchor = AnchorStyles.Left }, _textBoxToken, buttonAdd });
            var buttonSelect = new Button { Text = "Выбрать", AutoSize = true };
            buttonSelect.Click += (s, e) => SelectToken();
            var buttonDelete = new Button { Text = "Удалить", AutoSize = true };
            buttonDelete.Click += (s, e) => DeleteToken();
            // Close carries DialogResult.OK and is also the CancelButton, so Esc returns OK too;
            // the caller reads the results either way.
            var buttonClose = new Button { Text = "Закрыть", AutoSize = true, DialogResult = DialogResult.OK };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { buttonClose, buttonDelete, buttonSelect });
            // The Fill list is added first so it is laid out last and takes the space left by the
            // top and bottom panels.
            Controls.Add(_listTokens);
            Controls.Add(add);
            Controls.Add(buttons);
            CancelButton = buttonClose;
            // Filling queries the server once for each listed token.
            FillTokens();
        }

        public TokenInfo TokenInfo { get; private set; }

        public ReversibleTokenActions ReversibleActions { get; private set; }

        /// <summary>
        /// Токен действителен, если сервер отдаёт по нему события подписки компании.
        /// </summary>
        internal static bool IsActive(IClientWrapper clientWrapper, string token)
        {
            try
            {
                // Zero events are requested: any answer means the token is known to the server, a
                // ClientException means it is not; other exception types propagate.
                clientWrapper.ComClient.GetSubscriptionEventsWithTotalsByCount(token, 0);
                return true;
            }
            catch (ClientException)
            {
                return false;
            }
        }

        private void FillTokens()
        {
            // Order is Connector tokens, added tokens, current token; null, empty and deleted
            // tokens are dropped and Distinct keeps the first occurrence. Example: accounts [A,
            // ""], created [B, A], current C, deleted [B] gives A, C.
            var tokens = _connectorAndAuthTokenList.Select(x => x.SubscriptionToken)
                .Concat(ReversibleActions.Created.Select(x => x.Token))
                .Concat(new[] { TokenInfo?.Token })
                .Where(x => !string.IsNullOrEmpty(x) && ReversibleActions.Deleted.All(d => d.Token != x))
                .Distinct();
            // ToList runs the server check once per token now instead of on every enumeration of
            // the data source.
            _listTokens.DataSource = tokens.Select(x => new TokenInfo(x, IsActive(_clientWrapper, x), x == TokenInfo?.Token)).ToList();
        }

        private void AddToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                return;
            if (!IsActive(_clientWrapper, token))
            {
                MessageBox.Show("Токен подписки не найден на сервере СФЕРА Курьер.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // An already listed token is added again to the created actions; Distinct in
            // FillTokens still shows it once.
            ReversibleActions.Create(new TokenInfo(token, true));
            _textBoxToken.Clear();
            FillTokens();
        }

        private void SelectToken()
        {
            if (!(_listTokens.SelectedItem is TokenInfo token))
                return;
            if (!token.IsActive)
            {
                MessageBox.Show("Неактивный токен подписки нельзя выбрать.", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The third argument marks the token as current; a previous current token known only
            // from TokenInfo drops out of the list.
            TokenInfo = new TokenInfo(token.Token, true, true);
            FillTokens();
        }

        /// <summary>
        /// Удаление выбранного токена отключает настройки, которые работают по подписке: они перечисляются в вопросе.
        /// </summary>
        private void DeleteToken()
        {
            if (!(_listTokens.SelectedItem is TokenInfo token))
                return;
            // Dependent settings are listed only when the current token is deleted.
            var dependent = new List<string>();
            if (token.Token == TokenInfo?.Token)
            {
                var settings = _subscriptionDependentSettings;
                if (settings.DownloadDocumentsSubscriptionEnabled) dependent.Add("загрузка документов");
                if (settings.DownloadTicketsSubscriptionEnabled) dependent.Add("загрузка квитанций");
                if (settings.SignDocumentsSubscriptionEnabled) dependent.Add("обработка документов по подписке");
                if (settings.SignTicketsSubscriptionEnabled) dependent.Add("обработка квитанций по подписке");
                if (settings.StatusMonitoringSubscriptionEnabled) dependent.Add("отслеживание статусов");
            }
            // Example: deleting current token T with only status monitoring enabled asks "Удалить
            // токен подписки T?" plus a line naming отслеживание статусов.
            var question = "Удалить токен подписки " + token.Token + "?" + (dependent.Any() ? Environment.NewLine + "По подписке работают: " + string.Join(", ", dependent) + "." : string.Empty);
            if (MessageBox.Show(question, "Подтверждение", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Tokens from Connector accounts are deleted the same way; FillTokens hides them
            // through the Deleted list.
            ReversibleActions.Delete(token);
            if (token.Token == TokenInfo?.Token)
                TokenInfo = null;
            FillTokens();
        }
    }
}
