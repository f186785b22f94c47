/*
 * Pairs a link type label with its URL string for a website link.
 */
using System;

namespace TelmeNo.Model
{
    public class WebsiteLink
    {
        public string Type { get; set; }
        public string Url { get; set; }

    }
}
