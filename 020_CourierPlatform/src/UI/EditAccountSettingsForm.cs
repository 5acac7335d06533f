using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Planning.Bindings;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Настройки учётной записи: страницы клиентских модулей со своими настройками; "Сохранить" сохраняет
    /// настройки модулей и поднимает SaveSettingsEvent.
    /// </summary>
    public class EditAccountSettingsForm : Form
    {
        private readonly IUserModule[] _modules;

        public event Action SaveSettingsEvent;

        public EditAccountSettingsForm(Account account, ICourierSettings courierSettings, IAccountCreator accountCreator, IClientWrapper clientWrapper, IDownloadDocumentFactory downloadDocumentFactory)
        {
            Text = $"Настройки учётной записи {account.ConnectorLogin}";
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            var bindings = (Multimap<Type, IBinding>)typeof(KernelBase).GetField("bindings", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(CourierPlatform.Kernel);
            _modules = (bindings ?? new Multimap<Type, IBinding>()).SelectMany(x => x.Value)
                .Where(x => x.Target == BindingTarget.Type && typeof(IAdditionalModule).IsAssignableFrom(x.Service))
                .Select(x => x.Service).Distinct()
                .Select(x => (IUserModule)CourierPlatform.Kernel.Get(x))
                .ToArray();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var module in _modules)
            {
                module.Init(clientWrapper);
                if (module.HasOwnSettings && module.UserControl != null)
                {
                    var page = new TabPage(module.Name);
                    module.UserControl.Dock = DockStyle.Fill;
                    page.Controls.Add(module.UserControl);
                    tabs.TabPages.Add(page);
                }
            }
            var buttonSave = new Button { Text = "Сохранить", Dock = DockStyle.Right, Width = 120 };
            buttonSave.Click += (s, e) =>
            {
                foreach (var module in _modules)
                    module.EventProcessed();
                SaveSettingsEvent?.Invoke();
            };
            var buttonClose = new Button { Text = "Закрыть", Dock = DockStyle.Right, Width = 120, DialogResult = DialogResult.Cancel };
            var panel = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            panel.Controls.AddRange(new Control[] { buttonSave, buttonClose });
            Controls.Add(tabs);
            Controls.Add(panel);
            CancelButton = buttonClose;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var module in _modules.OfType<IDisposable>())
                    module.Dispose();
            base.Dispose(disposing);
        }
    }
}
