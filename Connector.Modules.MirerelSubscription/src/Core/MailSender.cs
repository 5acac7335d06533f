/*
 * Sends MailMessage objects over SMTP using MailCredentials settings. Both SendMail overloads
 * first reload the settings from XML into the instance field. If nothing was found, they log an
 * error and stop; otherwise they queue Send on the thread pool for each message. Send configures a
 * fresh SmtpClient from that same field when the task runs, so a later SendMail call on the same
 * instance changes the settings that still-pending sends see. Send failures are logged inside the
 * task, and callers get neither a result nor an exception.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using Connector.Common;

namespace Connector.Modules.MirerelSubscription.Core
{
    public class MailSender
    {
        #region Переменные

        /// <summary>
        /// Экземпляр.
        /// </summary>
        MailSender _instance = null;

        /// <summary>
        /// Filled by SetCredentials or overwritten by every SendMail call; Send returns early while
        /// it is null.
        /// </summary>
        private MailCredentials _credentials;

        /// <summary>
        /// Адрес отправителя.
        /// </summary>
        private static MailAddress _from;
        #endregion

        #region Конструкторы.

        /// <summary>
        /// Свойство. Возвращает экземпляр.
        /// </summary>
        public MailSender Instance => _instance ?? (_instance = new MailSender());

        #endregion
        public Logger Logger => MirerelLogger.Logger;

        /// <summary>
        /// This only affects direct calls to Send, because both SendMail overloads replace the
        /// field with freshly loaded settings.
        /// </summary>
        public void SetCredentials(MailCredentials credentials)
        {
            _credentials = credentials;
        }

        /// <summary>
        /// Отправка письма.
        /// </summary>
        /// <param name="list">Список отправляемых писем.</param>
        public void SendMail(List<MailMessage> list)
        {
            // Reloading on every call means edits to mailSettings.xml apply to the next send
            // without a restart.
            _credentials = MailCredentials.LoadCredentialFromXml();
            if (_credentials == null)
            {
                Logger.Error("Рассылка почты недоступна, не указаны параметры пользователя и сервера исходящих писем.", ExchangePlatform.Courier);
                return;
            }

            try
            {

                foreach (var message in list)
                {
                    // StartNew does not wait, so SendMail returns before any mail goes out, and
                    // the catch below only sees scheduling failures. Each iteration captures its
                    // own message variable, so every task sends a different message.
                    Task.Factory.StartNew(() => Send(message));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Рассылка почты недоступна ошибка " + ex.Message, ExchangePlatform.Courier);
            }
        }

        /// <summary>
        /// Отправка одного письма
        /// </summary>
        /// <param name="message"></param>
        public void SendMail(MailMessage message)
        {
            _credentials = MailCredentials.LoadCredentialFromXml();
            if (_credentials == null)
            {
                Logger.Error("Рассылка почты недоступна, не указаны параметры пользователя и сервера исходящих писем.", ExchangePlatform.Courier);
                return;
            }

            try
            {
                Task.Factory.StartNew(() => Send(message));

                // This blocks the calling thread for 500 ms after queuing; it does not wait for
                // completion, so a slower send still finishes after return.
                Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString(), ExchangePlatform.Courier);
            }
        }

        /// <summary>
        /// Выполняет отправку одного письма.
        /// </summary>
        /// <param name="message">Письмо.</param>
        public void Send(MailMessage message)
        {
            // Guards direct calls made before SetCredentials or SendMail has supplied settings.
            if (_credentials == null)
            {
                Logger.Error("Рассылка почты недоступна, т.к. не указаны параметры пользователя и сервера исходящих писем.", ExchangePlatform.Courier);
                return;
            }
            // A new client is used for each message and is disposed once the send finishes.
            using (SmtpClient smtp = new SmtpClient())
            {
                // In this branch EnableSsl is never assigned, so it keeps SmtpClient's default of
                // false.
                if (_credentials.UseAd)
                {
                    smtp.Host = _credentials.Host;
                    if (!string.IsNullOrEmpty(_credentials.Port))
                    {
                        // A non-numeric Port makes Convert.ToInt32 throw FormatException here,
                        // outside the try around Send, so the exception leaves Send and ends the
                        // task.
                        smtp.Port = System.Convert.ToInt32(_credentials.Port);
                    }
                    smtp.UseDefaultCredentials = true;
                    smtp.Credentials = CredentialCache.DefaultNetworkCredentials;
                    Logger.Info($"Подготовка к отправке письма : хост {smtp.Host} порт  {smtp.Port} пользователь  {smtp.Credentials}", ExchangePlatform.Courier);
                }
                else
                {
                    smtp.Credentials = new NetworkCredential(_credentials.UserName, _credentials.PassWord);
                    smtp.Host = _credentials.Host;
                    if (!string.IsNullOrEmpty(_credentials.Port))
                    {
                        smtp.Port = System.Convert.ToInt32(_credentials.Port);
                    }
                    smtp.EnableSsl = _credentials.EnableSsl;
                }

                try
                {
                    // SMTP errors are logged and not rethrown, so the message is simply dropped.
                    smtp.Send(message);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.ToString(), ExchangePlatform.Courier);
                }
            }
        }

        /// <summary>
        /// Получить отправителя.
        /// </summary>
        public static MailAddress GetFromAdress()
        {
            return From;
        }

        /// <summary>
        /// Отправитель.
        /// </summary>
        public static MailAddress From
        {
            // The first read builds the address from the UserName in mailSettings.xml and caches
            // it in a static field shared by all instances. Later file edits therefore do not
            // change it unless the setter assigns a new address.
            get => _from ?? (_from = new MailAddress(MailCredentials.LoadCredentialFromXml().UserName));
            set => _from = value;
        }
    }
}
