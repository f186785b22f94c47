/*
 * Pairs a link type label with its URL string for a video link.
 */
using System;

namespace TelmeNo.Model
{
    public class VideoLink
    {
        public string Type { get; set; }
        public string Url { get; set; }
    }
}
