/*
 * Turns integer amounts into display strings, either as thousands-grouped digits or as one-decimal
 * abbreviations with B, M and K suffixes for large values.
 */
using UnityEngine;

public static class MWFormatting
{
	public static string ApplyDecimalFormatting (long number)
	{
		return number.ToString("N0");
	}
	
	public static string ApplyDecimalFormatting (string text)
	{
		long number;
		// Text that does not parse as a whole number comes back unchanged.
		return long.TryParse(text, out number) ? ApplyDecimalFormatting(number) : text;
	}
	
    public static string ApplyAlphabeticalFormatting(int number)
	{
        string alphaNum = string.Empty;

        // The thresholds are strictly greater, so 1000 becomes "$1,000" while 1500 becomes
        // "$1.5K".
        if (number> 1000000000)
        {
            alphaNum = (((float)number) / 1000000000).ToString("0.#") + "B";
        }else if(number> 1000000)
		{
            alphaNum = (((float)number) / 1000000).ToString("0.#") + "M";
		}else if(number> 1000)
		{
            alphaNum = (((float)number) / 1000).ToString("0.#") + "K";
		}else
		{
            alphaNum = MWFormatting.ApplyDecimalFormatting(number);
		}

        return string.Format ("${0}", alphaNum);
    }

    /// <summary>
    /// Works like ApplyAlphabeticalFormatting but adds no dollar sign and has no K tier, so 25000
    /// stays "25,000".
    /// </summary>
    public static string PriceFormat(int number)
    {
        string alphaNum = string.Empty;

        if (number > 1000000000)
        {
            alphaNum = (((float)number) / 1000000000).ToString("0.#") + "B";
        }
        else if (number > 1000000)
        {
            alphaNum = (((float)number) / 1000000).ToString("0.#") + "M";
        }
        else
        {
            alphaNum = MWFormatting.ApplyDecimalFormatting(number);
        }

        return string.Format("{0}", alphaNum);
    }
}
