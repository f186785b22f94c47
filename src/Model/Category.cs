namespace TelmeNo.Model
{
    /// <summary>
    /// Category.
    /// </summary>
    public class Category
    {
        #region Properties
        /// <summary>
        /// Gets or sets the Category_ID.
        /// </summary>
        /// <value>The Category_ID.</value>
        public string Category_ID { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>The Name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Name_Myanmar.
        /// </summary>
        /// <value>The Name_Myanmar.</value>
        public string Name_Myanmar { get; set; }

        /// <summary>
        /// Gets or sets the Name_Myanmar3.
        /// </summary>
        /// <value>The Name_Myanmar3.</value>
        public string Name_Myanmar3 { get; set; }
        #endregion
    }
}
