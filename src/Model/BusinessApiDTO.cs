/*
 * Holds one business with nested lists for websites, logos, social profiles, specializations, map
 * points, working hours, videos, photos and other categories, plus category and brand name
 * strings. Four read-only properties turn that data into display values: a logo source with a
 * fallback file name, and "True"/"False" text for whether a website, Facebook link or email
 * exists. The list-based ones look only at the first element, so later entries never change the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelmeNo.Model
{
    public class BusinessApiDTO
    {
        public int Business_ID { get; set; }
        public string Name { get; set; }
        public string Name_Myanmar { get; set; }
        public string Name_Myanmar3 { get; set; }
        public string Phones { get; set; }
        public string Emails { get; set; }
        public string Address { get; set; }
        public string Township_ID { get; set; }
        public string Township { get; set; }
        public string State { get; set; }
        public string State_Myanmar { get; set; }
        public decimal Points { get; set; }
        public string BusinessProfile { get; set; }
        public List<Website> Website { get; set; }
        public List<Logo> Logo { get; set; }
        public List<SocialProfile> SocialProfile { get; set; }
        public string ProductService { get; set; }
        public List<Specialization> Specialization { get; set; }
        public List<GoogleMap> GoogleMap { get; set; }
        public List<OpeningHour> WorkingHour { get; set; }
        public List<VideoLink> VideoLink { get; set; }
        public List<Photo> Photos { get; set; }
        public List<OtherBusinessCategory> OtherBusinessCategories { get; set; }
        public string CatName { get; set; }
        public string CatNameMyanmar {get; set;}
        public string CatNameMyanmar3 {get; set;}
        public string CatNames {get; set;}
        public string BrandNames{get;set;}
        public string FullAddress {get;set;}

        //Remove not-exist Logo,Website and Social map
        public string IsDefaultLogoVisible { get {
                // Uses the first logo's src when the list has at least one entry, even if that src
                // is null. A null or empty list falls back to the file name "guide_logo.jpg".
                if (this.Logo != null && this.Logo.Count > 0)
                {
                    return Logo[0].src;
                }
                else
                {
                    return "guide_logo.jpg";
                }

            }
        }

        /// <summary>
        /// Returns text rather than a bool, for display.
        /// </summary>
        public string IsWebSiteVisible
        {
            get
            {

                if (this.Website != null && this.Website.Count > 0)
                {
                    // Only the first Website entry counts: if its URL is empty, the result is
                    // "False" even when later entries have URLs.
                    if (!string.IsNullOrEmpty(Website[0].URL))
                    {
                        return "True";
                    }
                    else
                    {
                        return "False";
                    }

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
                if (this.SocialProfile != null && this.SocialProfile.Count > 0)
                {
                    // The null check comes first, so ToUpper never runs on null. Upper-casing
                    // makes the match case-insensitive, so a first URL containing "facebook" or
                    // "Facebook" gives "True".
                    if (SocialProfile[0].URL == null || !SocialProfile[0].URL.ToUpper().Contains("FACEBOOK"))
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

        /// <summary>
        /// Checks the Emails string directly, and any non-empty value, even whitespace, gives
        /// "True".
        /// </summary>
        public string IsEmailVisible
        {
            get
            {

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

    }
}
