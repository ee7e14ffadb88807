using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace Synovex.Utilities
{
/// <summary>
/// Provides support for text manipulation.
/// </summary>
	internal static class TextManipulationSupport
	{
		/// <summary>
		/// Prepare a text to be useful in search context (removing diacritics, ...).
		/// </summary>
		/// <returns>A new string, not equal to <paramref name="input"/> but usable for search operations.</returns>
		public static string NormalizeSearchText(string input)
		{
			// FormD splits accented letters into a base letter and a combining mark, and the marks
			// are dropped below. For example, " é  a " becomes "E A". A null input yields an empty
			// string.
			var sb = new StringBuilder(input?.Trim().Normalize(NormalizationForm.FormD));
			{
				int index = 0;
				bool previousWasSpace = false;
				while (index < sb.Length)
				{
					char currentChar = sb[index];
					if (char.IsControl(currentChar))
						currentChar = ' ';
					// Leading whitespace and repeated whitespace are removed; each remaining run
					// collapses to a single space.
					if (char.IsWhiteSpace(currentChar) && (previousWasSpace || index == 0) || CharUnicodeInfo.GetUnicodeCategory(currentChar) == UnicodeCategory.NonSpacingMark)
						sb.Remove(index, 1);
					else
					{
						previousWasSpace = char.IsWhiteSpace(currentChar);
						if (previousWasSpace)
							sb[index] = ' ';
						else
							sb[index] = char.ToUpperInvariant(currentChar);
						index++;
					}
				}
				// Removes a trailing space that was left after collapsing.
				if (previousWasSpace)
					sb.Length--;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Parses a value that has been written using a prefixed value.
		/// </summary>
		/// <param name="source">The source string builder.</param>
		/// <param name="separator">The separator to find.</param>
		/// <returns>The string built-up using the content of the <paramref name="source"/> string.</returns>
		public static string ParsePrefixedString(string source, char separator)
		{
			if (string.IsNullOrEmpty(source))
				return source;

			var sb = new StringBuilder(source.Trim());
			// Only text wrapped in the separator on both sides is unescaped; otherwise the
			// original string is returned untrimmed.
			if (sb.Length < 2 || sb[0] != separator || sb[sb.Length - 1] != separator)
				return source;
			sb.Remove(sb.Length - 1, 1).Remove(0, 1);
			return ParsePrefixedString(sb, separator);
		}

		private static void ParsePrefixedCharacter(StringBuilder source, int position)
		{
			if (position >= source.Length)
				return;
			switch (source[position])
			{
				case '\\':
					// Escaped character (escape character is deleted)
					source.Remove(position, 1);
					break;

				// Both quote characters are handled whatever the separator, and the backslash
				// before the quote is dropped.
				case '\'':
				case '"':
					// Escaped separator - separator should be removed
					source.Remove(position - 1, 1);
					break;

				// For n, r and t, the escape letter is removed and the preceding backslash becomes
				// the control character.
				case 'n':
					// New line
					source.Remove(position, 1);
					source[position - 1] = '\n';
					break;

				case 'r':
					// Carriage return
					source.Remove(position, 1);
					source[position - 1] = '\r';
					break;

				case 't':
					// Tabulation
					source.Remove(position, 1);
					source[position - 1] = '\t';
					break;
			}
		}
		private static string ParsePrefixedString(StringBuilder source, char separator)
		{
			int index = 0;
			while (index < source.Length)
			{
				char current = source[index];
				index++;
				if (current == '\\')
					ParsePrefixedCharacter(source, index);
			}
			return source.ToString();
		}
	}
}
