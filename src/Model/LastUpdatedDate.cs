/*
 * Maps the SQLite LastUpdatedDate table. Each row records a total count, an updated count, an
 * integer update type and the update date kept as a string.
 */
using SQLite;

namespace TelmeNo.Model
{
    [Table("LastUpdatedDate")]
    public class LastUpdatedDate
    {
        public LastUpdatedDate()
        {
        }
        /// <summary>
        /// LastUpdatedDateID is a primary key without AutoIncrement, so callers choose the ID, and
        /// reusing one fails on a plain insert.
        /// </summary>
        [PrimaryKey, Column("LastUpdatedDateID")]
        public int LastUpdatedDateID
        {
            get;
            set;
        }
        [Column("TotalCount")]
        public int TotalCount
        {
            get;
            set;
        }

        [Column("UpdatedDate")]
        public string UpdatedDate
        {
            get;
            set;
        }

        [Column("UpdatedCount")]
        public int UpdatedCount
        {
            get;
            set;
        }

        [Column("UpdatedType")]
        public int UpdatedType
        {
            get;
            set;
        }

    }
}
