/*
 * Tests the translation loader and translator against two .lang files and the German resources
 * embedded in the test assembly. The files are written beside the assembly before each test and
 * deleted after it. The tests cover chaining languages into fallbacks, choosing languages from a
 * culture, count patterns that map regular expressions to texts, and saving failed lookups to one
 * file per language.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class TranslationTests : IDisposable
    {
        private const string Folder = "translation-tests";
        private static readonly Assembly TestAssembly = typeof(TranslationTests).Assembly;
        private readonly string path = Path.Combine(Path.GetDirectoryName(TestAssembly.Location), Folder);

        public TranslationTests()
        {
            Directory.CreateDirectory(path);
            string baseName = Path.Combine(path, Path.GetFileNameWithoutExtension(TestAssembly.Location));
            // The German file uses a dot before the language code and the English file an
            // underscore, and both are expected to load. The line before the first section is
            // expected to be ignored. Files maps a pattern for 1 and a pattern for any digits to
            // texts.
            File.WriteAllText(baseName + ".de.lang",
                "; German\nIgnored=before any module\n[Main Window]\nOpen=Öffnen\n" +
                "Files:={\"1\":\"eine Datei\",\"\\d+\":\"{0} Dateien\"}\n");
            // The Quote value is a quoted string whose backslash escapes become a quote and a tab
            // when read.
            File.WriteAllText(baseName + "_en.lang",
                "[Main Window]\nOpen=Open\nClose=Close\nQuote:=\"say \\\"hi\\\"\\tnow\"\n");
        }

        public void Dispose()
        {
            Directory.Delete(path, true);
        }

        [Fact]
        public void FilesBesideTheAssemblyChainIntoFallbacks()
        {
            // fr has no file and is skipped, leaving de first with en as its fallback.
            var translator = TranslationTextLoader.LoadExternalTranslation(Folder, TestAssembly, "de", "fr", "en");

            Assert.Equal("de", translator.LoadedLanguageCode);
            Assert.Equal("en", translator.FallbackTranslator.LoadedLanguageCode);
            // Module and text names are matched without regard to case, accents and spacing.
            Assert.Equal("Öffnen", translator.GetText("main  WINDOW", "open"));
            // Close has no German entry and is answered by English; Missing is in neither file and
            // comes back as its own name.
            Assert.Equal("Close", translator.GetText("Main Window", "Close"));
            Assert.Equal("Missing", translator.GetText("Main Window", "Missing"));
            Assert.False(translator.TryGetText("Main Window", "Ignored", out string ignored));
            Assert.Equal("say \"hi\"\tnow", translator.GetText("Main Window", "Quote"));
        }

        [Fact]
        public void CountPatternsPickTheMatchingText()
        {
            var translator = TranslationTextLoader.LoadExternalTranslation(Folder, TestAssembly, "de");

            // 1 gets the entry for 1 rather than the digit pattern, 12 fills {0} to give 12
            // Dateien, and many matches nothing, so the name comes back.
            Assert.Equal("eine Datei", translator.GetTextByPattern("Main Window", "Files", 1));
            Assert.Equal("12 Dateien", translator.GetTextByPattern("Main Window", "Files", 12));
            Assert.Equal("Files", translator.GetTextByPattern("Main Window", "Files", "many"));
            Assert.False(translator.TryGetTextTranslationPattern("Main Window", "Unknown", "1", out string pattern));
        }

        [Fact]
        public void TheCulturesLanguagesComeFirstAndTheFallbackLast()
        {
            var translator = TranslationTextLoader.LoadExternalTranslationWithFallback(
                Folder, TestAssembly, new CultureInfo("de-AT"), "en");

            Assert.Equal("Öffnen", translator.GetText("Main Window", "Open"));
            Assert.Equal("Close", translator.GetText("Main Window", "Close"));

            // With no file for the culture, the fallback language alone is loaded.
            translator = TranslationTextLoader.LoadExternalTranslationWithFallback(
                Folder, TestAssembly, new CultureInfo("fr-FR"), "en");
            Assert.Equal("en", translator.LoadedLanguageCode);
            Assert.Null(translator.FallbackTranslator);
        }

        [Fact]
        public void ResourcesInTheAssemblyAreLoadedForTheCulture()
        {
            var translator = TranslationTextLoader.LoadInternalTranslationWithFallback(TestAssembly, new CultureInfo("de-DE"), "en");

            Assert.Equal("Aufruf", translator.GetText("SimpleArgumentParser", "Usage"));
            // The assembly has no French resources, so null comes back rather than an empty
            // translator.
            Assert.Null(TranslationTextLoader.LoadInternalTranslation(TestAssembly, "fr"));
        }

        [Fact]
        public void MissingEntriesAreSavedPerLanguage()
        {
            var translator = TranslationTextLoader.LoadExternalTranslation(Folder, TestAssembly, "de", "en");
            translator.GetText("Main Window", "Close");
            translator.GetText("Main Window", "Save As");
            translator.GetText("Dialogue", "Cancel");
            translator.GetTextByPattern("Main Window", "Items", 2);

            // Missing entries are saved to the current directory, which is process-wide, so it is
            // pointed at the test folder and restored in finally.
            string oldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = path;
            try
            {
                translator.SaveMissingTranslations();
            }
            finally
            {
                Environment.CurrentDirectory = oldDirectory;
            }

            // Each language records its own misses, so Close, found in English, is listed only for
            // German. Modules and names are sorted, with a blank line between modules, and the
            // pattern lookup is written as Items[].
            Assert.Equal(new[] { "[Dialogue]", "Cancel=", "", "[Main Window]", "Close=", "Items[]=", "Save As=" },
                File.ReadAllLines(Path.Combine(path, "MissingTranslations_de.lang")));
            Assert.Equal(new[] { "[Dialogue]", "Cancel=", "", "[Main Window]", "Items[]=", "Save As=" },
                File.ReadAllLines(Path.Combine(path, "MissingTranslations_en.lang")));
        }
    }
}
