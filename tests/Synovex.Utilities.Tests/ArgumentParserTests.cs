/*
 * Tests SimpleArgumentParser on a parser with a flag option, an option that takes a value, one
 * required positional value and one optional positional value. The tests cover parsing in Unix and
 * Windows style, rejection of bad input, the help text and the stream it goes to, its translation,
 * and the built-in help and version options. DisplayHelp captures standard output and standard
 * error, so each test can check which of the two streams the text went to. Each TryParse starts
 * afresh, so one parser can be used for several parses in a row.
 */
using System;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class ArgumentParserTests
    {
        /// <summary>
        /// The program name that help and version texts are expected to show.
        /// </summary>
        private const string Program = "Synovex.Utilities.Tests.dll";

        /// <summary>
        /// The order of the Add calls sets the order in the help text. The rejection cases show
        /// that the last argument true makes -o mandatory, while in AddValue true makes the value
        /// optional, shown as [extra].
        /// </summary>
        private static SimpleArgumentParser CreateParser(out ArgumentParserOption verbose, out ArgumentParserValue outputPath,
            out ArgumentParserValue input, out ArgumentParserValue extra)
        {
            var parser = new SimpleArgumentParser();
            verbose = parser.AddOption('v', "verbose", "Talks more.", false);
            outputPath = parser.AddOption('o', "output", "Where to write.", true).AddValue("path");
            input = parser.AddValue("input", "The input.", false);
            extra = parser.AddValue("extra", "Optional.", true);
            return parser;
        }

        private static SimpleArgumentParser CreateParser() => CreateParser(out _, out _, out _, out _);

        /// <summary>
        /// A null translator gives the library's English texts.
        /// </summary>
        private static (string Out, string Error) DisplayHelp(SimpleArgumentParser parser, ITranslationTextLoader translator = null) =>
            ConsoleCapture.Run(() => parser.DisplayHelp(
                typeof(ArgumentParserTests).Assembly, new ConsoleLogger(VerbosityLevel.SimpleNotification), translator));

        [Fact]
        public void ParsesLetterAndLongOptionsWithValuesInBothStyles()
        {
            var parser = CreateParser(out var verbose, out var outputPath, out var input, out var extra);

            // The positional "in.txt" may stand between options; "--output" takes the next
            // argument as its value.
            Assert.True(parser.TryParse(new[] { "-v", "in.txt", "--output", "out.txt" }));
            Assert.True(verbose.IsSet);
            Assert.Equal(new[] { "out.txt" }, outputPath.Values);
            Assert.Equal(new[] { "in.txt" }, input.Values);
            Assert.False(extra.IsSet);

            // A second parse starts afresh; Windows style and any case select the same options.
            Assert.True(parser.TryParse(new[] { "/OUTPUT", "o.txt", "in", "more" }));
            // verbose is not set by this parse, so it reads false again.
            Assert.False(verbose.IsSet);
            Assert.Equal(new[] { "o.txt" }, outputPath.Values);
            // "in" fills the required value, so "more" goes to the optional one.
            Assert.Equal(new[] { "more" }, extra.Values);
        }

        /// <summary>
        /// Each row must fail, and none of them may count as a built-in help or version request.
        /// </summary>
        [Theory]
        [InlineData("-x", "-o", "out", "in")]            // unknown option
        [InlineData("in", "-o")]                         // option value missing
        [InlineData("in", "-o", "-v")]                   // option value is another option
        [InlineData("-o", "out")]                        // required value missing
        [InlineData("in")]                               // required option missing
        [InlineData("-o", "out", "in", "extra", "more")] // one value too many
        public void RejectsIncompleteOrUnknownInput(params string[] arguments)
        {
            var parser = CreateParser();
            Assert.False(parser.TryParse(arguments));
            Assert.Equal(ArgumentParserDefaultOptions.None, parser.FoundDefaultOption);
        }

        [Fact]
        public void RequiredValueCannotFollowAnOptionalOne()
        {
            // The order rule is checked when the value is added, not when the arguments are
            // parsed.
            var parser = new SimpleArgumentParser();
            parser.AddValue("first", null, true);
            Assert.Throws<InvalidOperationException>(() => parser.AddValue("second", null, false));
        }

        [Fact]
        public void HelpAfterAFailedParseGoesToStandardErrorInEnglish()
        {
            var parser = CreateParser();
            // Empty input fails because both the input value and -o are mandatory.
            Assert.False(parser.TryParse(new string[0]));

            // After a failed parse the help text goes only to standard error.
            var (output, error) = DisplayHelp(parser);

            Assert.Equal(string.Empty, output);
            // An option with a value is written twice, joined by " -or-"; an option without a
            // value fits on one line with " or ". The two trailing empty strings make the text end
            // with a blank line.
            string expected = string.Join(Environment.NewLine,
                "Usage: " + Program + " <options> <input> [extra]",
                "",
                "Where:",
                "",
                "    <input>",
                "        The input.",
                "",
                "    <extra>",
                "        Optional.",
                "",
                "Available options:",
                "",
                "    -v or --verbose",
                "        Talks more.",
                "    -o <path>",
                "     -or-",
                "    --output <path>",
                "        Where to write.",
                "",
                "");
            Assert.Equal(expected, error);
        }

        [Fact]
        public void RequestedHelpGoesToStandardOutputInTheCallersTranslation()
        {
            var parser = new SimpleArgumentParser();
            // This overload gives the option no letter, so its help line shows only "--quiet".
            parser.AddOption("quiet", null, false);
            // A help request still makes TryParse return false; FoundDefaultOption tells it apart
            // from an error.
            Assert.False(parser.TryParse(new[] { "-?" }));
            Assert.Equal(ArgumentParserDefaultOptions.Help, parser.FoundDefaultOption);

            // The test assembly's Translation_de.lang has only "Usage"; the rest comes from the library's English.
            var german = TranslationTextLoader.LoadInternalTranslation(typeof(ArgumentParserTests).Assembly, "de");
            // Requested help goes to standard output only.
            var (output, error) = DisplayHelp(parser, german);

            Assert.Equal(string.Empty, error);
            // Only "Usage" is translated; "[options]" is shown because no option is mandatory.
            Assert.StartsWith("Aufruf: " + Program + " [options]" + Environment.NewLine, output);
            Assert.Contains("Available options:", output);
            Assert.Contains("    --quiet" + Environment.NewLine, output);
        }

        [Theory]
        [InlineData("--version")]
        [InlineData("--ver")]
        [InlineData("/version")]
        [InlineData("/VER")]
        public void VersionAsTheOnlyArgumentShowsTheVersion(string argument)
        {
            var parser = CreateParser();
            // Abbreviations such as "--ver" and any case are accepted, but parsing still returns
            // false so that the program does not run.
            Assert.False(parser.TryParse(new[] { argument }));
            Assert.Equal(ArgumentParserDefaultOptions.Version, parser.FoundDefaultOption);

            var (output, error) = DisplayHelp(parser);

            // The version is shown with four parts.
            Assert.Equal(Program + " version 1.2.3.0" + Environment.NewLine, output);
            Assert.Equal(string.Empty, error);
        }

        [Theory]
        [InlineData("-h")]
        [InlineData("-?")]
        [InlineData("--help")]
        [InlineData("/?")]
        public void HelpRequestsAreFoundOnlyWhenAllowedAndNotRedefined(string argument)
        {
            var parser = new SimpleArgumentParser();
            // A new parser recognises the help options without any setting.
            Assert.False(parser.TryParse(new[] { argument }));
            Assert.Equal(ArgumentParserDefaultOptions.Help, parser.FoundDefaultOption);

            // With only Version allowed, the help arguments are unknown options, so the parse
            // fails and FoundDefaultOption is None.
            parser.AllowDefaultOptions = ArgumentParserDefaultOptions.Version;
            Assert.False(parser.TryParse(new[] { argument }));
            Assert.Equal(ArgumentParserDefaultOptions.None, parser.FoundDefaultOption);

            // An option of the program's own with that name wins over the default one.
            parser.AddOption(argument.TrimStart('-', '/'), null, false);
            // The parse now succeeds and sets the program's own option instead.
            Assert.True(parser.TryParse(new[] { argument }));
            Assert.Equal(ArgumentParserDefaultOptions.None, parser.FoundDefaultOption);
        }

        [Fact]
        public void DefaultOptionsAreOnlyRecognisedAlone()
        {
            var parser = CreateParser();
            // "--version" after other arguments is neither the version request nor a known option,
            // so the parse fails with None.
            Assert.False(parser.TryParse(new[] { "-o", "out", "--version" }));
            Assert.Equal(ArgumentParserDefaultOptions.None, parser.FoundDefaultOption);
        }
    }
}
