/*
 * Checks an update server for a newer release; if one exists and updating is allowed, it downloads
 * and unpacks it, refreshes the launcher files and starts the launcher. Execute drives the flow.
 * CheckNewVersion fetches the list through GetVersionList and stores the highest newer version in
 * _actualVersion. DownloadActualVersion and StartUpdater then use that value for the request and
 * folder paths. Each instance owns one HttpClient that Execute disposes when done, so server calls
 * must come before that. Errors are logged and swallowed at each level rather than passed up.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Ionic.Zip;
using Sphere.Shared.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Xml;

namespace Service.UpdateWatcher
{
    public class UpdateWatcherProcess
    {
        private const string UpdateServiceUrl = "https://update.example/api/";

        private static readonly string Launcher = Path.Combine(StaticSettings.Paths.Root, "Launcher");
        /// <summary>
        /// Only these file names are copied into the launcher folder; the set uses the default
        /// case-sensitive comparer, so names must match exactly.
        /// </summary>
        private static readonly HashSet<string> LauncherFiles = new HashSet<string> { "DotNetZip.dll", "Launcher.exe", "NLog.dll", "NLog.config" };

        private readonly ConnectorSettings _connectorSettings;
        private readonly string _currentVersion;
        private readonly HttpClient _httpClient;
        private readonly string _pathUpdate;
        /// <summary>
        /// Filled by CheckNewVersion only when a newer version is found; the download request and
        /// extraction paths depend on it.
        /// </summary>
        private string _actualVersion;

        public UpdateWatcherProcess(ConnectorSettings connectorSettings)
        {
            _currentVersion = typeof(UpdateWatcherProcess).Assembly.GetName().Version.ToString();
            _connectorSettings = connectorSettings;
            _pathUpdate = Path.Combine(StaticSettings.Paths.Root, "Update");

            // With a proxy URL set, requests go through that proxy using the configured user name
            // and password, sent up front; local addresses aren't bypassed.
            if (!string.IsNullOrEmpty(_connectorSettings.Proxy?.Url))
            {
                var credential = new NetworkCredential
                {
                    Password = _connectorSettings.Proxy.GetPassword(),
                    UserName = _connectorSettings.Proxy.UserName
                };

                var webProxy = new WebProxy(_connectorSettings.Proxy.Url, false) { UseDefaultCredentials = false, Credentials = credential };

                var httpClientHandler = new HttpClientHandler
                {
                    Proxy = webProxy,
                    PreAuthenticate = true,
                    UseDefaultCredentials = false,
                    Credentials = credential
                };
                _httpClient = new HttpClient(httpClientHandler) { BaseAddress = new Uri(UpdateServiceUrl) };
            }
            else
            {
                _httpClient = new HttpClient
                {
                    BaseAddress = new Uri(UpdateServiceUrl)
                };
            }
            // A non-empty UpdateServer.txt in the root folder replaces the client built above with
            // a plain one whose base address is the file's text; text that isn't a valid URI makes
            // the constructor throw.
            var pathUpdateServerTxt = Path.Combine(StaticSettings.Paths.Root, "UpdateServer.txt");
            if (File.Exists(pathUpdateServerTxt))
            {
                var searchUpdateServerUrl = File.ReadAllText(pathUpdateServerTxt);
                if (!string.IsNullOrEmpty(searchUpdateServerUrl))
                {
                    _httpClient = new HttpClient { BaseAddress = new Uri(searchUpdateServerUrl) };
                }
            }
        }

        public bool CheckNewVersion()
        {
            var newVersion = false;
            try
            {
                var versionTree = GetVersionList();
                if (versionTree.Update != null)
                {
                    var maxVersion = versionTree.Update.Max(x => new Version(x.ActualVersion));
                    if (new Version(_currentVersion) < maxVersion)
                    {
                        _actualVersion = maxVersion.ToString();
                        newVersion = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write("При проверке наличия новых версий произошла ошибка.", e);
                return newVersion;
            }

            return newVersion;
        }

        public void Execute(bool manualUpdate, CancellationToken cancellationToken)
        {
            try
            {
                Logger.Write("Проверка обновлений.");
                if (CheckNewVersion())
                {
                    Logger.Write("Доступна новая версия СФЕРА Коннектор.");
                    // Non-short-circuit OR: either automatic updates in settings or a manual
                    // request lets the download go ahead.
                    if (_connectorSettings.AutoUpdate | manualUpdate)
                    {
                        // The update folder is wiped and recreated so files from an earlier
                        // download can't mix with the new version.
                        if (Directory.Exists(_pathUpdate))
                        {
                            Directory.Delete(_pathUpdate, true);
                        }
                        Directory.CreateDirectory(_pathUpdate);
                        DownloadActualVersion();
                        StartUpdater();
                    }
                    else
                    {
                        // Without permission to update, only a warning is written through
                        // WriteMail.
                        Logger.WriteMail("Доступна новая версия СФЕРА Коннектор. Для обновления зайдите в общие настройки и нажмите кнопку \"Обновить вручную\"");
                    }
                }
                else
                {
                    Logger.Write("Новой версии обновлений СФЕРА Коннектора не найдено.");
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка обновления.", e);
            }
            finally
            {
                // After this, the instance can no longer reach the server.
                _httpClient.Dispose();
            }
        }

        public string GetActualVersion()
        {
            // Queries the server again; returns an empty string when no newer version exists.
            if (!CheckNewVersion())
                return string.Empty;
            return _actualVersion;
        }

        public VersionTree GetVersionList()
        {
            var versionTree = new VersionTree();
            try
            {
                var result = _httpClient.GetStringAsync("connectors/getversionlist").Result;
                // The Base64 payload is expected between one leading and one trailing character,
                // which are cut off before decoding to UTF-8 XML.
                result = result.Substring(1, result.Length - 2);
                var bytes = Convert.FromBase64String(result);
                var result2 = Encoding.UTF8.GetString(bytes);
                if (!string.IsNullOrEmpty(result2))
                {
                    // With no resolver set, external references in the XML are not fetched.
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(result2);
                    versionTree = SerializationHelper.DeserializeObject<VersionTree>(xmlDocument.OuterXml);
                }
                else
                {
                    Logger.Write("Сервер автообновлений недоступен.");
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка при получении списка версий СФЕРА Коннектор.", e);
            }
            // On any failure the default VersionTree is returned instead of an exception.
            return versionTree;
        }

        private void DownloadActualVersion()
        {
            Logger.Write("Загрузка актуальной версии: " + _actualVersion);
            var readAsByteArrayAsync = _httpClient.GetAsync("connectors/getupdate/" + _actualVersion.Replace('.', '_')).Result.Content.ReadAsByteArrayAsync();
            var fileResult = Path.Combine(_pathUpdate, _actualVersion);
            var zipPath = fileResult + ".zip";
            File.WriteAllBytes(zipPath, readAsByteArrayAsync.Result);
            Logger.Write("Загрузка актуальной версии завершена.");
            Logger.Write("Запущена распаковка архива: " + zipPath + ".");
            using (var zipFile = ZipFile.Read(zipPath))
            {
                zipFile.ExtractAll(fileResult);
            }
            File.Delete(zipPath);
            Logger.Write("Архив " + Path.GetFileName(zipPath) + " распакован в папку " + fileResult + ".");
        }

        private void StartUpdater()
        {
            var pathActualVersion = Path.Combine(_pathUpdate, _actualVersion);
            // Only files directly in the version folder count; if there are none, nothing is
            // copied or started.
            var filesToUpdate = Directory.GetFiles(pathActualVersion);
            if (filesToUpdate.Any())
            {
                var updateLauncher = UpdateLauncher();
                if (updateLauncher)
                {
                    Logger.Write("Сборка Launcher обновлена успешно.");
                    // The launcher is started from the root Launcher folder only when every
                    // launcher file copied without error.
                    Process.Start(Path.Combine(Launcher, "Launcher.exe"));
                }
                else
                {
                    Logger.Write("Не удалось обновить сборку Launcher.");
                }
            }
        }

        private bool UpdateLauncher()
        {
            Logger.Write("Запущено обновление Launcher.");
            var statusUpdate = true;
            var pathLauncher = Path.Combine(_pathUpdate, _actualVersion, "Launcher");
            // A release without a Launcher subfolder counts as success, so the existing launcher
            // is started unchanged.
            if (Directory.Exists(pathLauncher))
            {
                var files = Directory.GetFiles(pathLauncher);
                if (!Directory.Exists(Launcher))
                {
                    Directory.CreateDirectory(Launcher);
                }
                var updateFiles = files.Where(x => LauncherFiles.Contains(Path.GetFileName(x)));
                foreach (var updateFile in updateFiles)
                {
                    // A failed copy marks the update as failed, but the remaining files are still
                    // tried.
                    try
                    {
                        // Existing launcher files are overwritten.
                        File.Copy(updateFile, Path.Combine(Launcher, Path.GetFileName(updateFile)), true);
                        Logger.Write("Файл " + Path.GetFileName(updateFile) + " обновлён.");
                    }
                    catch (Exception e)
                    {
                        Logger.Write("Ошибка копирования файла " + updateFile + ".", e);
                        statusUpdate = false;
                    }
                }
            }

            return statusUpdate;
        }
    }
}
