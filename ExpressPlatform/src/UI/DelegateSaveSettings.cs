/*
 * Declares an internal callback type that accepts an ExpressSettings instance and returns nothing.
 */
using ExpressPlatform.Settings;

namespace ExpressPlatform.UI
{
    internal delegate void DelegateSaveSettings(ExpressSettings settings);

}
