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
        Specify,
        /// <summary> Документ принят (Accept). </summary>
        Accepted = Accept,
        /// <summary> Документ отклонён (Error). </summary>
        Rejected = Error,
        /// <summary> Документ отклонён до уточнения (Specify). </summary>
        Declined = Specify
    }
}
