/*
 * Holds two shared NumberFormatInfo objects, built once by the static constructor, that differ
 * only in decimal separator (comma or dot), for parsing or formatting numbers.
 */
using javaNet.util;
using javax.microedition.io;
using javaNet.io;
using System.Globalization;

public abstract class ParseUtils
{
    public static readonly NumberFormatInfo NFI_CommaDecSeparator;
    public static readonly NumberFormatInfo NFI_DotDecSeparator;

    static ParseUtils()
    {
        NFI_CommaDecSeparator = new CultureInfo("").NumberFormat;
        NFI_CommaDecSeparator.NumberDecimalSeparator = ",";
        NFI_DotDecSeparator = new CultureInfo("").NumberFormat;
        NFI_DotDecSeparator.NumberDecimalSeparator = ".";
    }
}
