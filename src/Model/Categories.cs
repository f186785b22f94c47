/*
 * Maps the SQLite Categories table, keyed by a string Category_ID. It holds an English Name of up
 * to 255 characters and two Myanmar name columns of up to 500.
 */
namespace TelmeNo.Model
{
    using SQLite;

    [Table("Categories")]
    public class Categories
    {
        #region Properties

        [PrimaryKey, Column("Category_ID")]
        public string Category_ID { get; set; }

        [MaxLength(255), Column("Name")]
        public string Name { get; set; }

        [MaxLength(500), Column("Name_Myanmar")]
        public string Name_Myanmar { get; set; }

        [MaxLength(500), Column("Name_Myanmar3")]
        public string Name_Myanmar3 { get; set; }
        #endregion
    }
}
