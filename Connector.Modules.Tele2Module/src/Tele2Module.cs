using Connector.Common;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.Tele2Module
{
  /// <summary>
  /// Ninject module that exposes ITele2Module and publishes the kernel through a static property
  /// for code that is not built by Ninject.
  /// </summary>
  public class Tele2Module : INinjectModule, IHaveKernel
  {
    public const string CompanyName = "Zenbevik";

    /// <summary>
    /// Ядро (kernel) Ninject. Может быть равен <code>null</code>, если модуль инициализирован без ядра.
    /// </summary>
    public static IKernel Kernel { get; set; }

    /// <inheritdoc />
    IKernel IHaveKernel.Kernel => Kernel;

    /// <inheritdoc />
    public string Name => "Модуль обработки документов для Zenbevik";

    /// <summary>
    /// Загрузка модуля в конфигурацию Ninject.
    /// </summary>
    public void OnLoad(IKernel kernel)
    {
      // Must run before SettingControl or Tele2ProcessModule.Init, which both read Kernel and fail
      // while it is null.
      Kernel = kernel;
      // Rebind replaces any earlier ITele2Module binding.
      kernel.Rebind<ITele2Module>()
        .To<Core.Tele2ProcessModule>();
    }

    /// <summary>
    /// Отгрузка модуля из конфигурации Ninject.
    /// </summary>
    public void OnUnload(IKernel kernel)
    {
      kernel.Unbind<ITele2Module>();
    }

    /// <summary>
    /// Проверка наличия необходимых модулей Ninject.
    /// </summary>
    public void OnVerifyRequiredModules()
    {
    }
  }
}
