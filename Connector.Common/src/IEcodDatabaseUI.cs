/*
 * Lets a UI read relations by direction and activity, read document metadata for a relation, and
 * update relation settings.
 */
using System.Collections.Generic;

namespace Connector.Common
{
    public interface IEcodDatabaseUI
    {
        List<IRelation> GetRelationsThisAttribute(string direction, bool activity);

        List<DocumentMetaData> GetDocMetaDataForRelation(string relationId);

        void RefreshRelationSetting(string relId, string encoding, string catalog, bool activity, bool withDeclaration);
    }
}
