/*
 * A menu entry: the shown title and the page type tied to it.
 */
using System;

namespace TelmeNo
{
    public class RootPageMenuItem
    {
        public string Title { get; set; }
        public Type TargetType { get; set; }
    }
}
