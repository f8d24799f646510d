/*
 * Converts a value to T with invariant culture; null gives default(T), and To<int>("42") gives 42.
 */
using System;
using System.Globalization;

namespace eShopping.Common
{
    public static class CommonFunctions
    {
        public static T To<T>(object value)
        {
            if (value == null)
                return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
