/*
 * Declares an empty interface deriving from IAdditionalModule; it adds no members.
 */
using Connector.Common;

namespace Connector.Modules.Tele2Module
{
  public interface ITele2Module : IAdditionalModule
  {
  }
}
