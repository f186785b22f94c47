/*
 * A Type and URL string pair; BusinessApiDTO reads only the first one's URL.
 */
using System;

namespace TelmeNo.Model
{
    public class SocialProfile
    {
        public string Type { get; set; }
        public string URL { get; set; }

    }
}
