/*
 * Brings the stored courier settings file up to the newest scheme version. It reads the file as
 * the class that matches its recorded version, then steps it through one conversion per version.
 * StartMigration is the entry point: it compares the in-memory SchemeVersion with
 * ActualSchemeVersion, loads the file through LoadSettingsByVersion and LoadSettings, and runs an
 * ascending chain of type checks in which each MigrateToVn turns a version n-1 object into a
 * version n object. Each step begins with CreateSettingsWithUnchangedParameters, a
 * serialize-then-deserialize copy into the next type, and then fills the members whose shape
 * changed from the previous object. The final object is cloned into the injected ICourierSettings
 * and saved, while the V4 and V9 steps also write ApiUrl directly into that injected object.
 */
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V02;
using CourierPlatform.Settings.Migration.Versions.V03;
using CourierPlatform.Settings.Migration.Versions.V04;
using CourierPlatform.Settings.Migration.Versions.V05;
using CourierPlatform.Settings.Migration.Versions.V06;
using CourierPlatform.Settings.Migration.Versions.V07;
using CourierPlatform.Settings.Migration.Versions.V08;
using CourierPlatform.Settings.Migration.Versions.V09;
using CourierPlatform.Settings.Migration.Versions.V10;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V12;
using CourierPlatform.Settings.Migration.Versions.V13;
using CourierPlatform.Settings.Migration.Versions.V14;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V16;
using CourierPlatform.Settings.Migration.Versions.V17;
using CourierPlatform.Settings.Migration.Versions.V18;
using CourierPlatform.Settings.Migration.Versions.V19;
using CourierPlatform.Settings.Migration.Versions.V20;
using CourierPlatform.Settings.Migration.Versions.V21;
using CourierPlatform.Core;
using Connector.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Sphere.Shared.Core;
using Syletro.Eds.Core;
using Ninject;

namespace CourierPlatform.Settings.Migration
{
    /// <summary>
    /// Выполняет миграцию настроек.
    /// </summary>
    internal class MigrationWorker
    {
        /// <summary>
        /// Объект, содержащий настройки.
        /// </summary>
        private readonly ICourierSettings _courierSettings;

        /// <summary>
        /// Актуальная версия схемы настроек.
        /// </summary>
        public static SchemeVersion ActualSchemeVersion
        {
            get
            {
                // Enum.GetValues returns the members sorted by their underlying value, so Last
                // yields the member with the highest value, not the one declared last.
                // StartMigration compares the stored integer SchemeVersion against this value, so
                // an enum member with a higher value becomes the target of every migration run and
                // the number that ends the fast path.
                return Enum.GetValues(typeof(SchemeVersion)).Cast<SchemeVersion>().Last();
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="courierSettings">Объект, содержащий настройки.</param>
        public MigrationWorker(ICourierSettings courierSettings)
        {
            // This instance is the live settings object for the whole run. StartMigration reads
            // its SchemeVersion, CloneFrom copies the migrated values into it, Save persists it,
            // and MigrateToV4 and MigrateToV9 change its ApiUrl directly instead of changing the
            // object being migrated.
            this._courierSettings = courierSettings;
        }

        /// <summary>
        /// Загружает настройки определенного типа из файла настроек.
        /// </summary>
        /// <typeparam name="T">Тип.</typeparam>
        /// <returns>Настройки.</returns>
        private T LoadSettings<T>() where T : class
        {
            // default(T) is null because T is constrained to a class, so every failure path below
            // ends with a null return, which StartMigration treats as nothing usable to migrate.
            T result = default(T);
            // Every exception raised inside, from locating, opening or parsing the file, is caught
            // below. A caller therefore never sees an exception from this method, only a null
            // result.
            try
            {
                // The file name is fixed and resolved against the directory of the executing
                // assembly. If GetDirectoryName returns null, Path.Combine with an empty string
                // leaves only the bare file name, which then resolves against the process working
                // directory. The same file is read for every version type, so only T decides how
                // its XML is interpreted.
                string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "CourierSettings.xml");
                // A missing file is logged as a plain message, not as an error. The method returns
                // null, and StartMigration then finishes with false.
                if (File.Exists(path))
                {
                    // The stream is opened read-only and disposed when the using block ends. This
                    // keeps the file from being held open between the repeated loads that
                    // StartMigration may perform on it.
                    using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        // A new XmlSerializer is built for T on each call. By default
                        // XmlSerializer skips elements and attributes it does not recognize, so a
                        // file written under another scheme version can still deserialize into T.
                        // Members absent from T are dropped, and members absent from the file keep
                        // their defaults.
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        // The as-cast yields null if Deserialize produces no usable T. That case
                        // is logged below instead of throwing.
                        T deserializedObj = serializer.Deserialize(fileStream) as T;
                        if (deserializedObj != null)
                        {
                            result = deserializedObj;
                        }
                        else
                        {
                            Logger.Write($"Десериализация файла настроек [{path}] завершилась неудачей.");
                        }
                    }
                }
                else
                {
                    // Only the message is written here, and result stays null.
                    Logger.Write($"Не найден файл настроек [{path}].");
                }
            }
            catch (Exception exp)
            {
                // Malformed XML, a root element that T does not accept, or an I/O failure ends up
                // here. The error is logged with the type name, and the method still returns null.
                Logger.Error($"Ошибка загрузки настроек типа {typeof(T).Name}.", exp, true);
            }

            return result;
        }

