/*
 * Brings the stored courier settings up to scheme version 4, one version step at a time. Older
 * releases kept some values only in a CourierSettings.xml file beside the executing assembly. For
 * those, the file is read again with the Migrations.V0 or Migrations.V2 model classes, and
 * per-account download and signing-filter settings are copied into the current account objects.
 * After each step the current settings object records its new SchemeVersion and is passed to
 * UpdateSettings. This lets the next step in StartMigration, and the next program start, see the
 * version it reached.
 */
namespace CourierPlatform.Settings
{
    using Connector.Common.Core;
    using Connector.Common.Settings;
    using CourierPlatform.Core;
    using CourierPlatform.Settings.Migrations.V0;
    using CourierPlatform.Settings.Migrations.V2;
    using Syletro.Eds.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// Воркер миграций настроек
    /// </summary>
    internal class MigrationWorker
    {
        /// <summary>
        /// The API address written in place of OldApiUrl by the version 4 steps.
        /// </summary>
        private const string NewApiUrl = "https://courier-demo-api.courier.example/";
        /// <summary>
        /// Replaced only on an exact, case-sensitive string match, so a value with any other form
        /// stays as it is.
        /// </summary>
        private const string OldApiUrl = "https://courier-demo.courier.example/api/";
        private const string ExtensionXml = ".xml";
        /// <summary>
        /// The live settings object that every migration step reads, changes and then hands to
        /// UpdateSettings.
        /// </summary>
        private readonly ICourierSettings _courierSettings;
        public MigrationWorker(ICourierSettings courierSettings)
        {
            _courierSettings = courierSettings;
        }

        /// <summary>
        /// Запустить миграции
        /// </summary>
        public void StartMigration()
        {
            // With no accounts nothing is migrated, and SchemeVersion is not changed either.
            if (_courierSettings.Accounts == null || !_courierSettings.Accounts.Any())
                return;

            // The checks are separate ifs, not else-ifs, so the steps chain within one call:
            // version 1 runs MigrateToV2, which sets 2, so MigrateToV3 runs next, then
            // MigrateToV4. Version 0 jumps straight to 4. Version 4 or higher matches nothing. A
            // step that returns early without raising the version stops the chain.
            if (_courierSettings.SchemeVersion == 0)
                MigrateV0ToV4();
            if (_courierSettings.SchemeVersion == 1)
                MigrateToV2();
            if (_courierSettings.SchemeVersion == 2)
                MigrateToV3();
            if (_courierSettings.SchemeVersion == 3)
                MigrateToV4();
        }

        /// <summary>
        /// Миграция с 0 до 4 версии
        /// </summary>
        private void MigrateV0ToV4()
        {
            Logger.Write("Миграция настроек Сфера Курьер на версию 4");

            // The old settings file must sit in the same folder as the running assembly.
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), "CourierSettings.xml");
            // If the old file is missing, the method returns before SchemeVersion is set. The
            // version stays 0, and the migration runs again on the next start.
            if (!File.Exists(path))
                return;

