/*
 * Handles the SFTP side of the aperak exchange. Each public method opens its own client through
 * NewClient, connects, does one job and disposes the client, so no connection lasts beyond a call.
 * GetXmlFileList and MoveFile first switch into FtpFolderPath when it is set and exists.
 * GetXmlFileList returns full remote paths, which are the names DownloadFile and MoveFile expect.
 * The only shared state is the known-hosts file, guarded by KnownHostsLock, and failures come back
 * as an empty list, a null model or a status message rather than as exceptions.
 */
using Connector.Modules.Valrolia.UI;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Connector.Modules.Valrolia.Core
{
    public static class FtpWeb
    {
        /// <summary>
        /// Serializes the read, check and append on the known-hosts file, so two connections made
        /// at the same time to a new server cannot both record a key.
        /// </summary>
        private static readonly object KnownHostsLock = new object();

        /// <summary>
        /// The first key a server shows is stored in known_hosts form in the program's Courier\ValroliaKnownHosts.txt;
        /// later connections to that server are refused when it shows another key.
        /// </summary>
        private static SftpClient NewClient(ValroliaSettings setting)
        {
            // The port is fixed at 22, and no port setting is read.
            var sftp = new SftpClient(setting.FtpAdress, 22, setting.FtpUserName, setting.FtpUserPassword);
            sftp.HostKeyReceived += (sender, e) =>
            {
                var knownHosts = Path.Combine(Common.Settings.StaticSettings.Paths.Courier, "ValroliaKnownHosts.txt");
                // Entries are stored as address, key type and Base64 key separated by single
                // spaces, which is why the lookup below splits on a space and compares field 0.
                var line = $"{setting.FtpAdress} {e.HostKeyName} {Convert.ToBase64String(e.HostKey)}";
                lock (KnownHostsLock)
                {
                    // Only lines whose first field equals the configured address exactly count, so
                    // an IP address and a host name for the same server are pinned separately.
                    var known = File.Exists(knownHosts)
                        ? File.ReadAllLines(knownHosts).Where(x => x.Split(' ')[0] == setting.FtpAdress).ToList()
                        : new List<string>();
                    if (!known.Any())
                    {
                        File.AppendAllLines(knownHosts, new[] { line });
                    }
                    // The key is trusted when nothing was known for the address (the key was just
                    // recorded) or when an identical line exists. With "h ssh-rsa AAA" stored, a
                    // server at h that offers another RSA key or another key type is rejected,
                    // because the whole line must match.
                    e.CanTrust = !known.Any() || known.Contains(line);
                }
            };
            return sftp;
        }

        public static void MoveFile(ValroliaSettings setting, string fileName, string directory)
        {
            try
            {
                using (var sftp = NewClient(setting))
                {
                    sftp.Connect();
                    if (sftp.IsConnected)
                    {
                        // A blank FtpFolderPath keeps the login's starting directory, and a path
                        // that does not exist is only logged while the work goes on in the
                        // starting directory.
                        if (!string.IsNullOrWhiteSpace(setting.FtpFolderPath))
                        {
                            if (sftp.Exists(setting.FtpFolderPath))
                            {
                                sftp.ChangeDirectory(setting.FtpFolderPath);
                            }
                            else
                            {
                                ValroliaLogger.Write($"Указанный путь к каталогу на FTP [{setting.FtpFolderPath}] не найден.");
                            }
                        }

                        // Path.Combine joins with backslashes on Windows, so they are turned into
                        // SFTP slashes: working directory /in and directory Processed give
                        // /in/Processed.
                        var dir = Path.Combine(sftp.WorkingDirectory, directory).Replace('\\', '/');

                        if (!sftp.Exists(dir))
                        {
                            sftp.CreateDirectory(dir);
                        }
                        // Keeps only the part after the last slash of the remote path, so
                        // /in/a.xml gives a.xml and a target of /in/Processed/a.xml.
                        var fullfilename = fileName.Split('/').Last();
                        var newname = Path.Combine(dir, fullfilename).Replace('\\', '/');
                        // A file of the same name already in the target is deleted first, so a
                        // name that was processed before is replaced and does not block the
                        // rename.
                        if (sftp.Exists(newname))
                        {
                            sftp.DeleteFile(newname);
                        }
                        sftp.RenameFile(fileName, newname);
                        ValroliaLogger.Write($"Файл {fileName} перенесён {newname}.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, a refused host key among them, is only logged, and the caller gets
                // no signal that the move did not happen.
                ValroliaLogger.Logger.Trace(ex);
                ValroliaLogger.Logger.Error("Ошибка подключения к FTP");
            }
        }


        public static List<string> GetXmlFileList(ValroliaSettings setting)
        {
            var files = new List<string>();
            try
            {
                using (var sftp = NewClient(setting))
                {
                    sftp.Connect();
                    if (sftp.IsConnected)
                    {
                        if (!string.IsNullOrWhiteSpace(setting.FtpFolderPath))
                        {
                            if (sftp.Exists(setting.FtpFolderPath))
                            {
                                sftp.ChangeDirectory(setting.FtpFolderPath);
                            }
                            else
                            {
                                ValroliaLogger.Write($"Указанный путь к каталогу на FTP [{setting.FtpFolderPath}] не найден.");
                            }
                        }
                        ValroliaLogger.Write($"Получить список файлов в удаленном каталоге [{sftp.WorkingDirectory}].");
                        // The filter is a case-insensitive substring test on the full path, so
                        // both a.XML and a.xml.bak pass.
                        files = sftp.ListDirectory(sftp.WorkingDirectory).Select(x => x.FullName).Where(x => x.ToLower().Contains(".xml")).ToList();
                    }
                }
            }
            catch (Renci.SshNet.Common.SftpPathNotFoundException ex)
            {
                ValroliaLogger.Logger.Trace(ex);
                ValroliaLogger.Logger.Error($"Ошибка изменения удаленного каталога на путь [{setting.FtpFolderPath}]. {ex.Message}");
            }
            catch (Exception ex)
            {
                ValroliaLogger.Logger.Trace(ex);
                ValroliaLogger.Logger.Error($"Ошибка получения списка файлов с FTP. {ex.Message}");
            }
            // An empty list is returned when the connection or the listing fails.
            return files;
        }

        /// <summary>
        /// Reads one remote file into memory and deserializes it as an Aperak. An empty file, or
        /// any download, XML or deserialization error, yields null, and the caller then leaves the
        /// file on the server.
        /// </summary>
        public static Model.Aperak DownloadFile(ValroliaSettings setting, string fileName)
        {
            Model.Aperak model = null;

            System.Xml.XmlDocument xml = null;
            try
            {
                using (var sftp = NewClient(setting))
                {
                    sftp.Connect();
                    if (sftp.IsConnected)
                    {
                        using (Stream tempFileStream = new MemoryStream())
                        {
                            sftp.DownloadFile(fileName, tempFileStream);
                            if (tempFileStream.Length > 0)
                            {
                                tempFileStream.Position = 0;
                                xml = new System.Xml.XmlDocument();
                                xml.Load(tempFileStream);
                            }
                        }

                    }
                }
                if (xml != null)
                {
                    model = Common.Utils.Deserialize<Model.Aperak>(xml);
                }
            }
            catch (Exception ex)
            {
                ValroliaLogger.Logger.Trace(ex);
                ValroliaLogger.Logger.Error($"Ошибка получения файла {fileName} c FTP. {ex.Message}");
            }
            return model;
        }

        /// <summary>
        /// Reports the outcome as display text instead of throwing: a success message, a
        /// not-connected message, or the exception text after a prefix.
        /// </summary>
        public static string CheckFtpConnection(ValroliaSettings setting)
        {
            string res;
            try
            {
                using (var sftp = NewClient(setting))
                {
                    sftp.Connect();
                    res = sftp.IsConnected
                        ? "Подключение успешно"
                        : "Ошибка подключения к FTP";
                }
            }
            catch (Exception ex)
            {
                res = $"Ошибка подключения к FTP: {ex.Message}";
                ValroliaLogger.Logger.Trace(ex);
                ValroliaLogger.Logger.Error("Ошибка подключения к FTP.");
            }
            return res;
        }
    }
}
