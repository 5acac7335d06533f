/*
 * Runs one processing pass: it loads settings through the client wrapper, and if the module switch
 * is on it runs the aperak processor and then the document upload, each behind its own flag. A
 * static flag keeps passes from overlapping, and errors are logged instead of thrown. Init must
 * run first, because Process and the settings control both use the stored client wrapper. The
 * settings control is created lazily through the static module kernel, and EventProcessed saves
 * whatever that control currently shows.
 */
using Connector.Common;
using Connector.Modules.Belritro.Core.Aperak;
using Connector.Modules.Belritro.Core.Upload;
using Connector.Modules.Belritro.Settings;
using Connector.Modules.Belritro.UI;
using Syletro.Eds.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Connector.Modules.Belritro.Core
{
    public sealed class BelritroProcess : IBelritroModule
    {
        /// <summary>
        /// Static, so it is shared by every instance. It is true while a pass is running.
        /// </summary>
        private static bool _taskResult;

        private readonly IAperakProcessor _aperakProcessor;
        private readonly ILogger _logger;
        private readonly IUploadDocument _uploadDocument;
        private IClientWrapper _clientWrapper;

        private SettingControl _userSettingControl;

        public BelritroProcess(
            IAperakProcessor aperakProcessor,
            ILogger logger,
            IUploadDocument uploadDocument,
            List<DocumentEventType> eventTypes)
        {
            _aperakProcessor = aperakProcessor;
            _logger = logger;
            _uploadDocument = uploadDocument;

            EventTypes = eventTypes;
        }

        /// <summary>
        /// Filled by constructor injection. This class does not read it again.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; }

        /// <inheritdoc />
        public bool HasOwnSettings => true;

        /// <inheritdoc />
        public string Name => "Настройки модуля для компании Колорлон";

        /// <inheritdoc />
        public UserControl UserControl => CreateUserControl();

        /// <inheritdoc />
        public bool UseSubscription => false;

        /// <inheritdoc />
        public void Dispose() => _userSettingControl?.Dispose();

        /// <inheritdoc />
        public void EventProcessed() => Helper.SaveSettings(((SettingControl)UserControl).GetSettings());

        /// <inheritdoc />
        public void Init(IClientWrapper clientWrapper) => _clientWrapper = clientWrapper;

        public string ProjectHashCode => ProjectHashCodes.Belritro;

        /// <inheritdoc />
        public void Process(CancellationToken cancellationToken)
        {
            // A call that comes while another pass is running returns at once instead of waiting.
            // It returns without error and does no work.
            if (_taskResult) { return; }

            _taskResult = true;
            try
            {
                // Checked before settings are loaded, so an already cancelled token does no work.
                cancellationToken.ThrowIfCancellationRequested();
                var settings = Helper.LoadSettings(_clientWrapper);
                // With the master switch off, neither step runs. The finally block still clears
                // the flag.
                if (!settings.BelritroFileSettings.Enabled) { return; }

                if (settings.BelritroFileSettings.Aperak.Enabled)
                {
                    // Aperak processing runs before the upload, and both receive the same settings
                    // object.
                    _aperakProcessor.Process(_clientWrapper, settings, cancellationToken);
                }

                if (settings.BelritroFileSettings.DivergenceAct.Enabled)
                {
                    _uploadDocument.Process(_clientWrapper, settings, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is treated as a normal stop. Any other exception is logged with its
                // details, so Process never throws to its caller.
                _logger.Write("Завершение работы модуля по причине отмены выполнения.");
            }
            catch (Exception e) { _logger.Write("Ошибка в модуле.", e); }
            finally { _taskResult = false; }
        }

        /// <summary>
        /// The UserControl property calls this each time it is read, so the cache keeps
        /// EventProcessed and the host working on one control.
        /// </summary>
        private UserControl CreateUserControl()
        {
            if (_userSettingControl != null) { return _userSettingControl; }

            // Needs BelritroModule.OnLoad to have set the static Kernel. The argument is matched
            // by name to SettingControl's clientWrapper parameter and passes whatever Init stored.
            _userSettingControl = BelritroModule.Kernel.Get<SettingControl>(new Ninject.Parameters.ConstructorArgument("clientWrapper", _clientWrapper));
            return _userSettingControl;
        }
    }
}
