namespace Connector.Modules.PrineTo.Core.Aperak
{
    /// <summary> Статусы документа - Аперакофтверждение. </summary>
    public enum AperakType
    {
        /// <summary> Документ принятие.</summary>
        Accept,
        /// <summary> Документ с ошибками. </summary>
        Error,
        /// <summary> Документ задержан для уточнения. </summary>
        Specify
    }
}
