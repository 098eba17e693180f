using System;
using System.Collections.Generic;
using System.Text;
using ArabicSupport;

public static class ArabicFix {
	private static char[] splitChars = new char[] { ' ', '-', '\t' };

	public static string Fix(string text) {
		return ArabicFixer.Fix(text);
	}

	public static string Fix(string text, bool UseTshkel, bool useHindiNumbers) {
		return ArabicFixer.Fix(text, UseTshkel, useHindiNumbers);
	}

	public static string Fix(string text, float RectWidth) {
		// Convert.ToInt16 rounds the width and throws OverflowException outside the short range.
		// Wrapping runs before reshaping, so line lengths are counted on the unshaped letters.
		return ArabicFixer.Fix(WordWrap(text, Convert.ToInt16(RectWidth)));
	}

	public static string Fix(string text, bool UseTshkel, bool useHindiNumbers, float RectWidth) {
		return ArabicFixer.Fix(WordWrap(text, Convert.ToInt16(RectWidth)), UseTshkel, useHindiNumbers);
	}

	// Breaks the text into lines of roughly one character per ten units of width,
	// hyphenating words that are longer than a whole line
	private static string WordWrap(string str, int width) {
		// Ten units of width per character, e.g. a width of 110 allows 11 characters per line, and at
		// least two, so a broken line keeps one character before its hyphen.
		width = Math.Max(width / 10, 2);
		string[] words = Explode(str, splitChars);
		int lineLength = 0;
		StringBuilder result = new StringBuilder();

		foreach (string current in words) {
			string word = current;
			if (lineLength + word.Length > width) {
				if (lineLength > 0) {
					result.Append(Environment.NewLine);
					lineLength = 0;
				}
				while (word.Length > width) {
					// Each chunk keeps width - 1 characters plus a hyphen, so every broken line is
					// exactly width characters long.
					result.Append(word.Substring(0, width - 1) + "-");
					word = word.Substring(width - 1);
					result.Append(Environment.NewLine);
				}
				// Drops leading whitespace so a wrapped line does not start with a space.
				word = word.TrimStart();
			}
			result.Append(word);
			lineLength += word.Length;
		}
		return result.ToString();
	}

	// Splits the text at the given characters; whitespace separators become their own
	// entries, other separators stay attached to the preceding part
	private static string[] Explode(string str, char[] separators) {
		List<string> parts = new List<string>();
		int start = 0;
		int index = str.IndexOfAny(separators, start);
		while (index != -1) {
			string part = str.Substring(start, index - start);
			char separator = str[index];
			if (char.IsWhiteSpace(separator)) {
				parts.Add(part);
				parts.Add(separator.ToString());
			} else {
				parts.Add(part + separator);
			}
			start = index + 1;
			index = str.IndexOfAny(separators, start);
		}
		// The text after the last separator is always added, so input with no separators returns a
		// single entry.
		parts.Add(str.Substring(start));
		return parts.ToArray();
	}
}
