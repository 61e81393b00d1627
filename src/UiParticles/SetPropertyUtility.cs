/*
 * Setters that assign only when the new value differs and return whether anything changed, so
 * callers can skip work when the value is unchanged.
 */
using UnityEngine;

namespace UiParticles
{
    internal static class SetPropertyUtility
    {
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            // Colors are compared component by component with exact float equality.
            if (currentValue.r == newValue.r
                && currentValue.g == newValue.g
                && currentValue.b == newValue.b
                && currentValue.a == newValue.a)
                return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            if (currentValue.Equals(newValue))
                return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
        {
            // Both null means no change. A null current value with a non-null new value is
            // assigned. Otherwise the current value's Equals decides.
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return false;

            currentValue = newValue;
            return true;
        }
    }
}
