namespace Connector.Modules.Belritro.Core.Upload
{
    /// <summary>
    /// Marks which document field is being parsed; None is the default value.
    /// </summary>
    internal enum NotStructMask
    {
        None,
        Kpp,
        Inn,
        TypeCode,			// Код вида операции
        Number,				// Номер документа
        Date,				// Дата составления/исправления документа счета-фактуры
        Trash,
        UpdNumber,
        UpdDate
    }
}
