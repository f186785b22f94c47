/*
 * Holds one Version string, column-mapped and capped at 36 characters.
 */
using System;
using SQLite;

namespace TelmeNo.Model
{
    public class YDVersion
    {
        [MaxLength(36), Column("Version")]
        public string Version { get; set; }
    }
}
