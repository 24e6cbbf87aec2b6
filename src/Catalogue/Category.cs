/*
 * Declares serializable catalogue categories.
 */
using System;

namespace Catalogue
{
    [Serializable]
    public enum Category
    {
        Ammo,
        SpecialWeapons,
        Equipment,
        Customization,
        GetCoins,
        /// <summary>
        /// Max has value five, the count of members above it.
        /// </summary>
        Max
    }
}
