/*
 * Enumerates the menu entries, numbered implicitly from zero in declaration order.
 */
using System;
namespace TelmeNo
{
    public enum MenuType
    {
        Home,
        AddListing,
        OurVerticals,
        About,
        Version
    }
}
