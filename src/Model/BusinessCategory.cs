namespace TelmeNo.Model
{
    using SQLite;

    /// <summary>
    /// Business Category.
    /// </summary>
    public class BusinessCategory
    {
        #region Properties

        /// <summary>
        /// Gets or sets the BizCat_ID.
        /// </summary>
        /// <value>The BizCat_ID.</value>
        [PrimaryKey, Column("BizCat_ID")]
        public int BizCat_ID { get; set; }

        /// <summary>
        /// Gets or sets the Business_ID.
        /// </summary>
        /// <value>The Business_ID.</value>
        [Column("Business_ID")]
        public int Business_ID { get; set; }

        /// <summary>
        /// Gets or sets the Category_ID.
        /// </summary>
        /// <value>The Category_ID.</value>
        [MaxLength(36), Column("Category_ID")]
        public string Category_ID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is main type.
        /// </summary>
        /// <value><c>true</c> if this instance is main; otherwise, <c>false</c>.</value>
        [Column("Main")]
        public int Main { get; set; }
        #endregion
    }
}
