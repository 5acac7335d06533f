/*
 * Holds one exchange relation, built either from a database row by fixed column position or empty
 * for property assignment. Several setters derive extra state. Direction fills the source and
 * target company descriptions from PartnerName, Description extracts DescriptionType from an
 * arrow-separated string, and Path tries to create the directory. Because of this, the order of
 * assignment matters.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Connector.Common;


namespace RalleRex.Core
{
    public class Relation : IRelation
    {
        private const string DirectionIn = "IN";
        private const string DirectionOut = "OUT";
        /// <summary>
        /// Stands for the local side in the source and target descriptions.
        /// </summary>
        private const string UserName = "Пользователь";
        private string _path;
        private string _direction;
        public Relation(IDataRecord reader)
        {
            try
            {
                Id = reader[0].ToString();
                PartnerIln = reader[1].ToString();
                PartnerName = reader[2].ToString();
                // PartnerName is read at index 2 before Direction at index 3, so the Direction
                // setter sees the partner name. Setting Direction first would copy a null name.
                Direction = reader[3].ToString();
                DocumentType = reader[4].ToString();
                DocumentVersion = reader[5].ToString();
                DocumentStandard = reader[6].ToString();
                DocumentTest = reader[7].ToString();
                Description = reader[8].ToString();
                Test = reader[9].ToString();
                Form = reader[10].ToString();
                Encoding = reader[11].ToString();
                // Convert.ToBoolean on a string accepts only "True" or "False", in any case, while
                // index 14 converts the raw column value.
                Activity = Convert.ToBoolean(reader[12].ToString());
                Path = reader[13].ToString();
                WithDeclaration = Convert.ToBoolean(reader[14]);
            }
            catch (Exception e)
            {
                // Any read or conversion failure is rethrown as a plain Exception, with the
                // original exception's text appended to the message.
                throw new Exception("Не удалось создать Relation на основе объекта OleDbDataReader." + e);
            }
        }
        public Relation()
        {
            
        }
        public bool Activity { get; set; }
        public string Direction
        {
            get => _direction;
            set
            {
                _direction = value;
                // A value other than IN or OUT leaves both descriptions as they were.
                if (_direction == DirectionIn)
                {
                    DescriptionTargetCompany = UserName;
                    DescriptionSourceCompany = PartnerName;
                }

                if (_direction == DirectionOut)
                {
                    DescriptionTargetCompany = PartnerName;
                    DescriptionSourceCompany = UserName;
                }
            }
        }
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                // "A -> ORDERS -> B" splits into 3 parts and sets DescriptionType to "ORDERS". A
                // single part sets nothing and keeps any earlier DescriptionType. Null, empty, or
                // more than 3 parts only log, because count is null or out of range.
                var parsing = _description?.Split(new[] { "->", "- >" }, StringSplitOptions.RemoveEmptyEntries);
                var count = parsing?.Count();
                if (count > 0 && count <= 3)
                {
                    if (count > 1)
                        DescriptionType = parsing[1].Trim();
                }
                else
                    Logger.Write("Неверно разобрано поле Description");
            }
        }

        public string DescriptionSourceCompany { get; private set; }
        public string DescriptionTargetCompany { get; private set; }
        public string DescriptionType { get; private set; }

        private string _description;
        public string DocumentStandard { get; set; }
        public string DocumentTest { get; set; }
        public string DocumentType { get; set; }
        public string DocumentVersion { get; set; }
        public string Encoding { get; set; }
        public string Form { get; set; }
        public string PartnerIln { get; set; }
        public string PartnerName { get; set; }
        public string Path
        {
            get => _path;
            set
            {
                try
                {
                    // The value is stored before creating the directory. Every CreateDirectory
                    // exception, including for null, empty or invalid paths, is swallowed, so Path
                    // can name a folder that does not exist.
                    _path = value;
                    Directory.CreateDirectory(value);
                }
                catch (Exception)
                {
                }
            }
        }
        public string Id { get; set; }
        public string Test { get; set; }
        public bool WithDeclaration { get; set; }
    }
}
