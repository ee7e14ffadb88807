using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;

namespace Synovex.Utilities
{
/// <summary>
/// Provides simple support for command line argument parsing or help display.
/// </summary>
	public sealed class SimpleArgumentParser
	{
		/// <summary>
		/// Initial capacity of the options list.
		/// </summary>
		private const int DefaultExpectedOptionsCount = 5;
		/// <summary>
		/// Initial capacity of the values list.
		/// </summary>
		private const int DefaultExpectedValuesCount = 4;
		/// <summary>
		/// Initial capacity of the help text.
		/// </summary>
		private const int HelpMessageSize = 1024;
		/// <summary>
		/// Number of arguments expected for a value.
		/// </summary>
		private const int MinimalArgumentCount = 1;

		/// <summary>
		/// A list of the available options.
		/// </summary>
		private readonly List<ArgumentParserOption> availableOptions = new List<ArgumentParserOption>(DefaultExpectedOptionsCount);
		/// <summary>
		/// A list of the available values
		/// </summary>
		private readonly List<ArgumentParserValue> availableValues = new List<ArgumentParserValue>(DefaultExpectedValuesCount);
		/// <summary>
		/// The internal translation, loaded on first use.
		/// </summary>
		private readonly Lazy<TranslationTextLoader> myTranslator = new Lazy<TranslationTextLoader>(LoadTranslator);
		/// <summary>
		/// Indicate that an optional value has been added.
		/// </summary>
		private bool optionalValueWasSet;

		/// <summary>
		/// Gets or sets the allow default options.
		/// </summary>
		/// <value>The allow default options.</value>
		public ArgumentParserDefaultOptions AllowDefaultOptions { get; set; } = ArgumentParserDefaultOptions.Help | ArgumentParserDefaultOptions.Version;

