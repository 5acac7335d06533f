/*
 * In-memory form of an exchange relation, filled either by property setters or from a database
 * row. Setting Description also splits it into source company, type and target company. Setting
 * Path creates that directory on disk. Both setters have these side effects, including during
 * construction.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Connector.Common;

namespace ExpressPlatform.Core
{
    public class Relation : IRelation
    {
        string _path;
        private string _description;
        

        /// <summary>
        /// Reads columns by position 0 to 14, so the query's column order must match. Any failure
        /// is rethrown as a plain Exception whose message has the original exception appended as
        /// text.
        /// </summary>
        public Relation(IDataRecord reader)
        {
            try
            {
                Id                = reader[0].ToString();
                PartnerIln        = reader[1].ToString();
                PartnerName       = reader[2].ToString();
                Direction         = reader[3].ToString();
                DocumentType      = reader[4].ToString();
                DocumentVersion   = reader[5].ToString();
                DocumentStandard  = reader[6].ToString();
                DocumentTest      = reader[7].ToString();
                Description       = reader[8].ToString();
                Test              = reader[9].ToString();
                Form              = reader[10].ToString();
                Encoding          = reader[11].ToString();
                // The value is turned into a string first, so it must read as True or False in any
                // letter case; otherwise the conversion throws and is wrapped above.
                Activity          = Convert.ToBoolean(reader[12].ToString());
                Path              = reader[13].ToString();
                WithDeclaration   = Convert.ToBoolean(reader[14]);
            }
            catch (Exception ex)
            {
                throw new Exception("Не удалось создать Relation на основе объекта OleDbDataReader." + ex);
            }
        }

        public Relation()
        {
        }

        public string Form { get; set; }

        public string Encoding { get; set; }

        public bool Activity { get; set; }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                // Splits on "->" or "- >": "A -> ORDERS -> B" gives three parts and sets all three
                // fields after trimming, while one part sets only the source. Null, empty, or more
                // than three parts logs a message and leaves the earlier parsed values in place.
                var descriptionArray = _description?.Split(new[] {"->", "- >"}, StringSplitOptions.RemoveEmptyEntries);
                var count            = descriptionArray?.Count();
                if (count is > 0 and <= 3)
                {
                    DescriptionSourceCompany = descriptionArray[0].Trim();
                    if (count > 1)
                        DescriptionType          = descriptionArray[1].Trim();
                    if (count > 2)
                        DescriptionTargetCompany = descriptionArray[2].Trim();
                }
                else Logger.Write("Неверно разобрано поле Description");
            }
        }

        public string DescriptionSourceCompany { get; private set; }

        public string DescriptionTargetCompany { get; private set; }

        public string DescriptionType { get; private set; }

        public string Direction { get; set; }
        
        public string DocumentStandard { get; set; }
        
        public string DocumentTest { get; set; }
        
        public string DocumentType { get; set; }
        
        public string DocumentVersion { get; set; }
        public string PartnerIln { get; set; }
        
        public string PartnerName { get; set; }
        
        public string Path
        {
            get => _path;
            set
            {
                try
                {
                    _path = value;
                    // Creation failures, including a null path, are swallowed; the value is stored
                    // regardless.
                    Directory.CreateDirectory(value);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
        
        public string Id { get; set; }
        
        public string Test { get; set; }
        public bool WithDeclaration { get; set; }
    }
}
