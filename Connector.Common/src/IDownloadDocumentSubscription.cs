using System;
using Syletro.Eds.Api;

namespace Connector.Common
{
    /// <summary>
    ///   Интерфейс подписки на события создания документа в Windows Service
    /// </summary>
    public interface IDownloadDocumentSubscription : IUserModule
    {
        /// <summary>
        /// Progress report callbacks; the meaning of the arguments is set by the implementer.
        /// </summary>
        event Action<string, int?, int?, bool> ProgressbarActivity;
        event Action ProgressbarStep;

        /// <summary>
        /// Осуществляет процедуру загрузки документов по фильтру
        /// </summary>
        void ManualLoadingDocuments(ApiDocumentFilter filter);
    }
}
