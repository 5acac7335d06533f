/*
 * Declares the storage contract for EDI exchange. It covers relations, which are partner links
 * with their folders, encodings and activity flags, and the documents and statuses recorded per
 * file id or tracking id. Callers mostly work through IRelation, while GetRelations returns the
 * concrete Core Relation.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Connector.Common;
using Relation = ExpressPlatform.Core.Relation;

namespace ExpressPlatform.Core
{
    public interface IEcodDatabase
    {
        int LastFileId { get; }
        void AddDocument(int fileId, string trackingId, string relationId, string directory, string fileName);
        void AddDocumentStatus(int fileId, DateTime statusTime, string status, string statusDescription);
        void UpdateDocumentStatus(int fileId, string status, string statusDescription);
        /// <summary>
        /// Takes a server status item directly, unlike AddDocument, which takes its fields
        /// separately.
        /// </summary>
        void AddDocumentAndDocumentStatus(ExpressEDI.ListPBResponseCntDocumentstatusitem nodeFromServer, string fullFileName, string relationId);
        void AddNewSendedFile(XmlNode nodeFromServer, string processedFile, IRelation relation, ExchangePlatform logTarget);
        void AddRelation(IRelation r);
        void AddRelation(EcodRelation ecodRelation);
        void DelRelation(string relationId);
        List<DocumentMetaData> GetDocMetaDataForRelation(string relationId);
        List<string> GetRelationIDs();
        List<Relation> GetRelations();
        List<IRelation> GetRelationsThisAttribute(string direction, bool activity);
        void RefreshRelationSetting(string relId, string encoding, string catalog, bool activity, bool withDeclaration);
        /// <summary>
        /// The two overloads accept the server reply either as a raw XmlNode or as a typed status
        /// item.
        /// </summary>
        void RefreshSendedFileStatus(XmlNode nodeFromServer, IRelation relation);
        void RefreshSendedFileStatus(ExpressEDI.ListPBResponseCntDocumentstatusitem nodeFromServer, IRelation relation);
        void SetRelationActivity(string relationId, bool activity);
        void SetRelationPath(string relationId, string path);
        void UpdateRelation(IRelation relation);
        void UpdateRelationFromDeleteInsert(IRelation relation);
        bool DocumentExist(string trackingId);
    }
}
