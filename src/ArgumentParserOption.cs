using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Synovex.Utilities
{
/// <summary>
/// Implements an option of a command line argument parser
/// </summary>
	public sealed class ArgumentParserOption
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ArgumentParserOption"/> class.
		/// </summary>
		/// <param name="letterOption">The letter for the option.</param>
		/// <param name="fullOptionName">The full name for the option.</param>
		/// <param name="helpMessage">The help message for the option.</param>
		/// <param name="requested">requested if set to <c>true</c>.</param>
		internal ArgumentParserOption(char letterOption, string fullOptionName, string helpMessage, bool requested)
		{
			LetterOption = letterOption;
			FullOptionName = fullOptionName;
			HelpMessage = helpMessage;
			IsRequested = requested;
			values = new List<ArgumentParserValue>(InitialValuesListSize);
		}

		/// <summary>
		/// No letter option definition
		/// </summary>
		internal const char NoLetterOption = '\0';

		/// <summary>
		/// No long option
		/// </summary>
		internal const string NoLongOptionName = null;

		/// <summary>
		/// Initial capacity of the values list.
		/// </summary>
		private const int InitialValuesListSize = 1;

		/// <summary>
		/// Number of arguments expected for a value of an option.
		/// </summary>
		private const int MinimalArgumentCount = 1;

		/// <summary>
		/// The values of this option.
		/// </summary>
		private readonly List<ArgumentParserValue> values;

		/// <summary>
		/// Gets the full name of the option.
		/// </summary>
		/// <value>The full name of the option. This value can be null if there is no long form for the argument.</value>
		public string FullOptionName { get; }

		/// <summary>
		/// Gets the help message.
		/// </summary>
		/// <value>The help message.</value>
		public string HelpMessage { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is requested.
		/// </summary>
		/// <value><c>true</c> if this instance is requested; otherwise, <c>false</c>.</value>
		public bool IsRequested { get; set; }
		/// <summary>
		/// Gets a value indicating whether this instance is set.
		/// </summary>
		/// <value><c>true</c> if this instance is set; otherwise, <c>false</c>.</value>
		public bool IsSet { get; private set; }
		/// <summary>
		/// Gets the letter option.
		/// </summary>
		/// <value>The letter option. This value is <see cref="NoLetterOption"/> is there is no short form for the argument.</value>
		public char LetterOption { get; }
		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values.</value>
		public ReadOnlyCollection<ArgumentParserValue> Values => values.AsReadOnly();
		/// <summary>
		/// Adds a value to the argument.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>A descriptor that represents the value</returns>
		public ArgumentParserValue AddValue(string name)
		{
			// Each value added this way takes exactly one argument, so an option with two values
			// consumes the next two command-line arguments in order.
			var newValue = new ArgumentParserValue(name, MinimalArgumentCount, MinimalArgumentCount, null);
			values.Add(newValue);
			return newValue;
		}
		/// <summary>
		/// Resets the option before a new parse; it runs for every option, so values left over from
		/// an earlier TryParse never carry over.
		/// </summary>
		internal void Clear()
		{
			IsSet = false;
			foreach (var value in values)
				value.Clear();
		}

		/// <summary>
		/// Displays the help for this option.
		/// </summary>
		/// <param name="sb">The string builder that receive the help text.</param>
		/// <param name="parser">The parser that own this option.</param>
		/// <param name="translator">The translator to use if any.</param>
		internal void DisplayHelp(StringBuilder sb, SimpleArgumentParser parser, ITranslationTextLoader translator)
		{
			sb.Append("   ");
			if (LetterOption != NoLetterOption)
			{
				// The prefix follows the running platform rather than the SupportWindowsStyle or
				// SupportLinuxStyle settings, so help may show a style the parser was told to
				// reject.
				sb.Append(isWindows ? " /" : " -").Append(LetterOption);
				if (values.Count > 0)
					DisplayValuesHelp(sb);
			}
			if (!string.IsNullOrEmpty(FullOptionName))
			{
				// The separator goes between the letter form and the long form only when both
				// exist.
				if (LetterOption != NoLetterOption)
					DisplayHelpOr(sb, parser, translator);
				sb.Append(isWindows ? " /" : " --").Append(FullOptionName);
				if (values.Count > 0)
					DisplayValuesHelp(sb);
			}
			sb.AppendLine();
			if (string.IsNullOrEmpty(HelpMessage))
				return;
			sb.Append("        ").AppendLine(HelpMessage);
		}

		/// <summary>
		/// The letter match ignores case, so -v and -V select the same option.
		/// </summary>
		internal bool IsMyOption(char optionCode)
			=> char.ToUpperInvariant(optionCode) == char.ToUpperInvariant(LetterOption);
		internal bool IsMyOption(string optionArgument)
			=> string.Equals(optionArgument, FullOptionName, StringComparison.OrdinalIgnoreCase);

		internal bool SetValue(SimpleArgumentParser parser, string[] commandLineArguments, ref int argumentIndex)
		{
			foreach (var value in values)
			{
				// Arguments are consumed greedily up to MaximalCount for each value, in the order
				// the values were added.
				for (int count = 0; count < value.MaximalCount; ++count)
				{
					// When the arguments run out, success needs at least one argument consumed for
					// the current value. If an earlier value consumed everything, count is 0 here
					// and the option is rejected, and IsSet stays false.
					if (argumentIndex >= commandLineArguments.Length)
						return count >= value.MinimalCount && count > 0;
					string argument = commandLineArguments[argumentIndex];
					argumentIndex++;
					string localOption;
					// An argument that names a known option cannot be taken as a value. A
					// dash-prefixed string that matches no option is still accepted as a value.
					if (parser.TryGetOption(argument, out localOption) && parser.FindOption(localOption) != null)
						return false;
					if (!value.SetValue(argument))
						return false;
				}
			}
			IsSet = true;
			return true;
		}

		private static bool IsWindows()
		{
			switch (Environment.OSVersion.Platform)
			{
				case PlatformID.Win32S:
				case PlatformID.Win32Windows:
				case PlatformID.Win32NT:
				case PlatformID.WinCE:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Displays the help for the alternate form of an option.
		/// </summary>
		/// <param name="sb">The string builder that should receive the text.</param>
		/// <param name="parser">The parser that own this option.</param>
		/// <param name="translator">The translator to use if any.</param>
		private void DisplayHelpOr(StringBuilder sb, SimpleArgumentParser parser, ITranslationTextLoader translator)
		{
			if (values.Count == 0)
			{
				sb.Append(' ').Append(parser.LoadText(translator, "or"));
				return;
			}
			// With values present, "-or-" goes on its own line, and the next form is re-indented
			// to line up under the first.
			sb.AppendLine().Append("     ").AppendLine(parser.LoadText(translator, "-or-")).Append("   ");
		}
		/// <summary>
		/// Displays the help for the possible values for an option.
		/// </summary>
		/// <param name="sb">The string builder that should receive the text.</param>
		private void DisplayValuesHelp(StringBuilder sb)
		{
			foreach (var value in values)
				sb.Append(" <").Append(value.ValueName).Append('>');
		}

		/// <summary>
		/// Indicate if we are on a windows system.
		/// </summary>
		private static readonly bool isWindows = IsWindows();
	}
}