		/// <summary>
		/// If a <see cref="ArgumentParserDefaultOptions"/> value was found, this source is filled with it.
		/// </summary>
		/// <value>The found default option.</value>
		public ArgumentParserDefaultOptions FoundDefaultOption { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SimpleArgumentParser"/> support the Linux style of arguments.
		/// </summary>
		/// <value><c>true</c> indicate that this arguments parser should support the Linux style of arguments; otherwise, <c>false</c>.</value>
		public bool SupportLinuxStyle { get; set; } = true;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SimpleArgumentParser"/> support the Windows style of arguments.
		/// </summary>
		/// <value><c>true</c> indicate that this arguments parser should support the Windows style of arguments; otherwise, <c>false</c>.</value>
		public bool SupportWindowsStyle { get; set; } = true;

		/// <summary>
		/// Gets the options.
		/// </summary>
		/// <value>The available options.</value>
		public ReadOnlyCollection<ArgumentParserOption> Options => availableOptions.AsReadOnly();

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The available values.</value>
		public ReadOnlyCollection<ArgumentParserValue> Values => availableValues.AsReadOnly();

		/// <summary>
		/// Adds an option to the command line argument.
		/// </summary>
		/// <param name="letterOption">The letter that is associated to the option.</param>
		/// <param name="fullOptionName">The full name of the option.</param>
		/// <param name="helpMessage">The help that describe the usage of the option.</param>
		/// <param name="requested">Indicate if the option should be requested or not.</param>
		/// <returns>A descripor that describe the option used.</returns>
		public ArgumentParserOption AddOption(char letterOption, string fullOptionName, string helpMessage, bool requested)
		{
			var newArg = new ArgumentParserOption(letterOption, fullOptionName, helpMessage, requested);
			availableOptions.Add(newArg);
			return newArg;
		}

		/// <summary>
		/// Adds the option.
		/// </summary>
		/// <param name="letterOption">The letter option.</param>
		/// <param name="helpMessage">The help message.</param>
		/// <param name="requested">if set to <c>true</c> the option is requested.</param>
		/// <returns></returns>
		public ArgumentParserOption AddOption(char letterOption, string helpMessage, bool requested)
		{
			var newArg = new ArgumentParserOption(letterOption, ArgumentParserOption.NoLongOptionName, helpMessage, requested);
			availableOptions.Add(newArg);
			return newArg;
		}

		/// <summary>
		/// Adds the option.
		/// </summary>
		/// <param name="fullOptionName">The full option name.</param>
		/// <param name="helpMessage">The help message.</param>
		/// <param name="requested">if set to <c>true</c> the option is requested.</param>
		/// <returns></returns>
		public ArgumentParserOption AddOption(string fullOptionName, string helpMessage, bool requested)
		{
			var newArg = new ArgumentParserOption(ArgumentParserOption.NoLetterOption, fullOptionName, helpMessage, requested);
			availableOptions.Add(newArg);
			return newArg;
		}

		/// <summary>
		/// Adds a value to the list of supported arguments.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="helpDescription">The description.</param>
		/// <param name="optionalValue">if set to <c>true</c> the value is not mandatory.</param>
		/// <returns>An descriptor that describe the value</returns>
		public ArgumentParserValue AddValue(string name, string helpDescription, bool optionalValue)
		{
			// Once an optional value is added, every later value must also be optional. Otherwise
			// the positional filling in ProcessValue could not tell which value an argument
			// belongs to.
			if (optionalValueWasSet && !optionalValue)
				throw new InvalidOperationException("Can not set active optional argument value after an active optional argument value");
			// Each positional value holds a single argument: min 0 or 1, max 1.
			var newArg = new ArgumentParserValue(name, optionalValue ? 0 : MinimalArgumentCount, MinimalArgumentCount, helpDescription);
			optionalValueWasSet = optionalValue;
			availableValues.Add(newArg);
			return newArg;
		}

		/// <summary>
		/// Displays the help.
		/// </summary>
		/// <param name="assembly">The assembly of the program (used to determine the executable name).</param>
		/// <param name="logger">The logger used to display the help.</param>
		public void DisplayHelp(Assembly assembly, ISimpleLogger logger)
		{
			DisplayHelp(assembly, logger, GetVerbosityLevel(), null);
		}

		/// <summary>
		/// Displays the help.
		/// </summary>
		/// <param name="assembly">The assembly of the program (used to determine the executable name).</param>
		/// <param name="logger">The logger used to display the help.</param>
		/// <param name="translator">The translator.</param>
		public void DisplayHelp(Assembly assembly, ISimpleLogger logger, ITranslationTextLoader translator)
		{
			DisplayHelp(assembly, logger, GetVerbosityLevel(), translator);
		}

		/// <summary>
		/// Displays the help.
		/// </summary>
		/// <param name="assembly">The assembly of the program (used to determine the executable name).</param>
		/// <param name="logger">The logger used to display the help.</param>
		/// <param name="verbosityLevel">The verbosity level.</param>
		public void DisplayHelp(Assembly assembly, ISimpleLogger logger, VerbosityLevel verbosityLevel)
		{
			DisplayHelp(assembly, logger, verbosityLevel, null);
		}

		/// <summary>
		/// Displays the help - or the version, depending of <see cref="FoundDefaultOption"/>
		/// </summary>
		/// <param name="assembly">The assembly of the program.</param>
		/// <param name="logger">The logger used to display the help.</param>
		/// <param name="verbosityLevel">The level where output should be displayed.</param>
		/// <param name="translator">The translator to use (if any).</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="ArgumentException">No executable name!</exception>
		public void DisplayHelp(Assembly assembly, ISimpleLogger logger, VerbosityLevel verbosityLevel, ITranslationTextLoader translator)
		{
			if (assembly == null)
				throw new ArgumentNullException(nameof(assembly));
			if (logger == null)
				throw new ArgumentNullException(nameof(logger));
			// Only Version is routed here; Help and None both fall through to the usage text.
			if (FoundDefaultOption == ArgumentParserDefaultOptions.Version)
			{
				DisplayVersion(assembly, logger, translator);
				return;
			}
			if (string.IsNullOrEmpty(assembly.ManifestModule.Name))
				throw new ArgumentException("No executable name!", nameof(assembly));

			var helpMessage = new StringBuilder(HelpMessageSize);

			// The program name comes from the manifest module file name, for example "tool.exe".
			helpMessage.Append(LoadText(translator, "Usage")).Append(": ").Append(assembly.ManifestModule.Name);
			if (availableOptions.Count > 0)
			{
				string optionText = LoadText(translator, "Options");
				// Angle brackets mark options as required and square brackets as optional,
				// following common usage syntax.
				if (GetRequestedOptions() > 0)
					helpMessage.Append(" <").Append(optionText).Append('>');
				else
					helpMessage.Append(" [").Append(optionText).Append(']');
			}
			foreach (var v in availableValues)
				DisplayValueUsage(helpMessage, v);
			helpMessage.AppendLine();
			DisplayValueInformations(helpMessage, translator);
			DisplayOptionsInformations(helpMessage, translator);
			logger.WriteMessage(verbosityLevel, helpMessage.ToString());
		}

		/// <summary>
		/// Parses the arguments.
		/// </summary>
		/// <param name="commandLineArguments">The command line arguments.</param>
		/// <returns><c>true</c> if this command line argument is valid; otherwise <c>false</c> - in this case, you should ask for help.</returns>
		public bool TryParse(string[] commandLineArguments)
		{
			// Parse state is reset first so the parser can be reused across several TryParse
			// calls.
			FoundDefaultOption = ArgumentParserDefaultOptions.None;
			ClearOptionAndValues();
			// With no arguments, success depends only on whether anything is required.
			if (commandLineArguments == null || commandLineArguments.Length == 0)
				return ValidateArgumentParsing();

			// A recognised help or version request returns false, so the caller displays help;
			// FoundDefaultOption then selects help or version output.
			if (TestStandardOptions(commandLineArguments))
				return false;

			int argumentIndex = 0;
			int valueIndex = 0;
			int totalArguments = commandLineArguments.Length;
			while (argumentIndex < totalArguments)
			{
				string arg = commandLineArguments[argumentIndex];
				argumentIndex++;

				// Options may be mixed freely with positional values; each argument not seen as an
				// option fills the next value slot.
				if (TryGetOption(arg, out var optionArgument))
				{
					if (!ProcessOption(optionArgument, commandLineArguments, ref argumentIndex))
						return false;
				}
				else if (!ProcessValue(arg, ref valueIndex))
					return false;
			}
			return ValidateArgumentParsing();
		}

		/// <summary>
		/// Finds the option associated to the given string.
		/// </summary>
		/// <param name="optionArgument">The argument.</param>
		/// <returns>The associated option if any; othewise <c>null</c>.</returns>
		internal ArgumentParserOption FindOption(string optionArgument)
		{
			if (string.IsNullOrEmpty(optionArgument))
				return null;
			// A one-character argument is tried as a letter first. Only if no letter matches is it
			// compared against the long names, so "-x" can still select an option whose long name
			// is "x".
			if (optionArgument.Length == 1)
			{
				char letterArgument = optionArgument[0];
				foreach (var option in availableOptions)
				{
					if (option.IsMyOption(letterArgument))
						return option;
				}
			}
			foreach (var option in availableOptions)
			{
				if (option.IsMyOption(optionArgument))
					return option;
			}
			return null;
		}

		/// <summary>
		/// Loads a text, from the given translator if it has it, or from the internal translation.
		/// </summary>
		/// <param name="translator">The translator to use if any.</param>
		/// <param name="name">The name of the text.</param>
		/// <returns>The translated text.</returns>
		internal string LoadText(ITranslationTextLoader translator, string name)
		{
			// A translator that lacks the text falls back to the built-in English text rather than
			// failing.
			if (translator != null && translator.TryGetText("SimpleArgumentParser", name, out var text))
				return text;
			return myTranslator.Value.GetText("SimpleArgumentParser", name);
		}

		/// <summary>
		/// Tries to read an argument as an option.
		/// </summary>
		/// <param name="argument">The command line argument.</param>
		/// <param name="optionArgument">Receives the option without its prefix.</param>
		/// <returns><c>true</c> if the argument is an option; otherwise, <c>false</c>.</returns>
		internal bool TryGetOption(string argument, out string optionArgument)
		{
			if (string.IsNullOrEmpty(argument))
			{
				optionArgument = null;
				return false;
			}
			// In Windows style, "/" followed by anything counts as an option. A lone "/" does not,
			// and with Windows style on it is rejected rather than treated as a value.
			if (SupportWindowsStyle && argument[0] == '/')
			{
				optionArgument = argument.Remove(0, 1);
				return optionArgument.Length > 0;
			}
			if (!SupportLinuxStyle || argument[0] != '-')
			{
				optionArgument = null;
				return false;
			}
			// The single-dash form takes exactly one letter; "-" alone and "-ab" are neither
			// options nor grouped letters, and are passed on as values.
			if (argument.Length == 2 && argument[1] != '-')
			{
				optionArgument = argument.Remove(0, 1);
				return true;
			}
			// The double-dash form needs at least two name characters. "--x" and "--" are not
			// options and therefore become values.
			if (argument.Length >= 4 && argument[1] == '-')
			{
				optionArgument = argument.Remove(0, 2);
				return true;
			}
			optionArgument = null;
			return false;
		}

		/// <summary>
		/// Displays the usage for a value.
		/// </summary>
		/// <param name="sb">The string builder.</param>
		/// <param name="value">The value.</param>
		private static void DisplayValueUsage(StringBuilder sb, ArgumentParserValue value)
		{
			int count;
			// Required occurrences print as "<name>". The optional remainder is nested and limited
			// to three levels, followed by "..." when more are allowed. For example, min 1 and max
			// 10 gives " <f> [f [f [f...]]]".
			for (count = 0; count < value.MinimalCount; ++count)
				sb.Append(" <").Append(value.ValueName).Append('>');
			// With MaximalCount equal to MinimalCount, nothing optional is left to show.
			if (count >= value.MaximalCount)
				return;
			const int MAXIMAL_STRUCTURED_VALUES = 3;
			int count2;
			for (count2 = 0; count2 < MAXIMAL_STRUCTURED_VALUES && count < value.MaximalCount; ++count2, ++count)
				sb.Append(" [").Append(value.ValueName);
			if (count < value.MaximalCount)
				sb.Append("...");
			// Closes every bracket that was opened, one per optional level printed.
			sb.Append(']', count2);
		}

		/// <summary>
		/// Loads the internal translation (unable to listen to environment culture switch).
		/// </summary>
		/// <returns></returns>
		private static TranslationTextLoader LoadTranslator()
			=> TranslationTextLoader.LoadInternalTranslation(typeof(SimpleArgumentParser).Assembly, "en");

		/// <summary>
		/// Clears the option and values.
		/// </summary>
		private void ClearOptionAndValues()
		{
			foreach (var option in availableOptions)
				option.Clear();
			foreach (var value in availableValues)
				value.Clear();
		}

		/// <summary>
		/// Displays the options informations.
		/// </summary>
		/// <param name="sb">The string builder that receive the text.</param>
		/// <param name="translator">The translator to use if any.</param>
		private void DisplayOptionsInformations(StringBuilder sb, ITranslationTextLoader translator)
		{
			if (availableOptions.Count == 0)
				return;
			sb.AppendLine().Append(LoadText(translator, "AvailableOptions")).Append(':').AppendLine().AppendLine();
			foreach (var option in availableOptions)
				option.DisplayHelp(sb, this, translator);
		}
		/// <summary>
		/// Displays the value informations.
		/// </summary>
		/// <param name="sb">The string builder that receive the text.</param>
		/// <param name="translator">The translator to use if any.</param>
		private void DisplayValueInformations(StringBuilder sb, ITranslationTextLoader translator)
		{
			if (availableValues.Count == 0)
				return;
			sb.AppendLine().Append(LoadText(translator, "Where")).Append(':').AppendLine();
			foreach (var value in availableValues)
			{
				sb.AppendLine().Append("    <").Append(value.ValueName).Append('>').AppendLine();
				if (!string.IsNullOrEmpty(value.ValueDescription))
					sb.Append("        ").AppendLine(value.ValueDescription);
			}
		}
		/// <summary>
		/// Displays the version.
		/// </summary>
		/// <param name="assembly">The assembly.</param>
		/// <param name="logger">The logger.</param>
		/// <param name="translator">The translator.</param>
		/// <exception cref="ArgumentException">Can not find executable!</exception>
		private void DisplayVersion(Assembly assembly, ISimpleLogger logger, ITranslationTextLoader translator)
		{
			string location = assembly.Location;
			if (string.IsNullOrEmpty(location))
				throw new ArgumentException("Can not find executable!", nameof(assembly));
			var programInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(location);
			string versionText = assembly.ManifestModule.Name + ' ' + LoadText(translator, "Version") + ' ' + programInfo.FileVersion;
			logger.WriteMessage(VerbosityLevel.SimpleNotification, versionText);
		}
		/// <summary>
		/// Gets the number of requested options.
		/// </summary>
		/// <returns>1, or more if at least one option is requested</returns>
		private int GetRequestedOptions()
		{
			int requested = 0;
			foreach (var option in availableOptions)
				if (option.IsRequested)
					requested++;
			return requested;
		}
		/// <summary>
		/// Gets the level of verbosity to be used for normal case of this <see cref="SimpleArgumentParser"/>.
		/// </summary>
		/// <returns>ErrorMessage if we display an error message: but de SimpleNotification when displaying help</returns>
		private VerbosityLevel GetVerbosityLevel()
		{
			// Without a help or version request, help is shown because parsing failed, so it goes
			// out at error level; an explicit request uses the notification level.
			switch (FoundDefaultOption)
			{
				case ArgumentParserDefaultOptions.None:
					return VerbosityLevel.ErrorMessage;

				default:
					return VerbosityLevel.SimpleNotification;
			}
		}

		/// <summary>
		/// Processes an option.
		/// </summary>
		/// <param name="optionArgument">The option argument.</param>
		/// <param name="commandLineArguments">The command line arguments.</param>
		/// <param name="argumentIndex">The index of the argument to use in the command line.</param>
		/// <returns><c>true</c> if and only if the option is legitimate and has been accepted by the application.</returns>
		private bool ProcessOption(string optionArgument, string[] commandLineArguments, ref int argumentIndex)
		{
			var arg = FindOption(optionArgument);
			if (arg == null)
				return false;
			// NOTE: the set may fail (for example <c>false</c> if this is not the value of the option...
			return arg.SetValue(this, commandLineArguments, ref argumentIndex);
		}
		/// <summary>
		/// Processes the value.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <param name="valueIndex">Index of the value.</param>
		/// <returns><c>true</c> if and only if the value could be set.</returns>
		private bool ProcessValue(string argument, ref int valueIndex)
		{
			if (valueIndex >= availableValues.Count)
				return false;
			var desc = availableValues[valueIndex];
			if (!desc.SetValue(argument))
				return false;
			// The value slot moves on only once the current value is full. A value holds at most
			// MaximalCount arguments, and one extra positional argument beyond all slots fails the
			// parse.
			if (desc.Values.Count >= desc.MaximalCount)
				valueIndex++;
			return true;
		}
		/// <summary>
		/// Tests the standard options, and fill <see cref="FoundDefaultOption"/> if any are used.
		/// </summary>
		/// <param name="commandLineArguments">The command line arguments.</param>
		/// <returns><c>true</c> if and only if the argument do lead to a standard options; otherwise, <c>false</c>.</returns>
		private bool TestStandardOptions(string[] commandLineArguments)
		{
			// Help and version are only recognised as the sole argument. "-h" together with other
			// arguments is parsed normally.
			if (commandLineArguments.Length != 1)
				return false;
			if (!TryGetOption(commandLineArguments[0], out var optionArgument))
				return false;

			// A user-defined option with the same name takes priority, so an application can
			// redefine "h" or "version".
			var option = FindOption(optionArgument);
			if (option != null)
				return false;
			ArgumentParserDefaultOptions supportedOption;
			switch (optionArgument.ToUpperInvariant())
			{
				case "VER":
				case "VERSION":
					supportedOption = ArgumentParserDefaultOptions.Version;
					break;

				case "?":
				case "H":
				case "HELP":
					supportedOption = ArgumentParserDefaultOptions.Help;
					break;

				default:
					return false;
			}
			// The name is recognised but rejected if that default option was disabled through
			// AllowDefaultOptions.
			if ((AllowDefaultOptions & supportedOption) == ArgumentParserDefaultOptions.None)
				return false;
			FoundDefaultOption = supportedOption;
			return true;
		}
		/// <summary>
		/// Validates the argument parsing.
		/// </summary>
		/// <returns>true if parsing is Okay; otherwise false</returns>
		private bool ValidateArgumentParsing()
		{
			// Runs after all arguments are consumed; any requested option or value left unset
			// fails the whole parse.
			foreach (var option in availableOptions)
			{
				if (option.IsRequested
						&& !option.IsSet)
					return false;
			}
			foreach (var value in availableValues)
			{
				if (value.IsRequested
						&& !value.IsSet)
					return false;
			}

			return true;
		}
	}
}
