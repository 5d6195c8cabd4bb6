/*
 * Formatting helpers for logs and display: logging long strings in chunks, compact time, day and
 * number labels, price parsing, truncation at word boundaries and fixed-width line breaking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
	public static class WelrinorStringLib
	{
		private const int MAX_PRINT = 400;

		public static void PrintBigString(string name, string val)
		{
			PrintBigString(name, val, 1);
		}

		/// <summary>
		/// Recurses once for each 400-character chunk, numbering parts from 1: a 900-character
		/// value logs parts 1 and 2 with 400 characters each, then "3-end" with 100.
		/// </summary>
		private static void PrintBigString(string name, string val, int part)
		{
			if(val.Length > MAX_PRINT)
			{
                WelrinorLog.Info(string.Format("{0}[{1}] {2}", name, part, val.Substring(0, MAX_PRINT)));
				PrintBigString(name, val.Substring(MAX_PRINT), ++part);
			}
			else
			{
                WelrinorLog.Info(string.Format("{0}[{1}-end] {2}", name, part, val));
			}
		}

		/// <summary>
		/// Return time with user representatable way
		/// </summary>
		/// <returns>The time string.</returns>
		/// <param name="span">Span.</param>
		public static string GetTimeString(TimeSpan span)
		{
			if(span.TotalDays >= 1)
			{
				// Each branch prints the whole count of the largest unit and the remainder in the
				// next unit: 26 hours 30 minutes gives "01:02 d".
				return string.Format("{0:00}:{1:00} d", (int)span.TotalDays, span.Hours);
			}
			if(span.TotalHours >= 1)
			{
				return string.Format("{0:00}:{1:00} h", (int)span.TotalHours, span.Minutes);
			}
			if(span.TotalMinutes >= 1)
			{
				return string.Format("{0:00}:{1:00} m", (int)span.TotalMinutes, span.Seconds);
			}
			return string.Format("{0:00} s", (int)span.TotalSeconds);
		}
		
		public static string GetDaysString(long numDays)
		{
			if(numDays <= 999)
			{
				return numDays.ToString() + " d";
			}
			// Past 999 days the count turns into years at 365.242 days each, so 1000 days gives
			// "2.74 y". Beyond 999 years the value goes through getNumberString to get a K or M
			// label.
			float years = numDays / 365.242f;
			if(years <= 999)
			{
				return years.ToString("n2") + " y";
			}
			return string.Format("{0} y", getNumberString((long)years));
		}
		
		/// <summary>
		/// First parses the whole text as currency. If that fails, it trims trailing characters
		/// after the last digit and leading characters before the first digit, then parses again
		/// and returns null if this also fails. With a culture that uses a dot as the decimal
		/// point, "$4.99 USD" becomes "4.99".
		/// </summary>
		private static decimal? getCurrency(string price)
		{
			try
			{				
				return decimal.Parse(price, System.Globalization.NumberStyles.Currency);					
			}
			catch(Exception)
			{
				
			}
			
			// maybe there are some extra char at the end of the end
			// find the any characters occuring at end before numbers start						
			try
			{				
				if(price.LastIndexOfAny("0123456789".ToCharArray()) != price.Length -1)
				{
					price = price.Remove(price.LastIndexOfAny("0123456789".ToCharArray())+1);
				}

				if(price.IndexOfAny("0123456789".ToCharArray()) != -1)
				{
					price = price.Substring(price.IndexOfAny("0123456789".ToCharArray()));
				}				
				return decimal.Parse(price, System.Globalization.NumberStyles.Currency);
			}
			catch(Exception)
			{				
			}
			return null;
		}
		
		public static string getCurrencyString(string price)
		{
			decimal? num = getCurrency(price);
			if(num != null)
			{
				return num.Value.ToString();
			}
			return null;
		}
		
		public static string getCurrencyString(float price)
		{
			return price.ToString();
		}	
		
		public static string getNumberString(long value, bool useK = true)
		{
			if(useK)
			{
				// From 10,000 the value shows thousands with up to two decimals (15,500 gives
				// "15.5K"). From 1,000,000 it shows whole thousands (2,500,000 gives "2500K"), and
				// from 10,000,000 it shows millions (12,500,000 gives "12.5M").
				if(value >= 10000000)
				{
					float val = value/1000000.0f;
					return string.Format("{0:0.##}", val) + "M";
				}
				else if (value >= 1000000)
				{
					float val = value/1000.0f;
					return string.Format("{0:0}", val) + "K";
				}
				else if (value >= 10000)
				{
					float val = value/1000.0f;
					return string.Format("{0:0.##}", val) + "K";
				}
			}
			// Smaller values, and any value when useK is false, get group separators instead.
			return value.ToString("n0");
		}
		
		public static string Truncate(string name, int maxLength)
		{
			if(name.Length > maxLength)
			{
				// Trimming comes first, so a name that is too long only because of surrounding
				// spaces is kept whole.
				name = name.Trim();
			}
			if(name.Length > maxLength)
			{
				// Takes maxLength+1 characters so that a space right at the limit still counts as
				// a word break.
				name = name.Substring(0, maxLength + 1);
				// Cuts back to the last whole word; a single long word is cut at maxLength.
				name = name.Contains(" ") ? name.Substring(0, name.LastIndexOf(' ')) : name.Substring(0, maxLength);
			}
			return name;
		}
		
		/// <summary>
		/// Cuts the text into fixed-size chunks joined by newlines and trims each chunk, so a line
		/// can be shorter than maxCharPerLine and words may be split: "abcdef" with 4 gives
		/// "abcd\nef".
		/// </summary>
		public static string Break(string value, int maxCharPerLine)
		{
			string ret = string.Empty;
			for(int i=0; i<value.Length; i+=maxCharPerLine)
			{
				if(i != 0)
				{
					ret += "\n";
				}
				if(i + maxCharPerLine > value.Length)
				{
					ret += value.Substring(i).Trim();
					break;
				}
				ret += value.Substring(i, maxCharPerLine).Trim ();
			}
			return ret;
		}
	}
}
