namespace Connector.Modules.Belritro.Core.Aperak
{
    /// <summary>
    ///     Тип аперака.
    /// </summary>
    public enum AperakType
    {
        Accept,
        Error,
        Specify
    }
}
