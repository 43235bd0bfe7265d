/*
 * Static helpers around framework calls: culture-aware string comparison, integer division with
 * remainder and a null-checked assembly lookup.
 */
using System;
using System.Globalization;
using System.Reflection;

public class CSUtil
{
    public CSUtil()
    {
    }

    public static int Compare(string strA, string strB, bool ignoreCase)
    {
        // Uses the current culture's ordering, so results can vary between locales; ignoreCase
        // only adds CompareOptions.IgnoreCase.
        CompareInfo currentCultureCompareInfo = CultureInfo.CurrentCulture.CompareInfo;
        return currentCultureCompareInfo.Compare(strA, strB, (!ignoreCase ? CompareOptions.None : CompareOptions.IgnoreCase));
    }

    /// <summary>
    /// Returns the quotient and outputs the remainder; 7 and 2 give 3 with remainder 1. A zero b
    /// throws DivideByZeroException.
    /// </summary>
    public static int DivRem(int a, int b, out int remainder)
    {
        remainder = a % b;
        return a / b;
    }

    public static Assembly GetAssembly(Type type)
    {
        if (type == null)
        {
            // A null type is rejected with the parameter name before the property access.
            throw new ArgumentNullException("type");
        }
        return type.Assembly;
    }

    public static string ComputeHash(string text)
    {
        return string.Empty;
    }
}
