using System;
using System.Collections.Concurrent;
using System.Linq;
using Connector.Common.Core;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Common
{
    /// <summary>
    /// Расширения для получения данных из машиночитаемой доверенности в подпись.
    /// </summary>
    public static class MchdExtensions
    {
        #region Static Fields
        /// <summary>
        /// Машиночитаемые доверенности.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ISignatureMchdIdentify> SignatureMchdBuffer =
            new ConcurrentDictionary<string, ISignatureMchdIdentify>();
        #endregion

        #region Public Methods
        /// <summary>
        /// Empties the shared cache of file-based powers of attorney, so the next signing re-reads
        /// the files from disk instead of reusing bytes cached under the same name.
        /// </summary>
        public static void DisposeSignatureMchdBuffer()
        {
            SignatureMchdBuffer.Clear();
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Параметры подписи.</param>
        /// <param name="mchdSettings">Настройки машиночитаемой доверенности.</param>
        /// <param name="receiverEdiCode">ЭДО код получателя.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Признак успешной операции.</returns>
        public static bool TrySetMchd(this Signature signature, MchdSettings mchdSettings, string receiverEdiCode,
            IClientWrapper clientWrapper)
        {
            try
            {
                // A disabled setting counts as success and leaves the signature untouched. When
                // enabled, a null lookup result turns into false, and any exception is logged and
                // also returns false, so callers only ever see a flag.
                return !mchdSettings.CheckEnabled() || signature.TrySetMchd(GetDataFromMchd(mchdSettings, receiverEdiCode,
                    clientWrapper));
            }
            catch (Exception e)
            {
                Logger.CourierError("Не удалось получить машиночитаемую доверенность.", e, true);
                return false;
            }
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Параметры подписи.</param>
        /// <param name="mchdSettings">Настройки машиночитаемой доверенности.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Признак успешной операции.</returns>
        public static bool TrySetMchd(this Signature signature, MchdSettings mchdSettings, long documentId,
            IClientWrapper clientWrapper)
        {
            try
            {
                return !mchdSettings.CheckEnabled() || signature.TrySetMchd(GetDataFromMchd(mchdSettings, documentId,
                    clientWrapper));
            }
            catch (Exception e)
            {
                Logger.CourierError("Не удалось получить машиночитаемую доверенность.", e, true);
                return false;
            }
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Параметры подписи.</param>
        /// <param name="mchdSettings">Настройки машиночитаемой доверенности.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Признак успешной операции.</returns>
        public static bool TrySetMchd(this SignedContent signature, MchdSettings mchdSettings, long documentId,
            IClientWrapper clientWrapper)
        {
            try
            {
                return !mchdSettings.CheckEnabled() || signature.TrySetMchd(GetDataFromMchd(mchdSettings, documentId,
                    clientWrapper));
            }
            catch (Exception e)
            {
                Logger.CourierError("Не удалось получить машиночитаемую доверенность.", e, true);
                return false;
            }
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Параметры подписи.</param>
        /// <param name="mchdSettings">Настройки машиночитаемой доверенности.</param>
        /// <param name="document">Документ.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Признак успешной операции.</returns>
        public static bool TrySetMchd(this Signature signature, MchdSettings mchdSettings, Document document,
            IClientWrapper clientWrapper)
        {
            try
            {
                return !mchdSettings.CheckEnabled() || signature.TrySetMchd(GetDataFromMchd(mchdSettings, document,
                    clientWrapper));
            }
            catch (Exception e)
            {
                Logger.CourierError("Не удалось получить машиночитаемую доверенность.", e, true);
                return false;
            }
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Параметры подписи.</param>
        /// <param name="mchdSettings">Настройки машиночитаемой доверенности.</param>
        /// <param name="document">Документ.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Признак успешной операции.</returns>
        public static bool TrySetMchd(this SignedContent signature, MchdSettings mchdSettings, Document document,
            IClientWrapper clientWrapper)
        {
            try
            {
                return !mchdSettings.CheckEnabled() || signature.TrySetMchd(GetDataFromMchd(mchdSettings, document,
                    clientWrapper));
            }
            catch (Exception e)
            {
                Logger.CourierError("Не удалось получить машиночитаемую доверенность.", e, true);
                return false;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Получить данные о машиночитаемой доверенности.
        /// </summary>
        /// <param name="settings">Настройки машиночитаемой доверенности.</param>
        /// <param name="receiverEdiCode">Идентификатор получателя.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Данные о доверенности.</returns>
        private static ISignatureMchdIdentify GetDataFromMchd(MchdSettings settings, string receiverEdiCode,
            IClientWrapper clientWrapper)
        {
            // Если есть предпочтения в подписании по умолчанию доверенностью, то возвращаем ее.
            if (settings.DefaultMchd.Enabled && !settings.ContragentSettings.Enabled)
            {
                // A default power of attorney with per-counterparty rules switched off
                // short-circuits the lookup, so the receiver is never queried.
                return GetSignatureMchd(settings.DefaultMchd);
            }
            // Если задано подписывать доверенностью определенного контрагента, то находим эту доверенность.
            var receiver = settings.ContragentSettings.ContragentMchdRules?.Any(x => !x.NeedCheckEdiCode) == true
                ? clientWrapper.ComClient.Company(receiverEdiCode)
                : null;
            // The company lookup above runs only when some rule matches by Id. If none does,
            // receiver stays null, and the Id branch is never evaluated because every rule then
            // checks the EDI code.
            var contragentMchdRule = settings.ContragentSettings.ContragentMchdRules?.FirstOrDefault(x =>
                (x.NeedCheckEdiCode && x.EdiCode == receiverEdiCode) || (!x.NeedCheckEdiCode && x.Id == receiver.Id));
            // A missing rule is passed on as null, and the shared overload decides between the
            // default and none.
            return GetDataFromMchd(settings, contragentMchdRule);
        }
        /// <summary>
        /// Получить данные о машиночитаемой доверенности.
        /// </summary>
        /// <param name="settings">Настройки машиночитаемой доверенности.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Данные о доверенности.</returns>
        private static ISignatureMchdIdentify GetDataFromMchd(MchdSettings settings, long documentId,
            IClientWrapper clientWrapper)
        {
            // Если есть предпочтения в подписании по умолчанию доверенностью, то возвращаем ее.
            if (settings.DefaultMchd.Enabled && !settings.ContragentSettings.Enabled)
            {
                return GetSignatureMchd(settings.DefaultMchd);
            }
            // Если задано подписывать доверенностью определенного контрагента, то находим
            // этого контрагента по документу и по нему находим доверенность.
            var document = clientWrapper.GetDocumentCard(documentId).Item2;
            if (document == null)
            {
                throw new Exception(string.Format("Не удалось получить документ с идентификатором {0}.", documentId));
            }
            // When the participant is the sender, the seller code is used to identify it;
            // otherwise the buyer code is used.
            var participantEdiCode = document.ParticipantId == document.SenderId
                ? document.SellerCode
                : document.BuyerCode;
            var contragentMchdRule = settings.ContragentSettings.ContragentMchdRules?.FirstOrDefault(x =>
                (x.NeedCheckEdiCode && x.EdiCode == participantEdiCode)
                || (!x.NeedCheckEdiCode && x.Id == document.ParticipantId));
            return GetDataFromMchd(settings, contragentMchdRule);
        }
        /// <summary>
        /// Получить данные о машиночитаемой доверенности.
        /// </summary>
        /// <param name="settings">Настройки машиночитаемой доверенности.</param>
        /// <param name="document">Документ.</param>
        /// <param name="clientWrapper">Информация об аккаунте.</param>
        /// <returns>Данные о доверенности.</returns>
        private static ISignatureMchdIdentify GetDataFromMchd(MchdSettings settings, Document document,
            IClientWrapper clientWrapper)
        {
            // Если есть предпочтения в подписании по умолчанию доверенностью, то возвращаем ее.
            if (settings.DefaultMchd.Enabled && !settings.ContragentSettings.Enabled)
            {
                return GetSignatureMchd(settings.DefaultMchd);
            }
            // Если задано подписывать доверенностью определенного контрагента, то находим
            // этого контрагента по документу и по нему находим доверенность.
            var doc = string.IsNullOrEmpty(document.SellerCode) ? clientWrapper.GetDocument(document.Id).Item2 : document;
            if (doc == null)
            {
                // Unlike the documentId overload, a document that cannot be fetched yields null,
                // which TrySetMchd reports as false, without an exception.
                return null;
            }
            var participantEdiCode = doc.ParticipantId == doc.SenderId ? doc.SellerCode : doc.BuyerCode;
            var contragentMchdRule = settings.ContragentSettings.ContragentMchdRules?.FirstOrDefault(x =>
                (x.NeedCheckEdiCode && x.EdiCode == participantEdiCode)
                || (!x.NeedCheckEdiCode && x.Id == doc.ParticipantId));
            return GetDataFromMchd(settings, contragentMchdRule);
        }
        /// <summary>
        /// Получить данные о машиночитаемой доверенности.
        /// </summary>
        /// <param name="settings">Настройки машиночитаемой доверенности.</param>
        /// <param name="contragentMchdRule">Правило для контрагента.</param>
        /// <returns>Доверенность.</returns>
        private static ISignatureMchdIdentify GetDataFromMchd(MchdSettings settings, ContragentMchdRule contragentMchdRule)
        {
            // Если правило не найдено, то признак, что нужно использовать доверенность по умолчанию.
            if (contragentMchdRule == null)
            {
                // An empty SignedContent is not null, so applying it succeeds and clears every
                // power-of-attorney field on the signature, meaning it is signed without one.
                return settings.DefaultMchd.Enabled ? GetSignatureMchd(settings.DefaultMchd) : new SignedContent();
            }
            // Если контрагенту не нужно подписывать доверенностью.
            if (string.IsNullOrWhiteSpace(contragentMchdRule.MchdName))
            {
                // A rule with a blank power-of-attorney name explicitly means "sign without one",
                // handled the same way as the empty result above.
                return new SignedContent();
            }
            var mchd = settings.ContragentSettings.MchdItems
                .FirstOrDefault(x => x.Name == contragentMchdRule?.MchdName);
            if (mchd == null)
            {
                // A rule that names a power of attorney absent from MchdItems is a configuration
                // error. It throws with the counterparty details, so the log shows which rule is
                // broken.
                throw new Exception(string.Format("Не удалось найти настройку машиночитаемой доверенности для контрагента: идентификатор {0}, ИНН {1}, КПП {2}, ИдУчЭДО {3}.",
                    contragentMchdRule.Id,
                    contragentMchdRule.Inn,
                    contragentMchdRule.Kpp,
                    contragentMchdRule.EdiCode
                    ));
            }
            return GetSignatureMchd(mchd);
        }
        /// <summary>
        /// Получить данные о машиночитаемой доверенности для подписи.
        /// </summary>
        /// <param name="mchd">Доверенность.</param>
        /// <returns>Данные о доверенности для подписи.</returns>
        private static ISignatureMchdIdentify GetSignatureMchd(Mchd mchd)
        {
            // Stays null for an unknown view type or incomplete settings, which callers turn into
            // a false result.
            ISignatureMchdIdentify result = null;
            if (mchd.MchdViewType == MchdViewType.File)
            {
                // File contents are cached by power-of-attorney name for the life of the process.
                // Changing a file has no effect until DisposeSignatureMchdBuffer is called, and
                // two settings sharing a name share one entry.
                if (!SignatureMchdBuffer.TryGetValue(mchd.Name, out ISignatureMchdIdentify value))
                {
                    // Both the document and its detached signature must exist. Otherwise nothing
                    // is cached and null is returned, so a file added later is picked up on the
                    // next call.
                    if (!string.IsNullOrEmpty(mchd.FileName) && !string.IsNullOrEmpty(mchd.FilePath) && System.IO.File.Exists(mchd.FilePath)
                        && !string.IsNullOrEmpty(mchd.SignaturePath) && System.IO.File.Exists(mchd.SignaturePath))
                    {
                        value = new SignedContent
                        {
                            MchdUuid = null,
                            MchdAccessMode = null,
                            MchdFileName = mchd.FileName,
                            MchdFile = System.IO.File.ReadAllBytes(mchd.FilePath),
                            MchdSignature = System.IO.File.ReadAllBytes(mchd.SignaturePath)
                        };
                        // TryAdd keeps whichever value was stored first when calls race. This call
                        // still returns its own freshly read copy.
                        SignatureMchdBuffer.TryAdd(mchd.Name, value);
                    }
                }
                result = value;
            }
            else if (mchd.MchdViewType == MchdViewType.Uuid)
            {
                // Identification by Uuid needs both the Uuid and the access mode. Neither is
                // cached, since nothing is read from disk.
                if (!string.IsNullOrEmpty(mchd.Uuid) && !string.IsNullOrEmpty(mchd.AccessMode))
                {
                    result = new SignedContent
                    {
                        MchdUuid = mchd.Uuid,
                        MchdAccessMode = mchd.AccessMode,
                        MchdFileName = null,
                        MchdFile = null,
                        MchdSignature = null
                    };
                }
            }
            return result;
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Подпись.</param>
        /// <param name="mchd">Машиночитаемая доверенность.</param>
        /// <returns>Признак успешной операции.</returns>
        private static bool TrySetMchd(this Signature signature, ISignatureMchdIdentify mchd)
        {
            // Null means no usable power of attorney was found, and the signature is left
            // unmodified.
            if (mchd == null)
            {
                return false;
            }
            // All five fields are overwritten together, so values from a previous file-based or
            // Uuid-based choice never survive into the other mode.
            signature.MchdUuid = mchd.MchdUuid;
            signature.MchdAccessMode = mchd.MchdAccessMode;
            signature.MchdFileName = mchd.MchdFileName;
            signature.MchdFile = mchd.MchdFile;
            signature.MchdSignature = mchd.MchdSignature;
            return true;
        }
        /// <summary>
        /// Заполнить данные о доверенности.
        /// </summary>
        /// <param name="signature">Подпись.</param>
        /// <param name="mchd">Машиночитаемая доверенность.</param>
        /// <returns>Признак успешной операции.</returns>
        private static bool TrySetMchd(this SignedContent signature, ISignatureMchdIdentify mchd)
        {
            if (mchd == null)
            {
                return false;
            }
            signature.MchdUuid = mchd.MchdUuid;
            signature.MchdAccessMode = mchd.MchdAccessMode;
            signature.MchdFileName = mchd.MchdFileName;
            signature.MchdFile = mchd.MchdFile;
            signature.MchdSignature = mchd.MchdSignature;
            return true;
        }
        #endregion
    }
}
