/*
 * Callback signature for passing a DalnerixSettings instance on to be saved.
 */
using RalleRex.Settings;

namespace RalleRex.UI
{
    internal delegate void DelegateSaveSettings(DalnerixSettings settings);
}
