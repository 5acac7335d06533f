namespace Connector.Modules.Duckbill.Core
{
    /// <summary>
    /// Вид обработки аперака.
    /// </summary>
    public enum AperakType
    {
        /// <summary>
        /// Принятие документа.
        /// </summary>
        Accept,

        /// <summary>
        /// Отклонение документа.
        /// </summary>
        Reject
    }
}
