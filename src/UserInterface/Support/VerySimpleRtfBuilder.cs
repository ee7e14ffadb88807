using System.Globalization;
using System.Text;

namespace Synovex.Utilities.UserInterface.Support
{
	/// <summary>
	/// Paragraph alignments of <see cref="VerySimpleRtfBuilder"/>.
	/// </summary>
	public enum RtfTextAlignment
	{
		Centre
	}

	/// <summary>
	/// Character styles of <see cref="VerySimpleRtfBuilder"/>; they can be combined.
	/// </summary>
	[System.Flags]
	public enum RtfTextStyles
	{
		Bold = 1,
		Underline = 2
	}

	/// <summary>
	/// Builds a small RTF document line by line, for a <see cref="System.Windows.Forms.RichTextBox"/>.
	/// </summary>
	public sealed class VerySimpleRtfBuilder
	{
		private const string DocumentStart = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Microsoft Sans Serif;}}";

		/// <summary>
		/// The document body; a builder returned by SetAlignment writes into the same text.
		/// </summary>
		private readonly StringBuilder text;

		/// <summary>
		/// Initialize a new instance of the <see cref="VerySimpleRtfBuilder"/> class.
		/// </summary>
		/// <param name="capacity">Initial capacity of the document text.</param>
		public VerySimpleRtfBuilder(int capacity)
			: this(new StringBuilder(capacity))
		{
		}

		private VerySimpleRtfBuilder(StringBuilder text)
		{
			this.text = text;
		}

		/// <summary>
		/// Appends a character.
		/// </summary>
		/// <param name="character">The character; a tab becomes an RTF tab.</param>
		/// <returns>This builder.</returns>
		public VerySimpleRtfBuilder Append(char character)
		{
			AppendEscaped(character);
			return this;
		}

		/// <summary>
		/// Ends the current line.
		/// </summary>
		/// <returns>This builder.</returns>
		public VerySimpleRtfBuilder AppendLine()
		{
			text.AppendLine(@"\par");
			return this;
		}

		/// <summary>
		/// Appends a text and ends the line.
		/// </summary>
		/// <param name="value">The text.</param>
		/// <returns>This builder.</returns>
		public VerySimpleRtfBuilder AppendLine(string value)
		{
			AppendEscaped(value);
			return AppendLine();
		}

		/// <summary>
		/// Appends a styled text and ends the line.
		/// </summary>
		/// <param name="styles">The styles of the text.</param>
		/// <param name="value">The text.</param>
		/// <returns>This builder.</returns>
		public VerySimpleRtfBuilder AppendLine(RtfTextStyles styles, string value)
		{
			text.Append('{');
			if ((styles & RtfTextStyles.Bold) != 0)
			{
				text.Append(@"\b");
			}
			if ((styles & RtfTextStyles.Underline) != 0)
			{
				text.Append(@"\ul");
			}
			text.Append(' ');
			AppendEscaped(value);
			text.Append('}');
			return AppendLine();
		}

		/// <summary>
		/// Ends the style that <see cref="SetAlignment"/> opened.
		/// </summary>
		public void CloseStyle()
		{
			text.Append(@"}\pard ");
		}

		/// <summary>
		/// Opens an aligned paragraph style.
		/// </summary>
		/// <param name="alignment">The alignment; Centre is the only one.</param>
		/// <returns>A builder that writes in that alignment until its <see cref="CloseStyle"/>.</returns>
		public VerySimpleRtfBuilder SetAlignment(RtfTextAlignment alignment)
		{
			text.Append(@"{\pard\qc ");
			return new VerySimpleRtfBuilder(text);
		}

		/// <summary>
		/// Gets the whole RTF document.
		/// </summary>
		/// <returns>The document.</returns>
		public override string ToString()
		{
			return DocumentStart + text + "}";
		}

		private void AppendEscaped(string value)
		{
			foreach (char character in value)
			{
				AppendEscaped(character);
			}
		}

		private void AppendEscaped(char character)
		{
			switch (character)
			{
				case '\\':
				case '{':
				case '}':
					text.Append('\\').Append(character);
					break;
				case '\t':
					text.Append(@"\tab ");
					break;
				default:
					if (character > 127)
					{
						// A Unicode character, as a signed 16-bit number, with '?' for readers without Unicode.
						text.Append(@"\u").Append(((short)character).ToString(CultureInfo.InvariantCulture)).Append('?');
					}
					else
					{
						text.Append(character);
					}
					break;
			}
		}
	}
}
