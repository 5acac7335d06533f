/*
 * Module options stored in Tele2Settings.xml: whether card processing runs, and the folder scanned
 * for cards.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Settings;
using Ninject;

namespace Connector.Modules.Tele2Module.UI
{
  public class Tele2Settings
  {
    public Tele2Settings()
    {
    }

    public bool EnableProcess { get; set; }

    public string TicketPath { get; set; }
  }
}
