/*
 * Declares an upload filter that names the DLL it uses and accepts or rejects each local document
 * structure.
 */
using CourierPlatform.Core.Courier.Upload;
using System;

namespace CourierPlatform.Core.Interfaces
{    
    public interface IUploadDocumentsExternalFilter
    {
        /// <summary>
        /// Имя используемой DLL библиотеки.
        /// </summary>
        String ExternalFilterFileName
        {
            get;
        }

        bool CheckDocument(StructLocalDocument structLocalDocument);
    }
}
