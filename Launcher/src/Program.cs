/*
 * Stops the connector's UI processes and its Windows service, then either installs the files
 * staged under the Update folder or copies a saved version back from the Backup folder, and
 * finally restarts the service and the UI. Main works out the install root once and stores it in
 * static fields that every other method reads, so Main must run first. Start drives the sequence:
 * it closes the UI, stops the service and polls until the service reports Stopped. It then calls
 * UpdateFiles, which uses ReplaceDirectory and ReplaceFile and backs up each replaced file under
 * Backup\<installed version>, or it calls RestoreBackupFiles followed by TurnOffAutoUpdate. The
 * boolean from that branch decides whether StartService runs, and the UI is reopened only if
 * CloseUi had closed it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using Connector.UI.Service;
using Launcher.Service;
using NLog;
using ConfigWorker = Launcher.ConfigWorker;

namespace Launcher
{
    /// <summary>
    /// Обновление и восстановление сервиса
    /// Программа
    /// 1) Закрывает графический интерфейс и останавливает сервис
    /// 2) Выполняет обновление или восстановление файлов
    /// 3) При восстановлении отключает автообновление в settings
    /// 4) Запускает сервис
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Name of the UI executable, joined to the install root in Main to build
        /// _connectorUiExePath.
        /// </summary>
        private static readonly string ConnectorUiExeName = "Connector.UI.exe";
        /// <summary>
        /// Files with these extensions in an update folder are never moved into place, so existing
        /// .config files survive an update. The match uses List.Contains, so it is case-sensitive:
        /// ".CONFIG" would not be skipped.
        /// </summary>
        private static readonly List<string> IgnoreExtension = new List<string> { ".config", ".msi" };
        /// <summary>
        /// Threshold for recovery targets. Restoring any version lower than this removes the
        /// Connector.Modules.*.dll files from the install root.
        /// </summary>
        private static readonly Version VersionWithIncludedAdditionalModules = new Version("24.0.0");
        
        /// <summary>
        /// Backup\&lt;version&gt; holds the files displaced by an update, and recovery later reads
        /// from the same layout.
        /// </summary>
        private const string BackupFolderName = "Backup";
        /// <summary>
        /// Process name without ".exe", which is the form UiProcesses.Get is called with.
        /// </summary>
        private const string ConnectorUiName = "Connector.UI";
        private const string DllExtension = ".dll";
        private const string ServiceExeName = "service.exe";
        /// <summary>
        /// Windows service name passed to every ConnectorServiceInstaller call.
        /// </summary>
        private const string ServiceName = "ElrotorConnectorService";
        /// <summary>
        /// Update holds one version subfolder. The first one GetDirectories returns is installed,
        /// and the whole Update folder is deleted after success.
        /// </summary>
        private const string UpdateFolderName = "Update";
        /// <summary>
        /// Subfolders handled in their own pass, both in the backup and in the update layout.
        /// </summary>
        private const string X64DirectoryName = "x64";
        private const string X86DirectoryName = "x86";

        /// <summary>
        /// Set only on the recovery path in Main. Only RestoreBackupFiles and
        /// DeleteIncludedAdditionalModulesIfNecessary read it, and both run only when isRecovery is
        /// true.
        /// </summary>
        private static string _recoveryVersion;
        /// <summary>
        /// Install root, assigned in Main before Start, so every path built elsewhere depends on
        /// Main running first.
        /// </summary>
        private static string _servicePath;
        private static string _connectorUiExePath;

        public static void Main(string[] args)
        {
            // The launcher's own folder. Its parent is treated as the install root, so the
            // launcher must sit one level below it, for example <root>\Launcher\Launcher.exe gives
            // <root>.
            var servicePathObject = Directory.GetParent(Assembly.GetExecutingAssembly().Location);

            // A launcher placed at a drive root has no grandparent folder, and the program stops
            // before touching anything.
            if (servicePathObject?.Parent == null)
            {
                Console.WriteLine("Не удалось получить путь до службы.");
                return;
            }

            _servicePath = servicePathObject.Parent.FullName;
            _connectorUiExePath = Path.Combine(_servicePath, ConnectorUiExeName);
            // "recovery" may appear at any position, but the version is always read from the
            // second argument. For example, "recovery 23.5.1" restores 23.5.1, while "23.5.1
            // recovery" tries to parse "recovery" as the version and fails.
            if (args.Contains("recovery"))
            {
                // Recovery needs administrator rights. The plain update path performs no such
                // check.
                if (IsUserAdministrator())
                {
                    _recoveryVersion = args.ElementAtOrDefault(1);
                    // Version.TryParse rejects strings such as "abc" or "23", because a Version
                    // needs at least two numeric parts.
                    if (!string.IsNullOrEmpty(_recoveryVersion) && Version.TryParse(_recoveryVersion, out _))
                    {
                        Start(isRecovery: true);
                        return;
                    }
                    else
                    {
                        Console.WriteLine("Не удалось получить версию для восстановления Коннектора.");
                        // Holds the console window open until a key is pressed so the message can
                        // be read.
                        Console.ReadKey();
                    }
                }
                else
                {
                    Console.WriteLine("Для восстановления СФЕРА Коннектор необходимо запустить программу с правами администратора.");
                    Console.ReadKey();
                }
            }
            else
            {
                Start();
            }
        }

        /// <summary>
        /// Returns true only when at least one UI process was found and every Kill succeeded. If
        /// any Kill throws, the result stays false and Start will not reopen the UI. Kill does not
        /// wait for the process to exit.
        /// </summary>
        private static bool CloseUi()
        {
            var result = false;

            try
            {
                var processes = UiProcesses.Get(ConnectorUiName);
                if (processes.Any())
                {
                    Logger.Write("Закрытие графического интерфейса.");
                    Console.WriteLine("Закрытие графического интерфейса.");

                    foreach (var process in processes)
                    {
                        process.Kill();
                    }

                    result = true;
                }
            }
            catch (Exception e)
            {
                Logger.Write("Не удалось закрыть Connector.UI.", e);
                Console.WriteLine("Не удалось закрыть Connector.UI.", e);
            }

            return result;
        }
        
        private static void RestoreBackupFiles()
        {
            var backupPath = Path.Combine(_servicePath, BackupFolderName, _recoveryVersion);
            if (!Directory.Exists(backupPath))
            {
                Logger.Write($"Директория для восстановления {backupPath} не найдена.");
                Console.WriteLine($"Директория для восстановления {backupPath} не найдена. Восстановление невозможно.");
                Console.ReadKey();
                return;
            }
            Console.WriteLine($"Восстановление файлов СФЕРА Коннектор версии {new DirectoryInfo(backupPath).Name}.");
            Logger.Write($"Восстановление файлов СФЕРА Коннектор версии {new DirectoryInfo(backupPath).Name}.");
            try
            {
                // All three file lists are read before any copy happens. If the backup lacks an
                // x64 or x86 subfolder, GetFiles throws, the catch below runs, and no file at all
                // is restored.
                var files = Directory.GetFiles(backupPath);
                var servicePathX64 = Path.Combine(_servicePath, X64DirectoryName);
                var filesX64 = Directory.GetFiles(Path.Combine(backupPath, X64DirectoryName));
                var servicePathX86 = Path.Combine(_servicePath, X86DirectoryName);
                var filesX86 = Directory.GetFiles(Path.Combine(backupPath, X86DirectoryName));
                CopyBackupFiles(files, _servicePath);
                CopyBackupFiles(filesX64, servicePathX64);
                CopyBackupFiles(filesX86, servicePathX86);
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка копирования файлов", e);
                Console.WriteLine($"Ошибка копирования файлов. {e.Message}");
            }
        }

        /// <summary>
        /// Copies each file into the target folder under the same name and overwrites any existing
        /// file. An exception on one file stops the rest and propagates to RestoreBackupFiles.
        /// </summary>
        private static void CopyBackupFiles(IEnumerable<string> fullFileNames, string path)
        {
            foreach (var fileName in fullFileNames)
            {
                File.Copy(fileName, Path.Combine(path, Path.GetFileName(fileName)), true);
                var message = $"Файл {Path.GetFileName(fileName)} восстановлен.";
                Console.WriteLine(message);
                Logger.Write(message);
            }
        }

        /// <summary>
        /// Any failure while querying the Windows identity counts as not an administrator. The
        /// identity is disposed in finally whether or not the role check succeeded.
        /// </summary>
        private static bool IsUserAdministrator()
        {
            WindowsIdentity identity = null;
            bool isAdmin;
            try
            {
                identity = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(identity);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            finally
            {
                identity?.Dispose();
            }
            
            return isAdmin;
        }

        /// <summary>
        /// Starts the UI only if its executable exists and no process of that name is running, so a
        /// UI that survived Kill is not started twice.
        /// </summary>
        private static void OpenUi()
        {
            Logger.Write("Запуск графического интерфейса.");
            Console.WriteLine("Запуск графического интерфейса.");

            try
            {
                if (!File.Exists(_connectorUiExePath))
                {
                    Logger.Write($"Не удалось найти файл {_connectorUiExePath}.");
                    Console.WriteLine($"Не удалось найти файл {_connectorUiExePath}.");
                    return;
                }

                if (UiProcesses.Get(ConnectorUiName).Any())
                {
                    Logger.Write("Не удалось запустить Connector.UI, процесс уже запущен.");
                    Console.WriteLine("Не удалось запустить Connector.UI, процесс уже запущен.");

                    return;
                }

                // Disposing the Process object only releases the launcher's handle. The started UI
                // keeps running.
                using (var process = new Process())
                {
                    process.StartInfo.FileName = _connectorUiExePath;
                    if (process.Start())
                    {
                        Logger.Write("Графический интерфейс запущен.");
                        Console.WriteLine("Графический интерфейс запущен.");
                    }
                    else
                    {
                        Logger.Write("Не удалось запустить графический интерфейс.");
                        Console.WriteLine("Не удалось запустить графический интерфейс.");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write($"Не удалось запустить графический интерфейс {ConnectorUiExeName}.", e);
                Console.WriteLine($"Не удалось запустить графический интерфейс {ConnectorUiExeName}.", e);
            }
        }

        /// <summary>
        /// Returns false instead of throwing, and logs the failure. In both branches the source
        /// file is moved away from the update folder. When the destination exists, File.Replace
        /// puts the old file at destinationBackupFileName. When it does not, the file is moved in
        /// and no backup is made for it.
        /// </summary>
        private static bool ReplaceFile(string sourceFileName, string destinationFileName, string destinationBackupFileName)
        {
            var result = true;
            try
            {
                if (!File.Exists(destinationFileName))
                {
                    // A new file may target a folder that does not exist yet, such as a new x64
                    // subfolder, so the folder is created first.
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationFileName));
                    File.Move(sourceFileName, destinationFileName);
                }
                else
                {
                    // The last argument is false, so a failure to merge file attributes or ACLs
                    // makes File.Replace throw. ReplaceFile then reports false.
                    File.Replace(sourceFileName, destinationFileName, destinationBackupFileName, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка перемещения файла {sourceFileName} message :{ex.Message}", ex);
                result = false;
            }
            return result;
        }

        private static void Start(bool isRecovery = false)
        {
            var startMessage = isRecovery ? "Старт программы восстановления СФЕРА Коннектор." : "Старт программы обновления СФЕРА Коннектор.";
            Logger.Write(startMessage);
            Console.WriteLine(startMessage);
            // The UI is closed before the service is stopped, and whether it was open is
            // remembered so it is restored at the end.
            var isConnectorUiOpened = CloseUi();
            StopService();
            Logger.Write("Ожидание завершения всех потоков.");
            Console.Write("Ожидание завершения всех потоков.");
            // Polls once per second for up to 30 seconds. The sleep comes first, so at least one
            // second always passes. For example, a service that reaches Stopped on the third poll
            // ends the loop after about three seconds with 27 left.
            var secondsToWait = 30;
            ServiceState serviceState;
            do
            {
                Thread.Sleep(TimeSpan.FromSeconds(1));
                serviceState = ConnectorServiceInstaller.GetServiceStatus(ServiceName);
                secondsToWait--;
            } while (serviceState != ServiceState.Stopped && secondsToWait > 0);

            Console.WriteLine($"Статус службы: {serviceState}");
            Logger.Write($"Статус службы: {serviceState}");

            // A service that is NotInstalled also fails this test. In that case the loop runs the
            // full 30 seconds and the program stops here without changing files.
            if (serviceState != ServiceState.Stopped)
            {
                var operation = isRecovery ? "Восстановление" : "Обновление";
                var serviceNotStoppedMessage = $"{operation} СФЕРА Коннектор невозможно пока служба ElrotorConnectorService не будет остановлена.";
                Logger.Write(serviceNotStoppedMessage);
                Console.WriteLine(serviceNotStoppedMessage);
                Console.WriteLine("Остановите службу и повторите попытку.");
                Console.ReadKey();
                return;
            }

            bool updateResult;
            if (isRecovery)
            {
                var recoveryMessage = $"Восстановление СФЕРА Коннектор версии {_recoveryVersion}."; 
                Logger.Write(recoveryMessage);
                Console.WriteLine(recoveryMessage);
                // Checked before RestoreBackupFiles, because only an existing backup folder
                // triggers module cleanup and the AutoUpdate change.
                var backupExists = Directory.Exists(Path.Combine(_servicePath, BackupFolderName, _recoveryVersion));
                RestoreBackupFiles();
                // Without a backup folder nothing is changed and the service is restarted as it
                // was. Otherwise only the AutoUpdate change decides whether the service is
                // restarted. Restore errors do not block the restart, but a missing settings.xml
                // or AutoUpdate node leaves the service stopped.
                updateResult = true;
                if (backupExists)
                {
                    DeleteIncludedAdditionalModulesIfNecessary();
                    updateResult = TurnOffAutoUpdate();
                }
            }
            else
            {
                // Short-circuit: RalleRex.dll is deleted only after every file was replaced
                // successfully.
                updateResult = UpdateFiles() && DeleteFileIfExists("RalleRex.dll");
            }

            if (updateResult)
            {
                StartService();
            }

            // The UI is reopened even when the update failed and the service was left stopped.
            if (isConnectorUiOpened)
            {
                OpenUi();
            }

            Logger.Write(isRecovery ? "Окончание программы восстановления СФЕРА Коннектор." : "Окончание программы обновления СФЕРА Коннектор.");
        }

        /// <summary>
        /// Compares the recovery target with 24.0.0. For example, recovering 23.5.1 deletes every
        /// Connector.Modules.*.dll in the install root, while 24.1 leaves them. Only the root
        /// folder is searched, and a delete failure throws out of Start.
        /// </summary>
        private static void DeleteIncludedAdditionalModulesIfNecessary()
        {
            if (new Version(_recoveryVersion) < VersionWithIncludedAdditionalModules)
            {
                var pathAdditionalModules = Directory.GetFiles(_servicePath, $"Connector.Modules.*{DllExtension}");
                foreach (var pathAdditionalModule in pathAdditionalModules)
                {
                    File.Delete(pathAdditionalModule);
                }
            }
        }

        /// <summary>
        /// Starts the service only from Stopped or Paused. Any other state, including NotInstalled,
        /// is left alone.
        /// </summary>
        private static void StartService()
        {
            Console.WriteLine("Запуск службы.");
            var serviceStatus = ConnectorServiceInstaller.GetServiceStatus(ServiceName);
            if (serviceStatus == ServiceState.Stopped || serviceStatus == ServiceState.Paused)
            {
                ConnectorServiceInstaller.StartService(ServiceName);
            }
        }
        
        /// <summary>
        /// Only a Running service is sent a stop request. A NotInstalled service is logged with an
        /// empty exception so the message is recorded at error level. Any other state is left for
        /// the wait loop in Start.
        /// </summary>
        private static void StopService()
        {
            Console.WriteLine("Остановка службы.");
            var serviceStatus = ConnectorServiceInstaller.GetServiceStatus(ServiceName);
            if (serviceStatus == ServiceState.NotInstalled)
            {
                Logger.Write("Служба отсутствует", new Exception());
            }
            else if (serviceStatus == ServiceState.Running)
            {
                ConnectorServiceInstaller.StopService(ServiceName);
            }
        }

        /// <summary>
        /// Returns true only when settings.xml exists, parses, has an AutoUpdate node and is saved
        /// again. In recovery this result alone decides whether the service is started.
        /// </summary>
        private static bool TurnOffAutoUpdate()
        {
            Logger.Write("Отключение автообновления.");
            Console.WriteLine("Отключение автообновления.");
            var result = false;
            string settingsFullName = Path.Combine(_servicePath, "settings.xml");
            
            if (File.Exists(settingsFullName))
            {
                try
                {
                    var xmlDocument = new System.Xml.XmlDocument();
                    xmlDocument.Load(settingsFullName);
                    // The path starts from the document, so the root element must be
                    // ElrotorConnectorSettings. The first AutoUpdate found at any depth below it is
                    // changed.
                    var autoUpdateNode = xmlDocument.SelectSingleNode("ElrotorConnectorSettings//AutoUpdate");
                    if (autoUpdateNode != null)
                    {
                        // Setting InnerText replaces any child content of the node with the text
                        // "false".
                        autoUpdateNode.InnerText = "false";
                        // Save rewrites settings.xml in place with the loaded document plus this
                        // one change.
                        xmlDocument.Save(settingsFullName);
                        result = true;
                    }
                }
                catch (Exception e)
                {
                    Logger.Write("Ошибка отключения автообновления", e);
                    Console.WriteLine($"Ошибка отключения автообновления. Служба запущена не будет. {e}" );
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when no version folder exists under Update, when any pass of
        /// ReplaceDirectory fails, or on any exception. Update is deleted only after all three
        /// passes succeed, so a failed run leaves the remaining staged files in place.
        /// </summary>
        private static bool UpdateFiles()
        {
            Console.WriteLine("Обновление файлов.");
            try
            {
                var updateServicePath = Path.Combine(_servicePath, UpdateFolderName);

                if (string.IsNullOrEmpty(updateServicePath))
                {
                    Logger.Write("Не удалось найти папку для обновлений.");
                    return false;
                }

                var updateDirectory = new DirectoryInfo(updateServicePath);
                // GetDirectories throws when the Update folder is missing. The catch below turns
                // that into a false result.
                var updatePath = updateDirectory.GetDirectories().FirstOrDefault()?.FullName;

                if (string.IsNullOrEmpty(updatePath))
                {
                    Logger.Write("Не удалось найти папку с версией для обновлений.");
                    return false;
                }

                var backupFolderPath = Path.Combine(_servicePath, BackupFolderName);

                // The backup is named after the FileVersion of the UI executable that is still
                // installed. It is read before any file is replaced, so it names the version being
                // replaced. A missing UI executable makes this call throw and the update fails.
                var backupFolderVersion = FileVersionInfo.GetVersionInfo(_connectorUiExePath).FileVersion;
                var backupFullPath = Path.Combine(backupFolderPath, backupFolderVersion);


                // Short-circuit order: root files first, then x64, then x86. Each pass needs at
                // least one non-ignored file, so an update without x64 or x86 files fails after
                // the root files have already been replaced.
                if (ReplaceDirectory(updatePath, backupFullPath)
                    && ReplaceDirectory(updatePath, backupFullPath, X64DirectoryName)
                    && ReplaceDirectory(updatePath, backupFullPath, X86DirectoryName))
                {
                    Directory.Delete(updateServicePath, true);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка обновления. ", e);
                Console.WriteLine($"Ошибка обновления. {e.Message}");
                Console.ReadKey();
                return false;
            }
        }

        private static bool DeleteFileIfExists(string fileName)
        {
            var fullFileName = Path.Combine(_servicePath, fileName);
            try
            {
                if (File.Exists(fullFileName))
                {
                    Console.WriteLine($"Удаление файла {fullFileName}.");
                    File.Delete(fullFileName);
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Write($"Ошибка удаления файла {fullFileName}.", e);
                Console.WriteLine($"Ошибка удаления файла {fullFileName}. {e.Message}");
                Console.ReadKey();
                return false;
            }
        }

        /// <summary>
        /// Moves every non-ignored file from one update folder, or from its named subfolder, into
        /// the matching install folder and keeps the old copies in the matching backup folder. It
        /// returns false at the first file that cannot be replaced, with earlier files already
        /// swapped.
        /// </summary>
        private static bool ReplaceDirectory(string updatePath, string backupPath, string updateSubDirectoryName = null)
        {
            var hasSubDirectory = !string.IsNullOrWhiteSpace(updateSubDirectoryName);
            var updateSubPath = hasSubDirectory ? Path.Combine(updatePath, updateSubDirectoryName) : updatePath;

            var updateDirectoryInfo = new DirectoryInfo(updateSubPath);
            // Only files directly in the folder are taken. Nested folders are handled by the
            // separate x64 and x86 passes.
            var fullFileNames = updateDirectoryInfo.GetFiles().Where(
                x => !IgnoreExtension.Contains(x.Extension))
                .Select(x => x.FullName).ToList();
            
            if (!fullFileNames.Any())
            {
                // An empty subfolder returns false silently. Only an empty root update folder is
                // logged.
                if (string.IsNullOrEmpty(updateSubDirectoryName))
                {
                    Logger.Write("Не удалось найти файлы для обновлений в каталоге: " + updateSubPath + ".");
                }
                return false;
            }
            
            var replaceSubPath = hasSubDirectory ? Path.Combine(_servicePath, updateSubDirectoryName) : _servicePath;
            backupPath = hasSubDirectory ? Path.Combine(backupPath, updateSubDirectoryName) : backupPath;

            // Any earlier backup of the same version is wiped, so a backup folder only ever holds
            // files displaced by the latest run.
            if (Directory.Exists(backupPath))
            {
                Directory.Delete(path: backupPath, recursive: true);
            }

            Directory.CreateDirectory(backupPath);

            foreach (var fullFileName in fullFileNames)
            {
                var destinationFileName = Path.Combine(replaceSubPath, Path.GetFileName(fullFileName));
                var destinationBackupFileName = Path.Combine(backupPath, Path.GetFileName(fullFileName));

                var replaceResult = ReplaceFile(fullFileName, destinationFileName, destinationBackupFileName);
                if (!replaceResult)
                {
                    return false;
                }

                var fileName = Path.GetFileName(fullFileName);

                string message;
                if (hasSubDirectory)
                {
                    message = $"Файл {Path.Combine(updateSubDirectoryName, fileName)} обновлён.";
                }
                else
                {
                    // Only files in the install root get their version recorded in the two runtime
                    // configs. Files in x64 and x86 never do.
                    UpdateDllConfig(destinationFileName);
                    message = $"Файл {fileName} обновлён.";
                }

                Console.WriteLine(message);
                Logger.Write(message);
            }

            return true;
        }

        private static void UpdateDllConfig(string fullFileName)
        {
            if (Path.GetExtension(fullFileName) == DllExtension)
            {
                var runtimeServiceConfigWorker = new ConfigWorker(Path.Combine(_servicePath, ServiceExeName));
                var runtimeUiConfigWorker = new ConfigWorker(_connectorUiExePath);
                // LoadFrom loads the assembly into the launcher process itself. A file that is not
                // a valid assembly throws, and UpdateFiles turns that into a failed update.
                var version = Assembly.LoadFrom(fullFileName).GetName().Version;
                runtimeServiceConfigWorker.ModifyRuntimeAppConfig(new Tuple<string, string>(Path.GetFileNameWithoutExtension(fullFileName), version.ToString()));
                runtimeUiConfigWorker.ModifyRuntimeAppConfig(new Tuple<string, string>(Path.GetFileNameWithoutExtension(fullFileName), version.ToString()));
            }
        }
    }
}
