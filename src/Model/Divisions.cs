/*
 * Maps the SQLite Divisions table, keyed by a string Division_ID. It has an English name capped at
 * 255 characters and two Myanmar name columns capped at 500, the same shape as Categories.
 */
namespace TelmeNo.Model
{
    using SQLite;

    /// <summary>
    /// Division.
    /// </summary>
    [Table("Divisions")]
    public class Divisions
    {
        #region Properties

        [PrimaryKey, Column("Division_ID")]
        public string Division_ID { get; set; }

        [MaxLength(255), Column("Name")]
        public string Name { get; set; }

        [MaxLength(500), Column("Name_Myanmar")]
        public string Name_Myanmar { get; set; }

        [MaxLength(500), Column("Name_Myanmar3")]
        public string Name_Myanmar3 { get; set; }
        #endregion
    }
}
