/*
 * Turns either a login, password and ediCode or an API key into a validated Account, and defines
 * TokenInfo, a display wrapper for a token string. TryCreateOrUpdate builds the account, taking
 * its login from the server when a key is given, and hands it to CheckAccount. CheckAccount
 * compares the account with those already in the courier settings, authenticates it through the
 * client-wrapper factory and asks the license worker about the company. Only an account that
 * passes every check gets its folder created and is returned.
 */
namespace CourierPlatform.Core.Courier
{
    using Connector.Common;
    using Connector.Common.Core;
    using Connector.Common.Settings;
    using global::CourierPlatform.Core.Interfaces;
    using global::CourierPlatform.Settings;
    using Syletro.Eds.Api;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net;

    public class TokenInfo
    {
        public TokenInfo(string token, bool isActive = false, bool isSelected = false)
        {
            this.Token = token;
            this.IsActive = isActive;
            this.IsSelected = isSelected;
        }

        [Browsable(false)]
        public string Token { get; }

        /// <summary>
        /// An active, unselected token shows as the bare token. An inactive token gets the inactive
        /// suffix whatever IsSelected is, and an active selected one gets the selected suffix.
        /// </summary>
        public string InfoText
        {
            get
            {
                if (!this.IsActive)
                    return this.Token + " (неактивный)";
                return this.IsSelected ? this.Token + " (выбран)" : this.Token;
            }
        }

        [Browsable(false)]
        public bool IsActive { get; set; }

        [Browsable(false)]
        public bool IsSelected { get; set; }

        /// <summary>
        /// MemberwiseClone gives a complete copy here, because every field is a string or a bool
        /// and strings are immutable. Changing the clone's flags leaves the original untouched.
        /// </summary>
        public TokenInfo DeepClone()
        {
            return (TokenInfo)this.MemberwiseClone();
        }
    }

    public class AccountCreator : IAccountCreator
    {
        private readonly ConnectorSettings _connectorSettings;
        private readonly ICourierSettings _courierSettings;
        private readonly IStaticSettings _staticSettings;
        private readonly ILicensesWorker _licensesWorker;
        private readonly IClientWrapperFactory _clientWrapperFactory;

        public AccountCreator(
          ConnectorSettings connectorSettings,
          ICourierSettings courierSettings,
          IStaticSettings staticSettings,
          ILicensesWorker licensesWorker,
          IClientWrapperFactory clientWrapperFactory)
        {
            this._connectorSettings = connectorSettings;
            this._courierSettings = courierSettings;
            this._staticSettings = staticSettings;
            this._licensesWorker = licensesWorker;
            this._clientWrapperFactory = clientWrapperFactory;
        }

