/*
 * Extracts the text between a start marker and an end marker, returning null on any failure.
 */
using System;

namespace RenriLia.Sonos.Common
{
	public class Helpers
	{
		public static string StringExtract(string text, string startString, string endString = null)
		{
			int offset;

			if (text == null)
				return null;

			try
			{
				if (text.IndexOf(startString, StringComparison.Ordinal) == -1)
					return null;

				offset = text.IndexOf(startString, StringComparison.Ordinal) + startString.Length;

				int lengthOfChunk;
				if (endString == null)
					lengthOfChunk = text.Length;
				else
					lengthOfChunk = text.IndexOf(endString, offset, StringComparison.Ordinal);

				// A missing end marker makes length negative, so Substring throws and the catch
				// yields null; for "a<b>c</b>" with "<b>" and "</b>", offset is 4, length 1,
				// result "c".
				int length = lengthOfChunk - offset;
				return text.Substring(offset, length);
			}
			catch
			{
				return null;
			}
		}

	}
}
