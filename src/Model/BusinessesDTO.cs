/*
 * Maps a row of the SQLite BusinessesDTO table: the same business columns as Businesses plus
 * CatName, CatNameMyanmar and CatNameMyanmar3. List-like fields such as Website, Logo and
 * SocialProfile are single strings. Four read-only properties derive display values from those
 * strings: a logo name with a fallback, and "True"/"False" text for website, Facebook and email
 * presence. Because they read whole strings rather than a first list item, their results can
 * differ from the same-named properties on BusinessApiDTO.
 */
using System;
using SQLite;

namespace TelmeNo.Model
{
    [Table("BusinessesDTO")]
    public class BusinessesDTO
    {
        #region Properties

        /// <summary>
        /// Business_ID is the primary key without AutoIncrement, so each row's ID comes from the
        /// caller and must be unique in this table.
        /// </summary>
        [PrimaryKey, Column("Business_ID")]
        public int Business_ID { get; set; }

        [MaxLength(500), Column("Name")]
        public string Name { get; set; }

        [MaxLength(500), Column("Name_Myanmar")]
        public string Name_Myanmar { get; set; }

        [MaxLength(500), Column("Name_Myanmar3")]
        public string Name_Myanmar3 { get; set; }

        [MaxLength(500), Column("Phones")]
        public string Phones { get; set; }

        [MaxLength(1000), Column("Emails")]
        public string Emails { get; set; }

        [MaxLength(1000), Column("Address")]
        public string Address { get; set; }

        [MaxLength(36), Column("Township_ID")]
        public string Township_ID { get; set; }

        [MaxLength(255), Column("Township")]
        public string Township { get; set; }

        [Column("Points")]
        public decimal Points { get; set; }

        [MaxLength(4000), Column("BusinessProfile")]
        public string BusinessProfile { get; set; }

        [MaxLength(1000), Column("Website")]
        public string Website { get; set; }

        [MaxLength(1000), Column("Logo")]
        public string Logo { get; set; }

        [MaxLength(1000), Column("SocialProfile")]
        public string SocialProfile { get; set; }

        [MaxLength(4000), Column("ProductService")]
        public string ProductService { get; set; }
        [MaxLength(4000), Column("Specialization")]
        public string Specialization { get; set; }
        [MaxLength(4000), Column("GoogleMap")]
        public string GoogleMap { get; set; }
        [MaxLength(4000), Column("WorkingHour")]
        public string WorkingHour { get; set; }
        [MaxLength(2000), Column("VideoLink")]
        public string VideoLink{get;set;}
        [MaxLength(4000), Column("Photos")]
        public string Photos{get;set;}

        /// <summary>
        /// The category name columns exist only in this table, not in Businesses, so a row here
        /// carries its category text with it.
        /// </summary>
        [MaxLength(500), Column("CatName")]
        public string CatName { get; set; }

        [MaxLength(500), Column("CatNameMyanmar")]
        public string CatNameMyanmar { get; set; }

        [MaxLength(500), Column("CatNameMyanmar3")]
        public string CatNameMyanmar3 { get; set; }

        //Remove not-exist Logo,Website and Social map
        public string IsDefaultLogoVisible { get {
                
                // Returns the Logo string itself when non-empty, even if it is only whitespace.
                // Otherwise it returns the file name "guide_logo.jpg".
                if (!string.IsNullOrEmpty(Logo))
                {
                    return Logo;
                }
                else
                {
                    return "guide_logo.jpg";
                }

            }
        }

        public string IsWebSiteVisible
        {
            get
            {

                // Any non-empty Website string gives "True", whatever it holds.
                if (!string.IsNullOrEmpty(Website))
                {
                    return "True";
                }
                else
                {
                    return "False";
                }
            }
        }

        public string IsFacebookVisible
        {
            get
            {
                // The empty check guards ToUpper against null.
                if (!string.IsNullOrEmpty(SocialProfile))
                {
                    // Searches the whole SocialProfile string, so "facebook" in any case anywhere
                    // in it gives "True", not just in a first entry.
                    if (!SocialProfile.ToUpper().Contains("FACEBOOK"))
                    {
                        return "False";
                    }
                    else
                    {
                        return "True";
                    }

                }
                else
                {
                    return "False";
                }

            }

        }

        public string IsEmailVisible
        {
            get
            {

                // Same rule as BusinessApiDTO: any non-empty Emails string gives "True".
                if (!string.IsNullOrEmpty(Emails))
                {
                    return "True";
                }
                else
                {
                    return "False";
                }
            }

        }
        #endregion
    }
}
