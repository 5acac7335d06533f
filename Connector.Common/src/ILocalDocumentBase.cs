/*
 * Local file document to upload: its card, file names, server id, errors from checking and
 * sending, and whether the upload succeeded.
 */
using Syletro.Eds.Api;

namespace Connector.Common
{
    public interface ILocalDocumentBase
    {
        DocumentCard DocumentCard { get; set; }

        string FullFileName { get; }

        string Filename { get; }

        long Id { get; set; }

        string Iuedo { get; }

        string SendError { get; set; }

        string CheckAndPrepareError { get; set; }

        /// <summary>
        /// Успешно ли выполнена выгрузка файла на сервер.
        /// </summary>
        bool SuccessfulUpload { get; }

        /// <summary>
        /// Returns a string; renameByFileNameInContent is false unless the caller sets it.
        /// </summary>
        string BaseFinishUploadAndMoveFiles(bool renameByFileNameInContent = false);

        Signature ReadSignature();
    }
}
