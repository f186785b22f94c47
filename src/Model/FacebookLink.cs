/*
 * Pairs a link type label with its URL string for a Facebook link.
 */
using System;

namespace TelmeNo.Model
{
    public class FacebookLink
    {
        public string Type { get; set; }
        public string Url { get; set; }

    }
}
