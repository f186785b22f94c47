/*
 * A Type and URL pair; BusinessApiDTO checks only the first entry's URL.
 */
using System;

namespace TelmeNo.Model
{
    public class Website
    {
        public string Type { get; set; }
        public string URL { get; set; }

    }
}
