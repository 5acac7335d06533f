using System;
using System.Collections.Generic;
using System.Xml;
using Connector.Common;

namespace RalleRex.Core
{
    /// <summary>
    /// Local store for relations, exchanged documents and their statuses.
    /// </summary>
    public interface IEcodDatabase
    {
        /// <summary>
        /// Presumably the highest file id stored, used for naming new files.
        /// </summary>
        int LastFileId { get; }

        void AddDocument(int fileId, string trackingId, string relationId, string directory, string fileName);

        void AddDocumentStatus(int fileId, DateTime statusTime, string status, string statusDescription);
       
        void AddNewSendedFile(XmlNode nodeFromServer, string processedFile, IRelation relation, ExchangePlatform logTarget);
        
        void AddRelation(IRelation r);

        void AddRelation(EcodRelation ecodRelation);

        void DelRelation(string relationId);
        
        List<DocumentMetaData> GetDocMetaDataForRelation(string relationId);

        /// <summary>
        /// Список ID соотношений разобранных ECOM
        /// </summary>
        /// <returns></returns>
        List<string> GetRelationIDs();
        
        List<IRelation> GetRelations();
        
        List<IRelation> GetRelationsThisAttribute(string direction, bool activity);

        /// <summary>
        /// Обновление настроек (кодировки и пути установки каталога)
        /// </summary>
        void RefreshRelationSetting(string relId, string encoding, string catalog, bool activity, bool withDeclaration);

        void RefreshSendedFileStatus(XmlNode nodeFromServer, IRelation relation);

        void SetRelationActivity(string relationId, bool activity);
        
        void SetRelationPath(string relationId, string path);

        /// <summary>
        /// Обновление данных отношения при разборе документа PARTIN
        /// </summary>
        /// <param name="relation"></param>
        void UpdateRelation(IRelation relation);

        /// <summary>
        /// Обновление данных отношения при разборе документа PARTIN
        /// </summary>
        /// <param name="relation"></param>
        void UpdateRelationFromDeleteInsert(IRelation relation);
        /// <summary>
        /// Checks by tracking id whether a document is already stored, so received documents are
        /// not added twice.
        /// </summary>
        bool DocumentExist(string trackingId);
        string MoveProcessedFiles(DataOfProcessedFile dataOfProcessedFile, IRelation relation);
        void Dispose();
    }
}