        /// <summary>
        /// Загружает настройки определенной версии из файла настроек.
        /// </summary>
        /// <param name="settingsVersion">Версия настроек.</param>
        /// <returns>Настройки.</returns>
        private IBaseCourierSettings LoadSettingsByVersion(int settingsVersion)
        {
            // Maps a stored integer version to the class that knows that scheme's layout. Each
            // case reads the same file with a different type. An integer that matches none of the
            // listed members goes to default and returns null, which StartMigration turns into a
            // false result.
            switch (settingsVersion)
            {
                // V0 and V1 fall through to the same load, so a file recorded as version 0 enters
                // the chain at the V01 to V02 step exactly like a version 1 file.
                case (int)SchemeVersion.V0:
                case (int)SchemeVersion.V1:
                    return this.LoadSettings<Versions.V01.CourierSettings>();
                case (int)SchemeVersion.V2:
                    return this.LoadSettings<Versions.V02.CourierSettings>();
                case (int)SchemeVersion.V3:
                    return this.LoadSettings<Versions.V03.CourierSettings>();
                case (int)SchemeVersion.V4:
                    return this.LoadSettings<Versions.V04.CourierSettings>();
                case (int)SchemeVersion.V5:
                    return this.LoadSettings<Versions.V05.CourierSettings>();
                case (int)SchemeVersion.V6:
                    return this.LoadSettings<Versions.V06.CourierSettings>();
                case (int)SchemeVersion.V7:
                    return this.LoadSettings<Versions.V07.CourierSettings>();
                case (int)SchemeVersion.V8:
                    return this.LoadSettings<Versions.V08.CourierSettings>();
                case (int)SchemeVersion.V9:
                    return this.LoadSettings<Versions.V09.CourierSettings>();
                case (int)SchemeVersion.V10:
                    return this.LoadSettings<Versions.V10.CourierSettings>();
                case (int)SchemeVersion.V11:
                    return this.LoadSettings<Versions.V11.CourierSettings>();
                case (int)SchemeVersion.V12:
                    return this.LoadSettings<Versions.V12.CourierSettings>();
                case (int)SchemeVersion.V13:
                    return this.LoadSettings<Versions.V13.CourierSettings>();
                case (int)SchemeVersion.V14:
                    return this.LoadSettings<Versions.V14.CourierSettings>();
                case (int)SchemeVersion.V15:
                    return this.LoadSettings<Versions.V15.CourierSettings>();
                case (int)SchemeVersion.V16:
                    return this.LoadSettings<Versions.V16.CourierSettings>();
                case (int)SchemeVersion.V17:
                    return this.LoadSettings<Versions.V17.CourierSettings>();
                case (int)SchemeVersion.V18:
                    return this.LoadSettings<Versions.V18.CourierSettings>();
                case (int)SchemeVersion.V19:
                    return this.LoadSettings<Versions.V19.CourierSettings>();
                case (int)SchemeVersion.V20:
                    return this.LoadSettings<Versions.V20.CourierSettings>();
                case (int)SchemeVersion.V21:
                    return this.LoadSettings<Versions.V21.CourierSettings>();
                case (int)SchemeVersion.V22:
                    // V22 loads the unqualified CourierSettings, the same type MigrateToV22
                    // returns and the one StartMigration accepts as fully migrated.
                    return this.LoadSettings<CourierSettings>();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Создает новый объект с настройками на основании старых настроек с сохранением параметров.
        /// </summary>
        /// <typeparam name="TSource">Тип старых настроек.</typeparam>
        /// <typeparam name="TTarget">Тип новых настроек.</typeparam>
        /// <param name="oldCourierSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private TTarget CreateSettingsWithUnchangedParameters<TSource, TTarget>(TSource oldCourierSettings)
        {
            // The source object is serialized, and that output is deserialized as TTarget, giving
            // a newly constructed object that keeps whatever values the round trip carries over.
            // The MigrateTo steps then copy the renamed or moved members by hand from oldSettings,
            // which this call leaves unchanged. Edits made to the returned object therefore never
            // reach the source object that later lines in the same step read from.
            return Sphere.Shared.Core.SerializationHelper.DeserializeObject<TTarget>(Sphere.Shared.Core.SerializationHelper.SerializeObject(oldCourierSettings));
        }

        /// <summary>
        /// Выполняет миграцию настроек.
        /// </summary>
        public bool StartMigration()
        {
            // Returns true when no migration is needed or when the chain reached the current type.
            // Returns false when the file could not be loaded, when its version had no matching
            // class, or when an exception escaped a step.
            Logger.Write("Проверка необходимости миграции настроек СФЕРА Курьер.");
            try
            {
                // The fast path compares the version held in memory with the highest enum value.
                // When they are equal, the file is not read at all.
                if (this._courierSettings.SchemeVersion == (int)ActualSchemeVersion)
                {
                    Logger.Write("Миграция настроек СФЕРА Курьер не требуется.");
                    return true;
                }

                // загружаем настройки с учетом того, что версия схемы может отличаться
                IBaseCourierSettings temp = this.LoadSettingsByVersion(this._courierSettings.SchemeVersion);
                // The version stored inside the file can differ from the one the in-memory object
                // reports, and then the file is read a second time with the class for the file's
                // own version. Example: memory says 5, but the file read as V05 holds
                // SchemeVersion 22. The second load reads it as CourierSettings, and the branch
                // below copies it in and returns true. If the second load yields an older class,
                // the chain starts from that class instead.
                if (temp != null &&
                    this._courierSettings.SchemeVersion != temp.SchemeVersion)
                {
                    // If the file's own version has no case in LoadSettingsByVersion, temp becomes
                    // null here. Every type check below then fails, and the method returns false.
                    temp = this.LoadSettingsByVersion(temp.SchemeVersion);
                    // This early exit copies the loaded values into the live object but does not
                    // call Save, because in this case the file on disk already holds the current
                    // scheme.
                    if (temp is CourierSettings settings)
                    {
                        this._courierSettings.CloneFrom(settings);
                        Logger.Write("Миграция настроек СФЕРА Курьер не требуется.");
                        return true;
                    }
                }

                // The checks run in ascending order, and each one reassigns temp, so a single pass
                // carries any loaded version to the end. Example: a V18 object skips every check
                // up to V17, then becomes V19, V20, V21 and finally CourierSettings. Each check is
                // evaluated only once, so a check placed out of order would leave the object stuck
                // at an intermediate type.
                if (temp is Versions.V01.CourierSettings settingsV01)
                {
                    // MigrateToV2 builds the sign document type list from three generations of
                    // flags. See that method for the priority between them.
                    temp = this.MigrateToV2(settingsV01);
                }

                if (temp is Versions.V02.CourierSettings settingsV02)
                {
                    temp = this.MigrateToV3(settingsV02);
                }

                if (temp is Versions.V03.CourierSettings settingsV03)
                {
                    // MigrateToV4 changes only the live ApiUrl. The object it returns differs from
                    // its input only in type and version number.
                    temp = this.MigrateToV4(settingsV03);
                }

                if (temp is Versions.V04.CourierSettings settingsV04)
                {
                    // MigrateToV5 has no per-account try/catch. An exception for any account
                    // therefore reaches the outer catch and stops the whole migration with false.
                    temp = this.MigrateToV5(settingsV04);
                }

                if (temp is Versions.V05.CourierSettings settingsV05)
                {
                    // MigrateToV6 deduplicates contragents and fills EdiCode from the old Iuedo
                    // values.
                    temp = this.MigrateToV6(settingsV05);
                }

                if (temp is Versions.V06.CourierSettings settingsV06)
                {
                    // MigrateToV7, like MigrateToV5, has no per-account try/catch, so a failure
                    // there aborts the chain.
                    temp = this.MigrateToV7(settingsV06);
                }

                if (temp is Versions.V07.CourierSettings settingsV07)
                {
                    // MigrateToV8 resolves static settings from the container to build each
                    // account folder. It also has no per-account try/catch.
                    temp = this.MigrateToV8(settingsV07);
                }

                if (temp is Versions.V08.CourierSettings settingsV08)
                {
                    // MigrateToV9 reverses the ApiUrl replacement made by MigrateToV4.
                    temp = this.MigrateToV9(settingsV08);
                }

                if (temp is Versions.V09.CourierSettings settingsV09)
                {
                    // MigrateToV10 rewrites the ExternMask placeholder without a per-account
                    // try/catch.
                    temp = this.MigrateToV10(settingsV09);
                }

                if (temp is Versions.V10.CourierSettings settingsV10)
                {
                    temp = this.MigrateToV11(settingsV10);
                }

                if (temp is Versions.V11.CourierSettings settingsV11)
                {
                    temp = this.MigrateToV12(settingsV11);
                }

                if (temp is Versions.V12.CourierSettings settingsV12)
                {
                    temp = this.MigrateToV13(settingsV12);
                }

                if (temp is Versions.V13.CourierSettings settingsV13)
                {
                    temp = this.MigrateToV14(settingsV13);
                }

                if (temp is Versions.V14.CourierSettings settingsV14)
                {
                    temp = this.MigrateToV15(settingsV14);
                }
            
                if (temp is Versions.V15.CourierSettings settingsV15)
                {
                    temp = this.MigrateToV16(settingsV15);
                }

                if (temp is Versions.V16.CourierSettings settingsV16)
                {
                    temp = this.MigrateToV17(settingsV16);
                }

                if (temp is Versions.V17.CourierSettings settingsV17)
                {
                    temp = this.MigrateToV18(settingsV17);
                }

                if (temp is Versions.V18.CourierSettings settingsV18)
                {
                    temp = this.MigrateToV19(settingsV18);
                }

                if (temp is Versions.V19.CourierSettings settingsV19)
                {
                    // The steps to V20, V21 and V22 only change the type and the version number.
                    temp = this.MigrateToV20(settingsV19);
                }

                if (temp is Versions.V20.CourierSettings settingsV20)
                {
                    temp = this.MigrateToV21(settingsV20);
                }

                if (temp is Versions.V21.CourierSettings settingsV21)
                {
                    temp = this.MigrateToV22(settingsV21);
                }

                // Reaching the current type means the chain ran to its end. Per-account errors
                // caught inside a step do not stop it, so a saved file can still contain accounts
                // whose step logged an error.
                if (temp is CourierSettings settingsV22)
                {
                    // CloneFrom runs before Save so that the values persisted are the migrated
                    // ones, not the values the live object held before migration.
                    this._courierSettings.CloneFrom(settingsV22);
                    this._courierSettings.Save();
                    Logger.Write("Миграция настроек до актуальной версии настроек СФЕРА Курьер успешно завершена.");
                    return true;
                }
            }
            catch (Exception exp)
            {
                // Any exception not caught inside a step, including one from CloneFrom or Save,
                // ends here and leads to a false result. An ApiUrl change made by MigrateToV4 or
                // MigrateToV9 on the live object remains in place.
                Logger.Error("Миграция настроек до актуальной версии настроек СФЕРА Курьер завершена с ошибкой.", exp, true);
            }

            // Also reached when temp is null, or when it is not one of the known classes after the
            // chain.
            return false;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 1 на версию 2.
        /// </summary>
        /// <param name="oldSettings">Старые настройки обработки входящих документов.</param>
        /// <returns>Новые настройки обработки входящих документов.</returns>
        private Versions.V02.CourierSettings MigrateToV2(Versions.V01.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 2.");
            // oldSettings remains the source for the flag fields read below. The DocumentType list
            // in the new object is filled from them.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V01.CourierSettings, Versions.V02.CourierSettings>(oldSettings);

            // Миграция фильтра по типам документов подписчика
            foreach (var account in result.Accounts)
            {
                try
                {
                    // Old and new accounts are matched on both Login and IdEdo. When nothing
                    // matches, oldAccount is null and the first flag read throws. The catch below
                    // logs it, and that account keeps only the values from the round trip.
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    List<string> docTypes = new List<string>();
                    // Three flag sets are tried in order, and a later set is consulted only when
                    // the earlier ones produced no code. In this first set, each flag maps to
                    // exactly one code.
                    if (oldAccount.Sign.Filters.Type.UpdInvoice)
                        docTypes.Add("UPD_SF");
                    if (oldAccount.Sign.Filters.Type.UpdInfo)
                        docTypes.Add("UPD_DOP");
                    if (oldAccount.Sign.Filters.Type.UpdInvoiceInfo)
                        docTypes.Add("UPD_SF_DOP");
                    if (oldAccount.Sign.Filters.Type.UcdInvoice)
                        docTypes.Add("UCD_CSF");
                    if (oldAccount.Sign.Filters.Type.UcdDic)
                        docTypes.Add("UCD_DIC");
                    if (oldAccount.Sign.Filters.Type.UcdInvoiceDic)
                        docTypes.Add("UCD_CSF_DIC");
                    // The second set is used only when none of the first six flags is set.
                    // Example: if all first-set flags are false and UPD_SF and Torg12 are true,
                    // the result is UPD_SF and WAYBILL.
                    if (!docTypes.Any())
                    {
                        if (oldAccount.Sign.Filters.Type.UPD_SF)
                            docTypes.Add("UPD_SF");
                        if (oldAccount.Sign.Filters.Type.UPD_Dop)
                            docTypes.Add("UPD_DOP");
                        if (oldAccount.Sign.Filters.Type.UPD_SfDop)
                            docTypes.Add("UPD_SF_DOP");
                        if (oldAccount.Sign.Filters.Type.UKD_Sf)
                            docTypes.Add("UCD_CSF");
                        if (oldAccount.Sign.Filters.Type.UKD_Dis)
                            docTypes.Add("UCD_DIC");
                        if (oldAccount.Sign.Filters.Type.UKD_SfDis)
                            docTypes.Add("UCD_CSF_DIC");
                        if (oldAccount.Sign.Filters.Type.Torg12)
                            docTypes.Add("WAYBILL");
                        // In the third set, the broad flags each expand to several codes. Example:
                        // only UPD and Invoice set gives UPD_DOP, UPD_SF, UPD_SF_DOP and SF. With
                        // no flag set in any of the three sets, the list stays empty.
                        if (!docTypes.Any())
                        {
                            if (oldAccount.Sign.Filters.Type.UKD)
                            {
                                docTypes.Add("UCD_CSF"); docTypes.Add("UCD_DIC"); docTypes.Add("UCD_CSF_DIC");
                            }

                            if (oldAccount.Sign.Filters.Type.UPD)
                            {
                                docTypes.Add("UPD_DOP"); docTypes.Add("UPD_SF"); docTypes.Add("UPD_SF_DOP");
                            }

                            if (oldAccount.Sign.Filters.Type.Invoice)
                                docTypes.Add("SF");
                            if (oldAccount.Sign.Filters.Type.CorrectionInvoice)
                                docTypes.Add("CSF");
                        }
                    }

                    // AddRange appends the collected codes after any entries the round trip
                    // already placed in the list.
                    account.Sign.Filters.Type.DocumentType.AddRange(docTypes);
                }
                catch (Exception exp)
                {
                    // A failure affects only this account. The loop continues with the next one.
                    Logger.Error($"Ошибка обновления настроек для пользователя {account.Login}.", exp, true);
                }
            }

            // Each step stamps its own number on the result. The chain in StartMigration picks the
            // next step by the object's type, not by this number.
            result.SchemeVersion = 2;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 2 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 2 на версию 3.
        /// </summary>
        /// <param name="oldSettings">Старые настройки обработки входящих документов.</param>
        /// <returns>Новые настройки обработки входящих документов.</returns>
        private Versions.V03.CourierSettings MigrateToV3(Versions.V02.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 3.");
            // Version 3 gathers the flat download fields of version 2 into nested Ticket and
            // Document objects, so most download values are copied by hand below.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V02.CourierSettings, Versions.V03.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    // Matched on Login and IdEdo. A missing match makes the next line throw, and
                    // the catch below logs it for this account.
                    var old = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    var oldDownload = old.Download;
                    var oldDocTypes = old.Sign.Filters.Type.DocumentType;
                    // The return value of Enum.TryParse is ignored. A null or unrecognized string
                    // leaves docForm at the default value of DocumentForm, and ticketForm is
                    // treated the same way.
                    Enum.TryParse(oldDownload.DocumentForm, out Versions.V03.DocumentForm docForm);
                    Enum.TryParse(oldDownload.TicketForm, out Versions.V03.DocumentForm ticketForm);

                    // Both directions are switched on for every account, whatever the old settings
                    // held.
                    account.Download.DirectionOut = true;
                    account.Download.DirectionIn = true;
                    account.Download.Enabled = oldDownload.Enabled;
                    // The ticket options come from the flat version 2 fields: IsLoadTickets
                    // becomes Enabled, and TicketNameMask and TicketsPath become Mask and Path.
                    account.Download.Ticket = new Versions.V03.Ticket
                    {
                        Enabled = oldDownload.IsLoadTickets,
                        Form = ticketForm,
                        Mask = oldDownload.TicketNameMask,
                        Path = oldDownload.TicketsPath,
                    };
                    // Document.Enabled takes the same value as Download.Enabled. Contragents,
                    // TypeCodes and TypeCodesPriority start as empty lists and are filled from the
                    // old lists below, so a null old list leaves an empty list rather than null.
                    account.Download.Document = new Versions.V03.Document
                    {
                        Enabled = oldDownload.Enabled,
                        Form = docForm,
                        Mask = oldDownload.FileNameMask,
                        ByContragents = oldDownload.UseDownloadContragentsFilter,
                        ByTypeCode = oldDownload.UseDownloadDocumentFilter,
                        ByTypeCodesPriority = oldDownload.UseDownloadDocumentPriority,
                        Contragents = new List<Versions.V01.Contragent>(),
                        DateFrom = oldDownload.StartDateFrom,
                        DateTo = oldDownload.StartDateTo,
                        ExternMask = oldDownload.ExternPathMask,
                        IsDocflowCompleted = oldDownload.IsDocflowCompleted,
                        IsPdf = oldDownload.IsPdf,
                        IsProtocol = oldDownload.IsProtocol,
                        IsSign = oldDownload.IsSign,
                        Path = oldDownload.DownLoadPath,
                        TypeCodes = new List<string>(),
                        TypeCodesPriority = new List<string>()
                    };
                    if (oldDownload.Contragents != null)
                    {
                        foreach (var contragent in oldDownload.Contragents)
                        {
                            account.Download.Document.Contragents.Add(contragent);
                        }
                    }

                    if (oldDownload.DownloadDocumentFilter != null)
                    {
                        foreach (var code in oldDownload.DownloadDocumentFilter)
                        {
                            account.Download.Document.TypeCodes.Add(code);
                        }
                    }

                    if (oldDownload.DownloadDocumentPriority != null)
                    {
                        foreach (var code in oldDownload.DownloadDocumentPriority)
                        {
                            account.Download.Document.TypeCodesPriority.Add(code);
                        }
                    }

                    // Sign document types from version 2 are appended to the list the round trip
                    // produced in the new object.
                    if (oldDocTypes != null)
                    {
                        // для обработки
                        foreach (var code in oldDocTypes)
                        {
                            account.Sign.Filters.Type.DocumentType.Add(code);
                        }
                    }
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновления настроек для пользователя {account.Login}", exp, true);
                }
            }

            result.SchemeVersion = 3;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 3 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 3 на версию 4.
        /// </summary>
        /// <param name="oldSettings">Старые настройки обработки входящих документов.</param>
        /// <returns>Новые настройки обработки входящих документов.</returns>
        private Versions.V04.CourierSettings MigrateToV4(Versions.V03.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 4.");
            // No account data is touched in this step. The result is the round-trip copy with a
            // new version number.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V03.CourierSettings, Versions.V04.CourierSettings>(oldSettings);

            // ApiUrl is compared and rewritten on the live injected settings, not on result. When
            // it equals one fixed address, it is replaced by another. MigrateToV9 performs the
            // reverse replacement, so a file that passes through both steps ends with the address
            // this line checks for, whichever of the two it started with.
            if (this._courierSettings.ApiUrl == "https://courier-demo.example/api/")
            {
                this._courierSettings.ApiUrl = "https://courier-demo-api.example/";
            }

            result.SchemeVersion = 4;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 4 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 4 на версию 5.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V05.CourierSettings MigrateToV5(Versions.V04.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 5.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V04.CourierSettings, Versions.V05.CourierSettings>(oldSettings);
            // No try/catch wraps this loop. An exception for one account therefore propagates to
            // StartMigration and stops the whole migration.
            foreach (var account in result.Accounts)
            {
                // A Filters that is missing entirely is replaced by a new CertFilters.
                // CorrectionDocumentType is created here only when Filters already existed, so in
                // the first branch it keeps whatever the CertFilters constructor sets.
                if (account.Sign.Filters == null)
                {
                    account.Sign.Filters = new Versions.V05.CertFilters();
                }
                else if (account.Sign.Filters.CorrectionDocumentType == null)
                {
                    account.Sign.Filters.CorrectionDocumentType = new Versions.V05.CorrectionDocumentTypeCfg();
                }

                // ConnectorLogin is derived from the two identifying fields. Example: Login L with
                // a null or empty IdEdo gives L, and Login L with IdEdo E gives L_E. Later steps
                // use it in log messages, and MigrateToV8 builds the account folder from it.
                account.ConnectorLogin = string.IsNullOrEmpty(account.IdEdo)
                    ? account.Login
                    : $"{account.Login}_{account.IdEdo}";
            }

            result.SchemeVersion = 5;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 5 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 5 на версию 6.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V06.CourierSettings MigrateToV6(Versions.V05.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 6.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V05.CourierSettings, Versions.V06.CourierSettings>(oldSettings);

            foreach (var account in result.Accounts)
            {
                try
                {
                    // в загрузке обрабатываем случай, когда есть несколько контрагентов с одинаковыми ИНН, КПП и Наименованием
                    // мигрируем только первых, остальные пользователь должен будет проставить в настройках самостоятельно
                    var itemsAfterMigrationDownload = account.Download.Document.Contragents.GroupBy(x => new
                    {
                        x.Inn,
                        Kpp = x.Kpp ?? string.Empty,
                        x.Name,
                    }).Select(x => x.First()).ToList();
                    // The same grouping runs again to find groups with more than one entry. One
                    // log line per such group names the kept contragent so the user can review the
                    // duplicates.
                    var itemsThatWillHaveToChangeDownload = account.Download.Document.Contragents.GroupBy(x => new
                    {
                        x.Inn,
                        Kpp = x.Kpp ?? string.Empty,
                        x.Name,
                    })
                        .Where(x => x.Count() > 1)
                        .Select(x => x.First()).ToList();
                    account.Download.Document.Contragents = itemsAfterMigrationDownload;
                    foreach (var contragent in itemsThatWillHaveToChangeDownload)
                    {
                        Logger.Write($"При миграции настроек загрузки для учетной записи [{account.ConnectorLogin}] были исключены дубликаты для контрагента [{contragent.Name}], ИНН:[{contragent.Inn}], КПП:[{contragent.Kpp}].");
                    }

                    // в обработке обрабатываем случай, когда есть несколько контрагентов с одинаковыми ИНН, КПП и Наименованием
                    // мигрируем только первых, остальные пользователь должен будет проставить в настройках самостоятельно
                    var itemsAfterMigrationProcess = account.Sign.Filters.Contragent.Contragents.GroupBy(x => new
                    {
                        x.Inn,
                        Kpp = x.Kpp ?? string.Empty,
                        x.Name,
                    }).Select(x => x.First()).ToList();
                    // The sign contragent list goes through the same deduplication and logging as
                    // the download list, with its own message.
                    var itemsThatWillHaveToChangeProcess = account.Sign.Filters.Contragent.Contragents.GroupBy(x => new
                    {
                        x.Inn,
                        Kpp = x.Kpp ?? string.Empty,
                        x.Name,
                    })
                        .Where(x => x.Count() > 1)
                        .Select(x => x.First()).ToList();
                    account.Sign.Filters.Contragent.Contragents = itemsAfterMigrationProcess;
                    foreach (var contragent in itemsThatWillHaveToChangeProcess)
                    {
                        Logger.Write($"При миграции настроек обработки для учетной записи [{account.ConnectorLogin}] были исключены дубликаты для контрагента [{contragent.Name}], ИНН:[{contragent.Inn}], КПП:[{contragent.Kpp}].");
                    }

                    // The old account's contragent lists are used below to fill EdiCode on the
                    // kept entries. A missing old account makes the next line throw, and the catch
                    // logs it.
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // Null-conditional access turns a missing Download, Document, Sign, Filters or
                    // Contragent section into a null list. The loops below replace that null with
                    // an empty list, so nothing is copied.
                    var oldDownloadContragents = oldAccount.Download?.Document?.Contragents;
                    var oldProcessContragents = oldAccount.Sign?.Filters?.Contragent?.Contragents;
                    foreach (var contragent in oldDownloadContragents ?? new List<Versions.V01.Contragent>())
                    {
                        // Each old entry is looked up in the deduplicated list by Inn, Kpp and
                        // Name. When EqualsIgnoreNull matches their Kpp values, every old entry of
                        // one duplicate group finds the same kept element. That element therefore
                        // ends with the EdiCode of the last old entry in the group.
                        var migratedElement = account.Download.Document.Contragents.FirstOrDefault(x =>
                            x.Inn == contragent.Inn &&
                            x.Kpp.EqualsIgnoreNull(contragent.Kpp) &&
                            x.Name == contragent.Name);
                        // When no match is found, the old entry has no counterpart in the kept
                        // list. It is logged and skipped.
                        if (migratedElement == null)
                        {
                            // пользователь исключил этот элемент в соответствии с сообщением в логе выше
                            Logger.Write($"При миграции настроек загрузки для учетной записи [{account.ConnectorLogin}] не был осуществлен перенос контрагента {contragent}.");
                            continue;
                        }

                        // A null Iuedo becomes an empty EdiCode. An empty value is logged so the
                        // user knows to fill it in or remove the contragent.
                        migratedElement.EdiCode = contragent.Iuedo ?? string.Empty;
                        if (string.IsNullOrEmpty(migratedElement.EdiCode))
                        {
                            Logger.Write($"При миграции настроек загрузки для учетной записи [{account.ConnectorLogin}] не был задан ИдУчЭДО контрагента {contragent}. " +
                                         $"Необходимо заполнить ИдУчЭДО или исключить контрагента.");
                        }
                    }

                    // The sign contragent list gets the same lookup and EdiCode transfer as the
                    // download list above.
                    foreach (var contragent in oldProcessContragents ?? new List<Versions.V01.Contragent>())
                    {
                        var migratedElement = account.Sign.Filters.Contragent.Contragents.FirstOrDefault(x =>
                            x.Inn == contragent.Inn &&
                            x.Kpp.EqualsIgnoreNull(contragent.Kpp) &&
                            x.Name == contragent.Name);
                        if (migratedElement == null)
                        {
                            // пользователь исключил этот элемент в соответствии с сообщением в логе выше
                            Logger.Write($"При миграции настроек обработки для учетной записи [{account.ConnectorLogin}] не был осуществлен перенос контрагента {contragent}.");
                            continue;
                        }

                        migratedElement.EdiCode = contragent.Iuedo ?? string.Empty;
                        if (string.IsNullOrEmpty(migratedElement.EdiCode))
                        {
                            Logger.Write($"При миграции настроек обработки для учетной записи [{account.ConnectorLogin}] не был задан ИдУчЭДО контрагента {contragent}. " +
                                         $"Необходимо заполнить ИдУчЭДО или исключить контрагента.");
                        }
                    }
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновления настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 6;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 6 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 6 на версию 7.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V07.CourierSettings MigrateToV7(Versions.V06.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 7.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V06.CourierSettings, Versions.V07.CourierSettings>(oldSettings);
            // No try/catch here either, so a failure for any account aborts the whole migration in
            // StartMigration.
            foreach (var account in result.Accounts)
            {
                // When a folder flag and its subscription flag are both set, the plain flag is
                // cleared and only the subscription remains. Example: OnProcess true with
                // DocumentsSubscription true gives OnProcess false, while OnProcess true alone
                // stays true.
                if (account.Sign.Filters.Folder.OnProcess && account.Sign.Filters.Folder.DocumentsSubscription)
                {
                    account.Sign.Filters.Folder.OnProcess = false;
                }

                // Tickets follows the same rule against TicketsSubscription.
                if (account.Sign.Filters.Folder.Tickets && account.Sign.Filters.Folder.TicketsSubscription)
                {
                    account.Sign.Filters.Folder.Tickets = false;
                }
            }

            result.SchemeVersion = 7;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 7 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 7 на версию 8.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V08.CourierSettings MigrateToV8(Versions.V07.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 8.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V07.CourierSettings, Versions.V08.CourierSettings>(oldSettings);
            // The static settings are resolved from the application kernel once per step. The
            // GetPathCourier result is the base directory for every account folder.
            var settings = CourierPlatform.Kernel.Get<IStaticSettings>();
            foreach (var account in result.Accounts)
            {
                // Folder is the base path combined with ConnectorLogin, falling back to Login only
                // when ConnectorLogin is null. An empty ConnectorLogin is not null, so it does not
                // trigger the fallback.
                account.Folder = Path.Combine(settings.GetPathCourier(), account.ConnectorLogin ?? account.Login);
                // SendDraft is copied before Draft may be cleared on the next line. Reversing the
                // two would lose the draft setting for accounts that also have
                // DocumentsSubscription.
                account.Sign.SendDraft = account.Sign.Filters.Folder.Draft;
                if (account.Sign.Filters.Folder.Draft && account.Sign.Filters.Folder.DocumentsSubscription)
                {
                    account.Sign.Filters.Folder.Draft = false;
                }
            }

            result.SchemeVersion = 8;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 8 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 8 на версию 9.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V09.CourierSettings MigrateToV9(Versions.V08.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 9.");
            // As in MigrateToV4, only the live ApiUrl may change. The result is the plain
            // round-trip copy.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V08.CourierSettings, Versions.V09.CourierSettings>(oldSettings);

            // The reverse of the MigrateToV4 replacement: when the second fixed address is
            // present, it goes back to the first one.
            if (this._courierSettings.ApiUrl == "https://courier-demo-api.example/")
            {
                this._courierSettings.ApiUrl = "https://courier-demo.example/api/";
            }

            result.SchemeVersion = 9;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 9 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 9 на версию 10.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V10.CourierSettings MigrateToV10(Versions.V09.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 10.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V09.CourierSettings, Versions.V10.CourierSettings>(oldSettings);

            foreach (var account in result.Accounts)
            {
                // The {CourierFolder} placeholder in ExternMask is replaced by the name of the
                // DocumentFolder.CourierInbox member, as produced by ToString, and a null mask
                // becomes an empty string. Example: {CourierFolder}/x becomes CourierInbox/x.
                // There is no try/catch, so a null Download or Document aborts the migration.
                account.Download.Document.ExternMask = (account.Download.Document.ExternMask ?? string.Empty).Replace("{CourierFolder}", DocumentFolder.CourierInbox.ToString());
            }

            result.SchemeVersion = 10;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 10 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 10 на версию 11.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V11.CourierSettings MigrateToV11(Versions.V10.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 11.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V10.CourierSettings, Versions.V11.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    // The version 10 account supplies the fields whose location changes in version
                    // 11. A missing match on Login and IdEdo throws on the next line and is logged
                    // by the catch.
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // Folder flags move from Sign.Filters.Folder to Sign.Folder, and
                    // TicketsSubscriptionToken becomes the single SubscriptionToken.
                    account.Sign.Folder = new Versions.V11.FolderCfg()
                    {
                        Draft = oldAccount.Sign.Filters.Folder.Draft,
                        OnProcess = oldAccount.Sign.Filters.Folder.OnProcess,
                        Tickets = oldAccount.Sign.Filters.Folder.Tickets,
                        SubscriptionToken = oldAccount.Sign.Filters.Folder.TicketsSubscriptionToken,
                        DocumentsSubscription = oldAccount.Sign.Filters.Folder.DocumentsSubscription,
                        TicketsSubscription = oldAccount.Sign.Filters.Folder.TicketsSubscription
                    };

                    // Input and Output move from Sign into Sign.Filters.
                    account.Sign.Filters.Input = oldAccount.Sign.Input;
                    account.Sign.Filters.Output = oldAccount.Sign.Output;
                    // The new flag holds the negation of the old one: FutureDocSing true gives
                    // SignFutureDoc false, and FutureDocSing false gives true.
                    account.Sign.SignFutureDoc = !oldAccount.Sign.Filters.FutureDocSing;
                    account.Sign.ParentFirst = oldAccount.Sign.Filters.ParentFirst;
                    account.Sign.AutoInputDataOfSigner = oldAccount.Sign.Filters.AutoInputDataOfSigner;
                    // The external signature file setting moves from Upload.WithSignature into
                    // Sign as UseExternalSignatureFile.
                    account.Sign.UseExternalSignatureFile = new Versions.V11.UsePathSetting
                    {
                        Enabled = oldAccount.Upload.WithSignature.Enabled, 
                        Path = oldAccount.Upload.WithSignature.Path
                    };

                    // Inverted the same way as SignFutureDoc above.
                    account.Upload.UploadFutureDoc = !oldAccount.Upload.FutureDocSing;
                    account.Upload.Struct.ExtAtributeEnable = oldAccount.Upload.ExtAtributeEnable;
                    account.Upload.Struct.BindDocuments = oldAccount.Upload.BindDocuments;

                    // A new object is built field by field, so later edits to the new settings do
                    // not reach the version 10 object.
                    account.Upload.Struct.UploadCorrectStructDocument = new Versions.V01.UploadCorrectStructDocument
                    {
                        FileName = oldAccount.Upload.UploadCorrectStructDocument.FileName,
                        IdFile = oldAccount.Upload.UploadCorrectStructDocument.IdFile,
                        IuedoSenderReceiver = oldAccount.Upload.UploadCorrectStructDocument.IuedoSenderReceiver,
                        OperatorEDO = oldAccount.Upload.UploadCorrectStructDocument.OperatorEDO,
                        TdNumber = oldAccount.Upload.UploadCorrectStructDocument.TdNumber,
                        TotalSumm = oldAccount.Upload.UploadCorrectStructDocument.TotalSumm
                    };
                    
                    account.Upload.Struct.BindDocuments = oldAccount.Upload.BindDocuments;
                    account.Upload.Struct.ExtAtributeEnable = oldAccount.Upload.ExtAtributeEnable;

                    // Факторинги
                    if (oldAccount.Factoring != null)
                    {
                        // Factoring is copied only when the old account had a Factoring section.
                        // Otherwise the round-trip value stays.
                        account.Factoring.Enabled = oldAccount.Factoring.Enable;
                    }
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновления настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 11;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 11 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 11 на версию 12.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V12.CourierSettings MigrateToV12(Versions.V11.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 12.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V11.CourierSettings, Versions.V12.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // CanReload is carried over under the name CanReloadZip.
                    account.Download.Document.CanReloadZip = oldAccount.Download.Document.CanReload;
                    // Any document form other than Single turns IsTicket on. For Single, the value
                    // from the round trip stays.
                    if (oldAccount.Download.Document.Form != Versions.V03.DocumentForm.Single)
                    {
                        account.Download.Document.IsTicket = true;
                    }
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновления настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 12;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 12 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 12 на версию 13.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V13.CourierSettings MigrateToV13(Versions.V12.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 13.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V12.CourierSettings, Versions.V13.CourierSettings>(oldSettings);
            
            foreach (var account in result.Accounts)
            {
                try
                {
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // The correction fields move to Upload.Struct.Correction under new names, for
                    // example OperatorEDO becomes OperatorEdoInfo and TdNumber becomes
                    // CustomsDeclarationNumber. The values are copied unchanged.
                    account.Upload.Struct.Correction = new Versions.V13.CorrectionStructDocument
                    {
                        OperatorEdoInfo = oldAccount.Upload.Struct.UploadCorrectStructDocument.OperatorEDO,
                        SenderAndReceiverEdiCodes = oldAccount.Upload.Struct.UploadCorrectStructDocument.IuedoSenderReceiver,
                        FileId = oldAccount.Upload.Struct.UploadCorrectStructDocument.IdFile,
                        FileName = oldAccount.Upload.Struct.UploadCorrectStructDocument.FileName,
                        TotalSums = oldAccount.Upload.Struct.UploadCorrectStructDocument.TotalSumm,
                        CustomsDeclarationNumber = oldAccount.Upload.Struct.UploadCorrectStructDocument.TdNumber
                    };

                    // The property name changes spelling from ExtAtributeEnable to
                    // ExtAttributeEnable, so the value is copied by hand.
                    account.Upload.Struct.ExtAttributeEnable = oldAccount.Upload.Struct.ExtAtributeEnable;
                    // PackagesByXmlCard is always replaced with a fresh default object.
                    account.Upload.PackagesByXmlCard = new Versions.V13.PackagesByXmlCardCfg();
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновления настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 13;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 13 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 13 на версию 14.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V14.CourierSettings MigrateToV14(Versions.V13.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 14.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V13.CourierSettings, Versions.V14.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // Direction flags move from Download into Download.Filters, and the Is*
                    // document flags become NeedDownload* flags.
                    account.Download.Filters.DirectionIn = oldAccount.Download.DirectionIn;
                    account.Download.Filters.DirectionOut = oldAccount.Download.DirectionOut;
                    account.Download.Document.NeedDownloadPdf = oldAccount.Download.Document.IsPdf;
                    account.Download.Document.NeedDownloadProtocol = oldAccount.Download.Document.IsProtocol;
                    account.Download.Document.NeedDownloadSign = oldAccount.Download.Document.IsSign;
                    account.Download.Document.NeedDownloadTicket = oldAccount.Download.Document.IsTicket;
                    // From here on, separate Enabled flags and code lists become filter objects
                    // that each hold Enabled and a list. AddRange throws when an old list is null.
                    // The catch then logs the account, skipping the assignments after that point
                    // while keeping those before it.
                    account.Download.Document.Priority.Enabled = oldAccount.Download.Document.ByTypeCodesPriority;
                    account.Download.Document.Priority.DocumentTypeCodes.AddRange(oldAccount.Download.Document.TypeCodesPriority);
                    account.Download.Filters.DocumentType.Enabled = oldAccount.Download.Document.ByTypeCode;
                    account.Download.Filters.DocumentType.DocumentTypeCodes.AddRange(oldAccount.Download.Document.TypeCodes);
                    account.Download.Filters.Contragent.Enabled = oldAccount.Download.Document.ByContragents;
                    account.Download.Filters.Contragent.Contragents.AddRange(oldAccount.Download.Document.Contragents);
                    // Sign Input and Output become DirectionIn and DirectionOut, and Corrected and
                    // Original become CorrectedTypeCodes and OriginalTypeCodes.
                    account.Sign.Filters.DirectionIn = oldAccount.Sign.Filters.Input;
                    account.Sign.Filters.DirectionOut = oldAccount.Sign.Filters.Output;
                    account.Sign.Filters.CorrectionDocumentType.Enabled = oldAccount.Sign.Filters.CorrectionDocumentType.Enabled;
                    account.Sign.Filters.CorrectionDocumentType.CorrectedTypeCodes.AddRange(oldAccount.Sign.Filters.CorrectionDocumentType.Corrected);
                    account.Sign.Filters.CorrectionDocumentType.OriginalTypeCodes.AddRange(oldAccount.Sign.Filters.CorrectionDocumentType.Original);
                    account.Sign.Filters.DocumentType.Enabled = oldAccount.Sign.Filters.Type.Enabled;
                    account.Sign.Filters.DocumentType.DocumentTypeCodes.AddRange(oldAccount.Sign.Filters.Type.DocumentType);
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновление настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 14;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 14 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 14 на версию 15.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V15.CourierSettings MigrateToV15(Versions.V14.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 15.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V14.CourierSettings, Versions.V15.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // Upload.Struct becomes Upload.DocumentsStruct. When WithSignature is set,
                    // AutoInputDataOfSigner, ExtAttributeEnable and every Correction flag are
                    // forced off. Example: AutoInputDataOfSigner true with WithSignature true
                    // gives false, and with WithSignature false it stays true.
                    account.Upload.DocumentsStruct = new Versions.V15.UploadStruct
                    {
                        Enabled = oldAccount.Upload.Struct.Enabled, 
                        Path = oldAccount.Upload.Struct.Path,
                        AutoInputDataOfSigner = oldAccount.Upload.Struct.AutoInputDataOfSigner && !oldAccount.Upload.Struct.WithSignature,
                        ExtAttributeEnable = oldAccount.Upload.Struct.ExtAttributeEnable && !oldAccount.Upload.Struct.WithSignature,
                        BindDocuments = oldAccount.Upload.Struct.BindDocuments, 
                        WithSignature = oldAccount.Upload.Struct.WithSignature, 
                        Correction = new Versions.V15.CorrectionStruct
                        { 
                            FileId = oldAccount.Upload.Struct.Correction.FileId && !oldAccount.Upload.Struct.WithSignature,
                            FileName = oldAccount.Upload.Struct.Correction.FileName && !oldAccount.Upload.Struct.WithSignature,
                            OperatorEdoInfo = oldAccount.Upload.Struct.Correction.OperatorEdoInfo && !oldAccount.Upload.Struct.WithSignature,
                            SenderAndReceiverEdiCodes = oldAccount.Upload.Struct.Correction.SenderAndReceiverEdiCodes && !oldAccount.Upload.Struct.WithSignature,
                            TotalSums = oldAccount.Upload.Struct.Correction.TotalSums && !oldAccount.Upload.Struct.WithSignature,
                            CustomsDeclarationNumber = oldAccount.Upload.Struct.Correction.CustomsDeclarationNumber && !oldAccount.Upload.Struct.WithSignature
                        }
                    };
                    // NotStructByXmlCard becomes DocumentsNotStructByXmlCard with its three values
                    // copied.
                    account.Upload.DocumentsNotStructByXmlCard = new Versions.V15.UploadNotStructByXmlCard
                    {
                        Enabled = oldAccount.Upload.NotStructByXmlCard.Enabled,
                        Path = oldAccount.Upload.NotStructByXmlCard.Path, 
                        WithSignature = oldAccount.Upload.NotStructByXmlCard.WithSignature
                    };
                    
                    // Folders starts empty and is filled one folder at a time below. A null old
                    // Folders list throws in the loop and is logged by the catch.
                    account.Upload.DocumentsNotStructByName = new Versions.V15.UploadNotStructByName
                    {
                        Enabled = oldAccount.Upload.NotStructByName.Enabled, 
                        Folders = new List<Versions.V15.NotStructByNameFolder>(),
                        WithSignature = oldAccount.Upload.NotStructByName.WithSignature
                    };

                    foreach (var oldFolder in oldAccount.Upload.NotStructByName.Folders)
                    {
                        Versions.V15.NotStructByNameFolder folder = new Versions.V15.NotStructByNameFolder
                        {
                            Enabled = oldFolder.Enabled,
                            Path = oldFolder.Path,
                            Mask = oldFolder.Mask,
                            FormatDate = oldFolder.FormatDate
                        };
                        account.Upload.DocumentsNotStructByName.Folders.Add(folder);
                    }
                    
                    // SendSync takes the old Enabled value, so packages that were enabled send
                    // synchronously after migration. Correction starts as a default object.
                    account.Upload.DocumentPackages = new Versions.V15.UploadPackagesByXmlCard
                    {
                        Enabled = oldAccount.Upload.PackagesByXmlCard.Enabled,
                        Path = oldAccount.Upload.PackagesByXmlCard.Path, 
                        SendSync = oldAccount.Upload.PackagesByXmlCard.Enabled, 
                        Correction = new Versions.V15.CorrectionStruct()
                    };

                    // UploadTicket becomes Tickets, reusing the V11 UsePathSetting type, with
                    // TicketPath mapped to Path.
                    account.Upload.Tickets = new Versions.V11.UsePathSetting
                    {
                        Enabled = oldAccount.Upload.UploadTicket.Enabled, 
                        Path = oldAccount.Upload.UploadTicket.TicketPath
                    };
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновление настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 15;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 15 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 15 на версию 16.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V16.CourierSettings MigrateToV16(Versions.V15.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 16.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V15.CourierSettings, Versions.V16.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    // Version 16 adds a Filter suffix to the contragent, document type and
                    // correction filter members. Each one is copied with its Enabled flag and its
                    // lists.
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);

                    account.Download.Filters.ContragentFilter.Enabled = oldAccount.Download.Filters.Contragent.Enabled;
                    // AddRange appends the old entries to the list already present in the new
                    // object. A null on either side throws, and the catch logs it for this
                    // account.
                    account.Download.Filters.ContragentFilter.Contragents.AddRange(oldAccount.Download.Filters.Contragent.Contragents);

                    account.Download.Filters.DocumentTypeFilter.Enabled = oldAccount.Download.Filters.DocumentType.Enabled;
                    account.Download.Filters.DocumentTypeFilter.DocumentTypeCodes.AddRange(oldAccount.Download.Filters.DocumentType.DocumentTypeCodes);

                    account.Sign.Filters.ContragentFilter.Enabled = oldAccount.Sign.Filters.Contragent.Enabled;
                    account.Sign.Filters.ContragentFilter.Contragents.AddRange(oldAccount.Sign.Filters.Contragent.Contragents);

                    account.Sign.Filters.DocumentTypeFilter.Enabled = oldAccount.Sign.Filters.DocumentType.Enabled;
                    account.Sign.Filters.DocumentTypeFilter.DocumentTypeCodes.AddRange(oldAccount.Sign.Filters.DocumentType.DocumentTypeCodes);

                    account.Sign.Filters.CorrectionDocumentTypeFilter.Enabled = oldAccount.Sign.Filters.CorrectionDocumentType.Enabled;
                    account.Sign.Filters.CorrectionDocumentTypeFilter.OriginalTypeCodes.AddRange(oldAccount.Sign.Filters.CorrectionDocumentType.OriginalTypeCodes);
                    account.Sign.Filters.CorrectionDocumentTypeFilter.CorrectedTypeCodes.AddRange(oldAccount.Sign.Filters.CorrectionDocumentType.CorrectedTypeCodes);
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновление настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 16;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 16 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 16 на версию 17.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V17.CourierSettings MigrateToV17(Versions.V16.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 17.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V16.CourierSettings, Versions.V17.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    // Every account gets a new default MchdSettings, replacing whatever the round
                    // trip produced.
                    account.Mchd = new Versions.V17.MchdSettings();
                    // A filter stays enabled only when it has at least one entry. Example: Enabled
                    // true with an empty Contragents list becomes false, and Enabled false stays
                    // false. These four lines read the new object itself, not oldSettings.
                    account.Sign.Filters.ContragentFilter.Enabled = account.Sign.Filters.ContragentFilter.Enabled && account.Sign.Filters.ContragentFilter.Contragents.Any();
                    account.Sign.Filters.DocumentTypeFilter.Enabled = account.Sign.Filters.DocumentTypeFilter.Enabled && account.Sign.Filters.DocumentTypeFilter.DocumentTypeCodes.Any();
                    account.Download.Filters.ContragentFilter.Enabled = account.Download.Filters.ContragentFilter.Enabled && account.Download.Filters.ContragentFilter.Contragents.Any();
                    account.Download.Filters.DocumentTypeFilter.Enabled = account.Download.Filters.DocumentTypeFilter.Enabled && account.Download.Filters.DocumentTypeFilter.DocumentTypeCodes.Any();
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновление настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 17;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 17 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 17 на версию 18.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V18.CourierSettings MigrateToV18(Versions.V17.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 18.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V17.CourierSettings, Versions.V18.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    var oldAccount = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);
                    // DaysBefore becomes 0 when signing future documents was off, and null when it
                    // was on. Example: SignFutureDoc false gives 0.
                    account.Sign.DaysBefore = !oldAccount.Sign.SignFutureDoc ? 0 : (int?)null;
                    // Each plain code string becomes a DocumentTypeRule that carries only Code.
                    // Its other members keep their defaults.
                    foreach (var rule in oldAccount.Sign.Filters.DocumentTypeFilter.DocumentTypeCodes)
                    {
                        account.Sign.Filters.DocumentTypeFilter.DocumentTypeRules.Add(new Versions.V18.DocumentTypeRule
                        {
                            Code = rule
                        });
                    }

                    foreach (var rule in oldAccount.Download.Filters.DocumentTypeFilter.DocumentTypeCodes)
                    {
                        account.Download.Filters.DocumentTypeFilter.DocumentTypeRules.Add(new Versions.V18.DocumentTypeRule
                        {
                            Code = rule
                        });
                    }

                    // Sign contragents are copied field by field into ContragentRule. DaysBefore
                    // is not set here, so it keeps the rule's default.
                    foreach (var rule in oldAccount.Sign.Filters.ContragentFilter.Contragents)
                    {
                        account.Sign.Filters.ContragentFilter.ContragentRules.Add(new Versions.V18.ContragentRule
                        {
                            Id = rule.Id,
                            DirectionIn = rule.DirectionIn,
                            DirectionOut = rule.DirectionOut,
                            Inn = rule.Inn,
                            Kpp = rule.Kpp,
                            Ogrn = rule.Ogrn,
                            EdiCode = rule.EdiCode,
                            DocumentTypeCodes = rule.DocumentTypeCodes,
                            DocumentTypesMode = rule.DocumentTypesMode,
                            NeedCheckEdiCode = rule.NeedCheckEdiCode,
                            Name = rule.Name
                        });
                    }

                    // Download contragent rules get the same fields, plus an explicit DaysBefore
                    // of null.
                    foreach (var rule in oldAccount.Download.Filters.ContragentFilter.Contragents)
                    {
                        account.Download.Filters.ContragentFilter.ContragentRules.Add(new Versions.V18.ContragentRule
                        {
                            Id = rule.Id,
                            DirectionIn = rule.DirectionIn,
                            DirectionOut = rule.DirectionOut,
                            Inn = rule.Inn,
                            Kpp = rule.Kpp,
                            Ogrn = rule.Ogrn,
                            EdiCode = rule.EdiCode,
                            DocumentTypeCodes = rule.DocumentTypeCodes,
                            DocumentTypesMode = rule.DocumentTypesMode,
                            NeedCheckEdiCode = rule.NeedCheckEdiCode,
                            DaysBefore = null,
                            Name = rule.Name
                        });
                    }
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновление настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 18;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 18 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 18 на версию 19.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V19.CourierSettings MigrateToV19(Versions.V18.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 19.");
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V18.CourierSettings, Versions.V19.CourierSettings>(oldSettings);
            foreach (var account in result.Accounts)
            {
                try
                {
                    // Calling .Mchd directly on the FirstOrDefault result throws when no old
                    // account matches. The catch logs it, and the account keeps its round-trip
                    // Mchd.
                    var oldMchd = oldSettings.Accounts.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo).Mchd;
                    // The old flat Mchd settings become DefaultMchd inside the new MchdSettings.
                    // The old Enabled value is used for both the outer and the inner flag.
                    account.Mchd = new Versions.V19.MchdSettings
                    {
                        Enabled = oldMchd.Enabled,
                        DefaultMchd = new Versions.V19.DefaultMchd
                        {
                            Enabled = oldMchd.Enabled,
                            AccessMode = oldMchd.AccessMode,
                            FileName = oldMchd.FileName,
                            FilePath = oldMchd.FilePath,
                            InternalRegistrationDate = oldMchd.InternalRegistrationDate,
                            InternalRegistrationNumber = oldMchd.InternalRegistrationNumber,
                            SignaturePath = oldMchd.SignaturePath,
                            StartDate = oldMchd.StartDate,
                            Uuid = oldMchd.Uuid,
                            MchdViewType = oldMchd.MchdViewType
                        }
                    };
                }
                catch (Exception exp)
                {
                    Logger.Error($"Ошибка обновление настроек для пользователя {account.ConnectorLogin}.", exp, true);
                }
            }

            result.SchemeVersion = 19;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 19 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 19 на версию 20.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V20.CourierSettings MigrateToV20(Versions.V19.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 20.");
            // Only the type and version number change in this step. Every value comes from the
            // round trip.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V19.CourierSettings, Versions.V20.CourierSettings>(oldSettings);

            result.SchemeVersion = 20;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 20 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 20 на версию 21.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private Versions.V21.CourierSettings MigrateToV21(Versions.V20.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 21.");
            // As in MigrateToV20, only the type and version number change.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V20.CourierSettings, Versions.V21.CourierSettings>(oldSettings);

            result.SchemeVersion = 21;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 21 успешно завершена.");
            return result;
        }

        /// <summary>
        /// Выполняет миграцию настроек с версии 21 на версию 22.
        /// </summary>
        /// <param name="oldSettings">Старые настройки.</param>
        /// <returns>Новые настройки.</returns>
        private CourierSettings MigrateToV22(Versions.V21.CourierSettings oldSettings)
        {
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 22.");
            // The target is the unqualified CourierSettings, which StartMigration recognizes as
            // the end of the chain and clones into the live settings before saving.
            var result = this.CreateSettingsWithUnchangedParameters<Versions.V21.CourierSettings, CourierSettings>(oldSettings);

            result.SchemeVersion = 22;
            Logger.Write("Миграция настроек СФЕРА Курьер на версию 22 успешно завершена.");
            return result;
        }
    }
}