            // The old file is reopened and deserialized once for every current account. A failure
            // for one account is logged in the catch below, and the loop goes on with the next
            // account.
            foreach (var account in _courierSettings.Accounts)
            {
                try
                {
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        var deserializer = new XmlSerializer(typeof(Migrations.V0.CourierSettings));
                        var settings = deserializer.Deserialize(fs) as Migrations.V0.CourierSettings ?? throw new Exception();
                        // An account is matched on both Login and IdEdo. A current account with no
                        // match in the old file is left unchanged.
                        var account1 = settings.Accounts?.FirstOrDefault(x => x.Login == account.Login && x.IdEdo == account.IdEdo);

                        if (account1 != null)
                        {
                            var documentTypeFilter = new List<string>();
                            // Old signing filters were bool flags, with null read as false. They
                            // are turned here into the document type codes the current model
                            // lists.
                            var type = account1.Sign.Filters.Type;

                            if (type.UPD_SF.GetValueOrDefault())
                                documentTypeFilter.Add("UPD_SF");
                            if (type.UPD_Dop.GetValueOrDefault())
                                documentTypeFilter.Add("UPD_DOP");
                            if (type.UPD_SfDop.GetValueOrDefault())
                                documentTypeFilter.Add("UPD_SF_DOP");
                            if (type.UKD_Sf.GetValueOrDefault())
                                documentTypeFilter.Add("UCD_CSF");
                            if (type.UKD_Dis.GetValueOrDefault())
                                documentTypeFilter.Add("UCD_DIC");
                            if (type.UKD_SfDis.GetValueOrDefault())
                                documentTypeFilter.Add("UCD_CSF_DIC");

                            // When any fine-grained UPD/UKD flag is set, only those codes plus
                            // WAYBILL for Torg12 are kept, and UPD, UKD, Invoice and
                            // CorrectionInvoice are ignored. For example, UPD_SF=true with
                            // UPD=true gives just UPD_SF.
                            if (documentTypeFilter.Any())
                            {
                                if (type.Torg12.GetValueOrDefault())
                                    documentTypeFilter.Add("WAYBILL");
                            }
                            else
                            {
                                if (type.Torg12.GetValueOrDefault())
                                    documentTypeFilter.Add("WAYBILL");
                                if (type.UKD.GetValueOrDefault())
                                {
                                    documentTypeFilter.Add("UCD_CSF");
                                    documentTypeFilter.Add("UCD_DIC");
                                    documentTypeFilter.Add("UCD_CSF_DIC");
                                }
                                if (type.UPD.GetValueOrDefault())
                                {
                                    documentTypeFilter.Add("UPD_DOP");
                                    documentTypeFilter.Add("UPD_SF");
                                    documentTypeFilter.Add("UPD_SF_DOP");
                                }
                                if (type.Invoice.GetValueOrDefault())
                                    documentTypeFilter.Add("SF");
                                if (type.CorrectionInvoice.GetValueOrDefault())
                                    documentTypeFilter.Add("CSF");
                            }

                            // The codes are appended to whatever DocumentType already holds, not
                            // put in its place.
                            account.Sign.Filters.Type.DocumentType.AddRange(documentTypeFilter);
                            var download = account1.Download;
                            // An unparsable or empty form string leaves the enum at its default
                            // value, because the TryParse result is ignored.
                            Enum.TryParse(download.DocumentForm, out DocumentForm df);
                            Enum.TryParse(download.TicketForm, out DocumentForm tf);
                            // Both download directions are switched on for every migrated account,
                            // whatever the old file held.
                            account.Download.DirectionOut = true;
                            account.Download.DirectionIn = true;
                            account.Download.Enabled = download.Enabled;
                            account.Download.Ticket = new Ticket
                            {
                                Enabled = download.IsLoadTickets,
                                Form = tf,
                                Mask = download.TicketNameMask,
                                Path = download.TicketsPath
                            };
                            // The whole Document object is replaced, so any download document
                            // values the current settings held before are dropped. The lists start
                            // empty and are filled from the old values below.
                            account.Download.Document = new Connector.Common.Settings.Document
                            {
                                Enabled = download.Enabled,
                                Form = df,
                                Mask = download.FileNameMask,
                                ByContragents = download.UseDownloadContragentsFilter,
                                ByTypeCode = download.UseDownloadDocumentFilter,
                                ByTypeCodesPriority = download.UseDownloadDocumentPriority,
                                Contragents = new List<Contragent>(),
                                DateFrom = download.StartDateFrom,
                                DateTo = download.StartDateTo,
                                ExternMask = download.ExternPathMask,
                                IsDocflowCompleted = download.IsDocflowCompleted,
                                IsPdf = download.IsPdf,
                                IsProtocol = download.IsProtocol,
                                IsSign = download.IsSign,
                                Path = download.DownLoadPath,
                                TypeCodes = new List<string>(),
                                TypeCodesPriority = new List<string>()
                            };

                            if (download.Contragents != null)
                            {
                                foreach (var contragent in download.Contragents)
                                {
                                    account.Download.Document.Contragents.Add(contragent);
                                }
                                //если при миграции выяснилось, что есть контрагенты, то при серилизации не надо 
                                //явно выводить как true признак, что фильтр включен
                                if (account.Download.Document.Contragents.Any())
                                {
                                    account.Download.Document.ByContragents = true;
                                }
                            }
                            // Null old lists are skipped, which leaves the new lists empty rather
                            // than null.
                            if (download.DownloadDocumentFilter != null)
                            {
                                foreach (var item in download.DownloadDocumentFilter)
                                {
                                    account.Download.Document.TypeCodes.Add(item);
                                }
                            }
                            if (download.DownloadDocumentPriority != null)
                            {
                                foreach (var item in download.DownloadDocumentPriority)
                                {
                                    account.Download.Document.TypeCodesPriority.Add(item);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка обновление настроек для пользователя {account.Login}", e);
                }
            }

            // The URL is changed only after the loop, so even if some accounts fail, the URL and
            // the version still move forward.
            if(_courierSettings.ApiUrl == OldApiUrl)
            {
                _courierSettings.ApiUrl = NewApiUrl;
            }

            // Setting version 4 here makes the later version checks in StartMigration fail, so
            // MigrateToV2, MigrateToV3 and MigrateToV4 do not run after this method.
            _courierSettings.SchemeVersion = 4;
            _courierSettings.UpdateSettings(_courierSettings as CourierSettings);
            Logger.Write("Миграция настроек Сфера Курьер на версию 4 успешно завершена");
        }
        
        /// <summary>
        /// Миграция на 2 версию файла настроек
        /// </summary>
        private void MigrateToV2()
        {
            // Works only on the current settings objects: unlike the other file-based steps, it
            // reads no old file.
            Logger.Write("Миграция настроек Сфера Курьер на версию 2");
            foreach (var account in _courierSettings.Accounts)
            {
                var list = new List<string>();
                // Maps the older bool signing flags to type codes. For example, UpdInvoice and
                // UcdDic set give UPD_SF and UCD_DIC, which are appended to DocumentType.
                if (account.Sign.Filters.Type.UpdInvoice)
                    list.Add("UPD_SF");
                if (account.Sign.Filters.Type.UpdInfo)
                    list.Add("UPD_DOP");
                if (account.Sign.Filters.Type.UpdInvoiceInfo)
                    list.Add("UPD_SF_DOP");
                if (account.Sign.Filters.Type.UcdInvoice)
                    list.Add("UCD_CSF");
                if (account.Sign.Filters.Type.UcdDic)
                    list.Add("UCD_DIC");
                if (account.Sign.Filters.Type.UcdInvoiceDic)
                    list.Add("UCD_CSF_DIC");

                account.Sign.Filters.Type.DocumentType.AddRange(list);

                //если при миграции выяснилось, что есть контрагенты, то при серилизации не надо 
                //явно выводить как true признак, что фильтр включен
                if (account.Download?.Document?.Contragents?.Any()== true)
                {
                    account.Download.Document.ByContragents = true;
                }
            }
            // Version 2 is stored, so StartMigration goes straight on to MigrateToV3 in the same
            // call.
            _courierSettings.SchemeVersion = 2;
            _courierSettings.UpdateSettings(_courierSettings as CourierSettings);
            Logger.Write("Миграция настроек Сфера Курьер на версию 2 успешно завершена");
        }

        /// <summary>
        /// Миграция с 2 на 3 версию
        /// </summary>
        private void MigrateToV3()
        {
            Logger.Write("Миграция настроек Сфера Курьер на версию 3");

            // Same old file location as the version 0 step. If the file is missing, the method
            // returns with the version still 2, and MigrateToV4 does not run either.
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), "CourierSettings.xml");
            if (!File.Exists(path))
                return;

            foreach (var account in _courierSettings.Accounts)
            {
                try
                {
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        var deserializer = new XmlSerializer(typeof(Migrations.V2.CourierSettings));
                        var settings = deserializer.Deserialize(fs) as Migrations.V2.CourierSettings ?? throw new Exception();
                        // First throws when no old account has the same Login and IdEdo. The catch
                        // below logs it, and that account stays unchanged.
                        var download = settings.Accounts?.First(x => x.Login == account.Login && x.IdEdo == account.IdEdo).Download;
                        // The signing filter is looked up by Login alone, so with several old
                        // accounts sharing a login, the first one's filter is used.
                        var filter = settings.Accounts?.First(x => x.Login == account.Login).Sign.Filters.Type.DocumentTypeFilter;
                        Enum.TryParse(download.DocumentForm, out DocumentForm df);
                        Enum.TryParse(download.TicketForm, out DocumentForm tf);
                        // As in the version 0 step, both directions are switched on and the
                        // Download Document object is rebuilt from the old values, dropping its
                        // previous contents.
                        account.Download.DirectionOut = true;
                        account.Download.DirectionIn = true;
                        account.Download.Enabled = download.Enabled;
                        account.Download.Ticket = new Ticket
                        {
                            Enabled = download.IsLoadTickets,
                            Form = tf,
                            Mask = download.TicketNameMask,
                            Path = download.TicketsPath
                        };
                        account.Download.Document = new Connector.Common.Settings.Document
                        {
                            Enabled = download.Enabled,
                            Form = df,
                            Mask = download.FileNameMask,
                            ByContragents = download.UseDownloadContragentsFilter,
                            ByTypeCode = download.UseDownloadDocumentFilter,
                            ByTypeCodesPriority = download.UseDownloadDocumentPriority,
                            Contragents = new List<Contragent>(),
                            DateFrom = download.StartDateFrom,
                            DateTo = download.StartDateTo,
                            ExternMask = download.ExternPathMask,
                            IsDocflowCompleted = download.IsDocflowCompleted,
                            IsPdf = download.IsPdf,
                            IsProtocol = download.IsProtocol,
                            IsSign = download.IsSign,
                            Path = download.DownLoadPath,
                            TypeCodes = new List<string>(),
                            TypeCodesPriority = new List<string>()
                        };

                        // Unlike the other steps, ByContragents is not forced to true here. It
                        // keeps the old UseDownloadContragentsFilter value even when contragents
                        // are copied.
                        if (download.Contragents != null)
                        {
                            foreach (var contragent in download.Contragents)
                            {
                                account.Download.Document.Contragents.Add(contragent);
                            }
                        }
                        if (download.DownloadDocumentFilter != null)
                        {
                            foreach (var item in download.DownloadDocumentFilter)
                            {
                                account.Download.Document.TypeCodes.Add(item);
                            }
                        }
                        if (download.DownloadDocumentPriority != null)
                        {
                            foreach (var item in download.DownloadDocumentPriority)
                            {
                                account.Download.Document.TypeCodesPriority.Add(item);
                            }
                        }

                        // The old DocumentTypeFilter codes are appended to DocumentType as they
                        // are, without any mapping.
                        if (filter != null)
                        {
                            foreach (var item in filter)
                            {
                                account.Sign.Filters.Type.DocumentType.Add(item);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка обновление настроек для пользователя {account.Login}", e);
                }
            }

            // The version and save happen even if every account failed in the loop, so this step
            // is not retried on a later start.
            _courierSettings.SchemeVersion = 3;
            _courierSettings.UpdateSettings(_courierSettings as CourierSettings);
            Logger.Write("Миграция настроек Сфера Курьер на версию 3 успешно завершена");
        }

        private void MigrateToV4()
        {
            // The start message is logged only when the URL really changes, but the version is
            // raised and saved in both cases.
            if(_courierSettings.ApiUrl == OldApiUrl)
            {
                Logger.Write("Миграция настроек Сфера Курьер на версию 4");
                _courierSettings.ApiUrl = NewApiUrl;
            }

            _courierSettings.SchemeVersion = 4;
            _courierSettings.UpdateSettings(_courierSettings as CourierSettings);
            Logger.Write("Миграция настроек Сфера Курьер на версию 4 успешно завершена");
        }
    }
}
