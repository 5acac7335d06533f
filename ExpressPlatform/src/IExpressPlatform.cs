using Connector.Common;

namespace ExpressPlatform
{
    /// <summary>
    /// Платформа обмена СФЕРА EDI; через этот интерфейс служба находит и запускает платформу.
    /// </summary>
    public interface IExpressPlatform : IConnectorPlatform
    {
    }
}
