/*
 * Pairs a display text with a value for one selectable stand.
 */
namespace CourierPlatform.Settings
{
  public class ApiStand
  {
    public string Text { get; set; }

    public string Value { get; set; }
  }
}