        /// <summary>
        /// Returns true, and sets resultAccount, only when CheckAccount accepts the account.
        /// message always holds text on return, from CheckAccount or from the catch, and on success
        /// it carries the license status line. Network and directory exceptions become a false
        /// result.
        /// </summary>
        public bool TryCreateOrUpdate(
          string login,
          string password,
          string ediCode,
          bool isUpdate,
          string apiKey,
          out string message,
          out Account resultAccount)
        {
            resultAccount = (Account)null;
            bool flag = false;
            try
            {
                Account account;
                // Without an API key, the account is built from the given credentials and no
                // server call happens here. With a key, password and ediCode stay null.
                if (string.IsNullOrWhiteSpace(apiKey))
                {
                    account = new Account(this._staticSettings, login, password, ediCode, (string)null);
                }
                else
                {
                    ComClient comClient = new ComClient();
                    comClient.SetBaseUrl(this._courierSettings.ApiUrl);
                    if (!string.IsNullOrEmpty(this._connectorSettings.Proxy.Url))
                    {
                        WebProxy action = new WebProxy(this._connectorSettings.Proxy.Url)
                        {
                            Credentials = (ICredentials)new NetworkCredential(this._connectorSettings.Proxy.UserName, this._connectorSettings.Proxy.GetPassword())
                        };
                        comClient.Proxy = (IWebProxy)action;
                    }
                    // The key login has to come before GetSelfUser. The Id it returns is then used
                    // to fetch the login that the new account is built with.
                    comClient.LoginByApiKey(apiKey);
                    UserIdentity selfUser = comClient.GetSelfUser();
                    account = new Account(this._staticSettings, comClient.UserInfo(selfUser.Id).Login, (string)null, (string)null, apiKey);
                }
                if (this.CheckAccount(account, isUpdate, out message))
                {
                    if (!Directory.Exists(account.Folder))
                        Directory.CreateDirectory(account.Folder);
                    resultAccount = account;
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                message = "Не удалось создать или обновить учетную запись. " + ex.Message;
                Logger.Error("Не удалось создать или обновить учетную запись.", ex);
            }
            return flag;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure sets message and returns false. The
        /// order is: a duplicate by key or by login, server authentication, a login duplicate for
        /// key accounts, and finally the license.
        /// </summary>
        private bool CheckAccount(Account account, bool isUpdate, out string message)
        {
            bool flag = !string.IsNullOrEmpty(account.ApiKey);
            if (flag)
            {
                string guestKey = account.GetApiKey();
                // Key accounts are matched on GetApiKey. isUpdate is ignored on this branch, so a
                // key that already exists is always rejected.
                if (this._courierSettings.Accounts.Any(u => u.GetApiKey() == guestKey))
                {
                    message = "Учётная запись c указанным Api-Key уже есть в настройках Коннектора.";
                    return false;
                }
            }
            else
            {
                bool flag2 = this._courierSettings.Accounts.Any(u => u.ConnectorLogin == account.ConnectorLogin);
                // For login accounts, isUpdate sets the direction: an update needs an existing
                // ConnectorLogin, and a creation needs it to be absent.
                if (isUpdate && !flag2)
                {
                    message = "Учётная запись (логин: " + account.Login + ", ИдЭДО: " + (account.IdEdo != null ? (object)account.IdEdo : (object)" - ") + ") не найдена в настройках Коннектора.";
                    return false;
                }
                if (!isUpdate && flag2)
                {
                    message = "Учётная запись (логин: " + account.Login + ", ИдЭДО: " + (account.IdEdo != null ? (object)account.IdEdo : (object)" - ") + ") уже есть в настройках Коннектора.";
                    return false;
                }
            }
            // An empty AuthToken on the wrapper's ComClient is treated as a failed authentication
            // with the server.
            if (string.IsNullOrEmpty(this._clientWrapperFactory.GetClientWrapper(account).ComClient.AuthToken))
            {
                message = "Такая пара логина и пароля отсутствует на сервере.";
                return false;
            }
            // Key accounts get their ConnectorLogin duplicate check only here, after
            // authentication, because the key branch above skipped it.
            if (flag && this._courierSettings.Accounts.Any(u => u.ConnectorLogin == account.ConnectorLogin))
            {
                message = "Учётная запись (логин: " + account.Login + ", ИдЭДО: " + (account.IdEdo != null ? (object)account.IdEdo : (object)" - ") + ") уже есть в настройках Коннектора.";
                return false;
            }
            // message is set to the license status even when the result is true, and a blank Kpp
            // is shown as a dash. Only OperationAllowed counts as success.
            StatusLicense statusLicense = this._licensesWorker.GetStatusLicense(account.Inn, account.Kpp);
            message = string.Format("Статус проверки лицензии для компании (ИНН:{0} КПП:{1}) - {2}.", account.Inn, string.IsNullOrWhiteSpace(account.Kpp) ? (object)"-" : (object)account.Kpp, (object)CommonHelper.GetDescription((Enum)statusLicense));
            return statusLicense == StatusLicense.OperationAllowed;
        }
    }
}
