using System.Collections.Generic;
using Syletro.Eds.Core;

namespace Connector.Common
{
    /// <summary>
    /// интерфейс для работы с расширенными атрибутами документов
    /// </summary>
    public interface IDocumentAtributeDataProvider
    {
        /// <summary>
        /// Получить атрибуты документа.
        /// </summary>
        List<KeyValueObject> Get(string documentName);
        /// <summary>
        /// isError decides how the named document's file is handled after processing.
        /// </summary>
        void FileMove(string documentName, bool isError);
    }
}
