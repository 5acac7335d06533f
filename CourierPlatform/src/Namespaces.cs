// Namespaces the code imports and that hold nothing it uses.
namespace CourierPlatform.Config { }
namespace CourierPlatform.Resources { }
namespace CourierPlatform.Settings.Extensions { }
namespace CourierPlatform.Core.Utils { }
