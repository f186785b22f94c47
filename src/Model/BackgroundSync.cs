/*
 * Maps one row of the SQLite BackgroundSync table through sqlite-net attributes. The row records
 * an updated count against a total count, an integer update type and a from/to range kept as
 * strings.
 */
using SQLite;

namespace TelmeNo.Model
{
    [Table("BackgroundSync")]
    public class BackgroundSync
    {
        public BackgroundSync()
        {
        }

        /// <summary>
        /// BackgroundSyncID is the primary key without AutoIncrement, so the caller supplies
        /// distinct IDs.
        /// </summary>
        [PrimaryKey, Column("BackgroundSyncID")]
        public int BackgroundSyncID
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

        [Column("TotalCount")]
        public int TotalCount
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

        /// <summary>
        /// FromDate and ToDate are plain text, so their format is whatever the writer chose.
        /// </summary>
        [Column("FromDate")]
        public string FromDate
        {
            get;
            set;
        }

        [Column("ToDate")]
        public string ToDate
        {
            get;
            set;
        }
    }
}
