/*
 * Loads key-value translation tables, either from .lang files beside an assembly or from its
 * embedded resources, and answers lookups by module and string name. Each loader holds one
 * language and may point to a fallback loader; the static factories build such a chain from
 * culture-derived language codes, and a lookup that misses walks down it. Files are read line by
 * line into a table of plain texts and a table of regex-selected pattern texts, both keyed by
 * normalised module and name joined with a newline. Misses are recorded with the raw names, and
 * SaveMissingTranslations writes them out as skeleton files for the loaders in the chain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Synovex.Utilities
{
    [DebuggerDisplay("TranslationTextLoader: {LoadedLanguageCode}")]
    public sealed class TranslationTextLoader : ITranslationTextLoader
    {
        private const string MissingTranslationFileName = "MissingTranslations";
        private const string ResourceTranslationFile = "Translation";
        /// <summary>
        /// Shared by external file names, embedded resource names and the missing-translation
        /// output file.
        /// </summary>
        private const string TranslationExtension = ".lang";

        /// <summary>
        /// Matches one "pattern" : "value" pair at the start of the remaining text, allowing
        /// whitespace around it and requiring a comma or the end of text after it; TryParsePattern
        /// applies it repeatedly, cutting each match off the front.
        /// </summary>
        private static readonly Regex translationPatternMatching = new Regex(
            "^\\s*\"(?<pattern>(?:[^\"]|\\\\\")*)\"\\s*:\\s*\"(?<value>(?:[^\"]|\\\\\")*)\"\\s*(?:,|$)");

        /// <summary>
        /// Raw module and string names joined by a newline that were looked up here and not found,
        /// with "[]" appended for pattern lookups; SaveMissingTranslations writes this set.
        /// </summary>
        private readonly HashSet<string> missing;
        /// <summary>
        /// Plain translations keyed by normalised module name, a newline, then normalised string
        /// name; ProcessTranslationLine and TryGetText must build the key the same way or lookups
        /// never hit.
        /// </summary>
        private readonly Dictionary<string, string> translationTexts;
        /// <summary>
        /// Uses the same keys as translationTexts, each mapping anchored regexes ('^' + pattern +
        /// '$') to format strings; an entry is added here only when a ':=' value parsed as a braced
        /// pattern list.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> translationTextsWithPattern;

        private TranslationTextLoader(string languageCode)
        {
            // A null code is stored as empty, which marks the neutral, language-less table;
            // Contains treats a null code the same way.
            LoadedLanguageCode = languageCode ?? string.Empty;
            missing = new HashSet<string>();
            translationTexts = new Dictionary<string, string>(257);
            translationTextsWithPattern = new Dictionary<string, Dictionary<string, string>>(109);
        }

        /// <summary>
        /// Next loader consulted on a miss; only SetFallbackLanguage changes it, and it appends at
        /// the end of the chain.
        /// </summary>
        public ITranslationTextLoader FallbackTranslator { get; private set; }

        public string LoadedLanguageCode { get; }

        /// <summary>
        /// Loads one .lang file per code from the assembly's directory combined with
        /// translationPath and links them in the given order, skipping codes whose file is absent
        /// or unreadable; returns null if none loaded. With no codes, only the neutral file is
        /// tried.
        /// </summary>
        public static TranslationTextLoader LoadExternalTranslation(string translationPath, Assembly sourceAssembly, params string[] languageCodes)
        {
            if (sourceAssembly == null)
                throw new ArgumentNullException("sourceAssembly");
            if (languageCodes == null)
                throw new ArgumentNullException("languageCodes");

            string? assemblyLocation = sourceAssembly.Location;
            // Without a file location there is no directory to search, so nothing is loaded.
            if (string.IsNullOrEmpty(assemblyLocation))
                return null;
            string? assemblyPath = Path.GetDirectoryName(assemblyLocation);
            string translationBasePath = Path.Combine(assemblyPath!, translationPath);

            string assemblyName = Path.GetFileNameWithoutExtension(assemblyLocation);
            if (languageCodes.Length == 0)
            {
                return TryLoadExternalFile(translationBasePath, assemblyName, null);
            }
            else
            {
                TranslationTextLoader translator = null;
                foreach (string language in languageCodes)
                {
                    // A null or empty code means the neutral file, which is looked up in the
                    // assembly directory itself rather than under translationPath.
                    TranslationTextLoader loader = TryLoadExternalFile(
                        string.IsNullOrEmpty(language) ? assemblyPath : translationBasePath, 
                        assemblyName, 
                        language);
                    // The first loader that actually loaded becomes the head; a null result leaves
                    // the head unset so a later code can take it, and once a head exists
                    // SetFallbackLanguage ignores null loaders.
                    if (translator is null)
                    {
                        translator = loader;
                    }
                    else
                    {
                        translator.SetFallbackLanguage(loader);
                    }
                }
                return translator;
            }
        }

        public static TranslationTextLoader LoadExternalTranslationWithFallback(
            string translationPath, 
            Assembly sourceAssembly, 
            string fallbackLanguageCode)
        {
            return LoadExternalTranslationWithFallback(
                translationPath, 
                sourceAssembly, 
                CultureInfo.CurrentCulture, 
                fallbackLanguageCode);
        }

        /// <summary>
        /// Codes are built with startIndex 1, so slot 0 is null and the neutral file in the
        /// assembly directory is tried first; culture de-AT gives [null, "de-AT", "AT", "de"]. The
        /// fallback code is added only when the chain does not already hold it.
        /// </summary>
        public static TranslationTextLoader LoadExternalTranslationWithFallback(
            string translationPath, 
            Assembly sourceAssembly, 
            CultureInfo cultureInfo, 
            string fallbackLanguageCode)
        {
            string[] languageCodes = GetCurrentCultureLanguageCodes(cultureInfo, 1);
            TranslationTextLoader loader = LoadExternalTranslation(translationPath, sourceAssembly, languageCodes);
            if (loader is null)
            {
                // No translation file loaded yet, check for fallback language
                return LoadExternalTranslation(translationPath, sourceAssembly, fallbackLanguageCode);
            }
            else if (loader.Contains(fallbackLanguageCode) || String.IsNullOrEmpty(fallbackLanguageCode))
            {
                return loader;
            }
            else
            {
                TranslationTextLoader fallbackLoader = LoadExternalTranslation(
                    translationPath, 
                    sourceAssembly, 
                    fallbackLanguageCode);
                // If the fallback file is absent, fallbackLoader is null and SetFallbackLanguage
                // leaves the chain unchanged.
                loader.SetFallbackLanguage(fallbackLoader);
                return loader;
            }
        }

        /// <summary>
        /// Same chaining as LoadExternalTranslation, but each table comes from an embedded resource
        /// whose name ends with Translation.lang or Translation_&lt;code&gt;.lang; a missing
        /// resource yields null and is skipped.
        /// </summary>
        public static TranslationTextLoader LoadInternalTranslation(Assembly sourceAssembly, params string[] languageCodes)
        {
            if (sourceAssembly == null)
                throw new ArgumentNullException("sourceAssembly");
            if (languageCodes == null)
                throw new ArgumentNullException("languageCodes");

            if (languageCodes.Length == 0)
            {
                return TryLoadResourceFile(sourceAssembly, null);
            }
            else
            {
                TranslationTextLoader translator = null;
                foreach (string language in languageCodes)
                {
                    TranslationTextLoader loader = TryLoadResourceFile(sourceAssembly, language);
                    if (translator is null)
                    {
                        translator = loader;
                    }
                    else
                    {
                        translator.SetFallbackLanguage(loader);
                    }
                }
                return translator;
            }
        }

        public static TranslationTextLoader LoadInternalTranslationWithFallback(Assembly sourceAssembly, string fallbackLanguageCode)
        {
            return LoadInternalTranslationWithFallback(sourceAssembly, CultureInfo.CurrentCulture, fallbackLanguageCode);
        }

        public static TranslationTextLoader LoadInternalTranslationWithFallback(Assembly sourceAssembly, CultureInfo cultureInfo, string fallbackLanguageCode)
        {
            // With startIndex 0 the null (neutral) slot comes last, so en-US gives ["en-US", "US",
            // "en", null] and the embedded neutral table is the final fallback.
            string[] languageCodes = GetCurrentCultureLanguageCodes(cultureInfo, 0);
            TranslationTextLoader loader = LoadInternalTranslation(sourceAssembly, languageCodes);
            if (loader is null)
            {
                // No translation file loaded yet, check for fallback language
                return LoadInternalTranslation(sourceAssembly, fallbackLanguageCode);
            }
            else if (loader.Contains(fallbackLanguageCode) || string.IsNullOrEmpty(fallbackLanguageCode))
            {
                return loader;
            }
            else
            {
                TranslationTextLoader fallbackLoader = LoadInternalTranslation(sourceAssembly, fallbackLanguageCode);
                loader.SetFallbackLanguage(fallbackLoader);
                return loader;
            }
        }

        public string GetText(string moduleName, string stringName)
        {
            if (TryGetText(moduleName, stringName, out string translation))
                return translation;

            // An untranslated key shows its own name.
            return stringName;
        }

        /// <summary>
        /// The integer is matched against patterns in invariant form, for example "1000" rather
        /// than "1,000", but is formatted into the chosen text with the current culture, so a
        /// placeholder such as {0:N0} renders locally.
        /// </summary>
        public string GetTextByPattern(string moduleName, string stringName, int patternValue)
        {
            string patternBasedTranslation;
            if (TryGetTextTranslationPattern(moduleName, stringName, patternValue.ToString(CultureInfo.InvariantCulture), out patternBasedTranslation))
            {
                return string.Format(CultureInfo.CurrentCulture, patternBasedTranslation, patternValue);
            }
            return stringName;
        }

        /// <summary>
        /// Here matching and formatting both use the invariant culture; a null patternValue skips
        /// pattern matching and uses the plain translation instead.
        /// </summary>
        public string GetTextByPattern(string moduleName, string stringName, string patternValue)
        {
            string patternBasedTranslation;
            if (TryGetTextTranslationPattern(moduleName, stringName, patternValue, out patternBasedTranslation))
            {
                return string.Format(CultureInfo.InvariantCulture, patternBasedTranslation, patternValue);
            }
            return stringName;
        }

        public void SaveMissingTranslations()
        {
            // Returning before the fallback call loses nothing for lookups made through this
            // chain, because each miss that reaches a fallback was first recorded here.
            if (missing.Count == 0)
                return;

            List<string> orderedEntries = new List<string>(missing.Count);
            orderedEntries.AddRange(missing);
            orderedEntries.Sort();

            string filename;
            if (String.IsNullOrEmpty(LoadedLanguageCode))
            {
                filename = MissingTranslationFileName + TranslationExtension;
            }
            else
            {
                // The path is relative, so the file lands in the process's current directory, for
                // example MissingTranslations_de.lang for code "de"; an existing file of that name
                // is overwritten.
                filename = MissingTranslationFileName + '_' + LoadedLanguageCode + TranslationExtension;
            }
            using (StreamWriter writer = new StreamWriter(filename))
            {
                string? lastCategory = null;
                foreach (string entry in orderedEntries)
                {
                    // Part 0 is the module and part 1 the name, which carries "[]" for pattern
                    // keys; each name is written as "name=" ready to be filled in.
                    string[] nameParts = entry.Split('\n');
                    // A new [module] header is written whenever the module differs from the
                    // previous entry's, with a blank line before every header but the first.
                    if (lastCategory != nameParts[0])
                    {
                        if (lastCategory != null)
                            writer.WriteLine();

                        lastCategory = nameParts[0];
                        writer.Write('[');
                        writer.Write(lastCategory);
                        writer.WriteLine(']');
                    }
                    writer.WriteLine(nameParts[1] + "=");
                }
            }

            // Each loader down the chain writes its own file, named after its language code.
            if (FallbackTranslator is not null)
            {
                FallbackTranslator.SaveMissingTranslations();
            }
        }

        /// <summary>
        /// Appends rather than replaces: with A→B, setting C gives A→B→C. The tail is found by
        /// following FallbackTranslator links and is then asked to set the new loader on itself.
        /// </summary>
        public void SetFallbackLanguage(ITranslationTextLoader fallback)
        {
            if (fallback is null)
                return;

            ITranslationTextLoader? loader = this.FallbackTranslator;
            if (loader is null)
            {
                this.FallbackTranslator = fallback;
            }
            else
            {
                while (true)
                {
                    ITranslationTextLoader? fallbackTranslator = loader.FallbackTranslator;
                    if (fallbackTranslator is null)
                        break;
                    loader = fallbackTranslator;
                }

                loader.SetFallbackLanguage(fallback);
            }
        }

        /// <summary>
        /// Looks up the normalised key locally; on a miss, records the raw names and asks the
        /// fallback. Because every loader passed records the miss, a key absent from all languages
        /// appears in each loader's missing set. With no fallback, translation becomes stringName
        /// and false is returned.
        /// </summary>
        public bool TryGetText(string moduleName, string stringName, out string translation)
        {
            string normalisedModuleName = TextManipulationSupport.NormalizeSearchText(moduleName);
            string normalisedStringName = TextManipulationSupport.NormalizeSearchText(stringName);

            string combinedName = normalisedModuleName + '\n' + normalisedStringName;

            if (translationTexts.TryGetValue(combinedName, out translation))
                return true;

            missing.Add(moduleName + '\n' + stringName);

            if (FallbackTranslator is not null)
            {
                return FallbackTranslator.TryGetText(moduleName, stringName, out translation);
            }

            translation = stringName;
            return false;
        }

        /// <summary>
        /// A null patternValue becomes a plain lookup. If this loader has a pattern table for the
        /// key, the answer comes from it alone: when no pattern matches and there is no
        /// empty-pattern default, false is returned with a null result and the fallback is not
        /// asked.
        /// </summary>
        public bool TryGetTextTranslationPattern(string moduleName, string stringName, string patternValue, out string translationPattern)
        {
            if (patternValue is null)
            {
                return TryGetText(moduleName, stringName, out translationPattern);
            }

            string normalisedModuleName = TextManipulationSupport.NormalizeSearchText(moduleName);
            string normalisedStringName = TextManipulationSupport.NormalizeSearchText(stringName);

            string combinedName = normalisedModuleName + '\n' + normalisedStringName;

            Dictionary<string, string> translationPatternDefinitions;
            if (translationTextsWithPattern.TryGetValue(combinedName, out translationPatternDefinitions))
            {
                if (TryGetTranslationPattern(translationPatternDefinitions, patternValue, out translationPattern))
                    return true;

                // Got nothing, ignore this error
                // Let the upper layers check for problems 
                return false;
            }
            else
            {
                // Only keys with no pattern table here are recorded; the "[]" suffix marks them as
                // pattern keys in the missing file.
                missing.Add(moduleName + '\n' + stringName + "[]");
            }

            if (FallbackTranslator is not null)
            {
                return FallbackTranslator.TryGetTextTranslationPattern(moduleName, stringName, patternValue, out translationPattern);
            }

            translationPattern = stringName;
            return false;
        }

        [Conditional("STANDALONE_DEBUG")]
        private static void DebugAssert(bool condition, string msg)
        {
        }

        [Conditional("STANDALONE_DEBUG")]
        private static void DebugFail(string msg)
        {
        }

        /// <summary>
        /// Returns the first manifest resource name that ends with searchName, ignoring case, so
        /// any namespace prefix on the resource name is accepted; null when none matches.
        /// </summary>
        private static string FindResource(string[] resources, string searchName)
        {
            foreach (string resource in resources)
            {
                if (resource.EndsWith(searchName, StringComparison.OrdinalIgnoreCase))
                    return resource;
            }
            return null;
        }

        /// <summary>
        /// Produces codes from most to least specific, with a null slot for the neutral table
        /// placed before them (startIndex 1) or after them (startIndex 0). "fr" gives 2 slots;
        /// "fr-FR", whose parts match ignoring case, gives 3 with "FR" but no separate "fr"; any
        /// other name gives 4: the full name, then the second part, then the first. A three-part
        /// name such as zh-Hans-CN never uses its third part.
        /// </summary>
        private static string[] GetCurrentCultureLanguageCodes(CultureInfo cultureInfo, int startIndex)
        {
            string cultureName = cultureInfo?.Name ?? CultureInfo.CurrentCulture.Name;
            string[] cultureNameParts = cultureName.Split('-');

            string[] languageCodes;
            if (cultureNameParts.Length == 1)
            {
                languageCodes = new string[cultureNameParts.Length + 1];
                languageCodes[startIndex] = cultureName;
            }
            else if (String.Equals(cultureNameParts[0], cultureNameParts[1], StringComparison.OrdinalIgnoreCase))
            {
                languageCodes = new string[cultureNameParts.Length + 1];
                languageCodes[startIndex] = cultureName;
                startIndex++;
                languageCodes[startIndex] = cultureNameParts[1];
            }
            else
            {
                languageCodes = new string[4];
                languageCodes[startIndex] = cultureName;
                startIndex++;
                languageCodes[startIndex] = cultureNameParts[1];
                startIndex++;
                languageCodes[startIndex] = cultureNameParts[0];
            }

            return languageCodes;
        }

        /// <summary>
        /// For a code, tries "&lt;assembly&gt;.&lt;code&gt;.lang" and then
        /// "&lt;assembly&gt;_&lt;code&gt;.lang" in path, for example App.de.lang before
        /// App_de.lang; with no code, only "&lt;assembly&gt;.lang". Returns the first path that
        /// exists, or null.
        /// </summary>
        private static string GetExternalFileName(string path, string assemblyBaseName, string language)
        {
            string filename;
            string baseName = Path.Combine(path, assemblyBaseName);
            if (string.IsNullOrEmpty(language))
            {
                filename = baseName + TranslationExtension;
            }
            else
            {
                filename = baseName + "." + language + TranslationExtension;
                if (File.Exists(filename))
                    return filename;

                filename = baseName + "_" + language + TranslationExtension;
            }
            filename = Path.Combine(path, filename);
            if (File.Exists(filename))
                return filename;

            return null;
        }

        /// <summary>
        /// Embedded names use only the underscore form Translation_&lt;code&gt;.lang, without the
        /// dot-separated variant tried for external files.
        /// </summary>
        private static string GetResourceFileName(Assembly sourceAssembly, string language)
        {
            string[] resources = sourceAssembly.GetManifestResourceNames();
            if (string.IsNullOrEmpty(language))
            {
                return FindResource(resources, ResourceTranslationFile + TranslationExtension);
            }
            else
            {
                return FindResource(resources, ResourceTranslationFile + '_' + language + TranslationExtension);
            }
        }

        /// <summary>
        /// Returns the text of the first entry, in dictionary enumeration order, whose anchored
        /// regex matches the whole value; if none does, the entry stored under "^$" (an empty
        /// pattern) serves as the default. For {"1":"one item","":"{0} items"}, value "1" gives
        /// "one item" and "5" gives "{0} items".
        /// </summary>
        private static bool TryGetTranslationPattern(Dictionary<string, string> translationPatternDefinitions, string value, out string translation)
        {
            string patternDefinition;
            foreach (KeyValuePair<string, string> pair in translationPatternDefinitions)
            {
                if (Regex.IsMatch(value, pair.Key))
                {
                    translation = pair.Value;
                    return true;
                }
            }
            if (translationPatternDefinitions.TryGetValue("^$", out patternDefinition))
            {
                translation = patternDefinition;
                return true;
            }

            translation = null;
            return false;
        }

        /// <summary>
        /// Only IOException is turned into null, so a file that cannot be opened or read is skipped
        /// like a missing one; other exceptions propagate to the caller.
        /// </summary>
        private static TranslationTextLoader TryLoadExternalFile(string path, string assemblyBaseName, string language)
        {
            string fullFilename = GetExternalFileName(path, assemblyBaseName, language);
            if (string.IsNullOrEmpty(fullFilename))
                return null;

            try
            {
                TranslationTextLoader loader = new TranslationTextLoader(language);
                using (FileStream source = File.OpenRead(fullFilename))
                {
                    loader.LoadTranslation(source);
                }
                return loader;
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static TranslationTextLoader TryLoadResourceFile(Assembly sourceAssembly, string language)
        {
            string resourceFile = GetResourceFileName(sourceAssembly, language);
            if (String.IsNullOrEmpty(resourceFile))
                return null;
            TranslationTextLoader loader = new TranslationTextLoader(language);
            using (Stream source = sourceAssembly.GetManifestResourceStream(resourceFile))
            {
                loader.LoadTranslation(source);
            }
            return loader;
        }

        /// <summary>
        /// Walks this loader and its fallbacks, comparing LoadedLanguageCode while ignoring case; a
        /// null code matches a neutral loader, whose code is empty.
        /// </summary>
        private bool Contains(string languageCode)
        {
            ITranslationTextLoader loader = this;
            languageCode = languageCode ?? string.Empty;
            while (loader is not null)
            {
                if (string.Equals(languageCode, loader.LoadedLanguageCode, StringComparison.OrdinalIgnoreCase))
                    return true;
                loader = loader.FallbackTranslator;
            }
            return false;
        }

        /// <summary>
        /// Skips empty lines and lines starting with '#' or ';'; the current section is carried
        /// across lines in lastCategory, and ProcessTranslationLine drops entries that come before
        /// the first header.
        /// </summary>
        private void LoadTranslation(Stream stream)
        {
            string? lastCategory = null;
            using (StreamReader reader = new StreamReader(stream))
            {
                while (!reader.EndOfStream)
                {
                    string? translationLine = reader.ReadLine();
                    if (String.IsNullOrEmpty(translationLine))
                        continue;
                    if (translationLine[0] == '#' || translationLine[0] == ';')
                        continue;

                    ProcessTranslationLine(translationLine, ref lastCategory);
                }
            }
        }

        /// <summary>
        /// Handles one line: "[Module]" sets the section, "name=text" stores plain text, and
        /// "name:=text" marks a pattern value; for example, "items:={"1":"one item","":"{0}
        /// items"}" stores a pattern table under the section's key for items.
        /// </summary>
        private void ProcessTranslationLine(string translationLine, ref string? category)
        {
            // Length > 2 rejects "[]", which has no '=' and is then ignored; indexing is in range
            // because LoadTranslation never passes an empty line.
            if (translationLine[0] == '[' && translationLine[translationLine.Length - 1] == ']' && translationLine.Length > 2)
            {
                // The newline is kept with the category so that later keys, built as category +
                // name, match the key format of TryGetText.
                category = TextManipulationSupport.NormalizeSearchText(translationLine.Substring(1, translationLine.Length - 2)) + '\n';
                return;
            }

            if (string.IsNullOrEmpty(category))
                return;

            int equalSignPosition = translationLine.IndexOf('=');
            // A line with no '=', or with '=' as its first character, has no name and is ignored.
            if (equalSignPosition <= 0)
                return;
            // Everything after the first '=' is the value, so the value may itself contain '='.
            string translation = translationLine.Remove(0, equalSignPosition + 1);
            // A ':' right before '=' makes ":=" the separator; moving the position back one keeps
            // the ':' out of the name.
            bool isPatternValue = translationLine[equalSignPosition - 1] == ':';
            if (isPatternValue)
            {
                equalSignPosition--;
            }
            string word = translationLine.Remove(equalSignPosition);
            string normalisedName = category + TextManipulationSupport.NormalizeSearchText(word);

            if (isPatternValue)
            {
                // A value that parses as a braced pattern list goes only to the pattern table;
                // otherwise it is passed through ParsePrefixedString with '"' and stored as plain
                // text.
                if (TryParsePattern(normalisedName, translation))
                    return;

                translation = TextManipulationSupport.ParsePrefixedString(translation, '"');
            }

            // A later line with the same key replaces the earlier text.
            translationTexts[normalisedName] = translation;
        }

        /// <summary>
        /// Requires braces around the value, then consumes "pattern":"value" pairs from the front
        /// until one fails to match, ignoring any text left after the last good pair. Returns false
        /// only when the braces are absent or the first pair does not match; a repeated pattern
        /// keeps its last value.
        /// </summary>
        private bool TryParsePattern(string normalisedName, string patternDefinition)
        {
            if (string.IsNullOrEmpty(patternDefinition) ||
                patternDefinition[0] != '{' ||
                patternDefinition[patternDefinition.Length - 1] != '}')
            {
                return false;
            }

            string patternDefinitions = patternDefinition.Substring(1, patternDefinition.Length - 2);
            Match match = translationPatternMatching.Match(patternDefinitions);
            if (!match.Success)
                return false;

            Dictionary<string, string> translationPatternDefinitions = new Dictionary<string, string>(29);
            while (match.Success)
            {
                patternDefinitions = patternDefinitions.Remove(0, match.Length);
                // Anchoring makes a plain pattern match only the whole value, so "1" does not
                // match "10", while a class such as [2-4] still selects several values; an empty
                // pattern becomes "^$", the default that TryGetTranslationPattern looks for.
                translationPatternDefinitions['^' + match.Groups["pattern"].Value + '$'] = match.Groups["value"].Value;
                match = translationPatternMatching.Match(patternDefinitions);
            }

            // A later pattern line with the same key replaces the whole table.
            translationTextsWithPattern[normalisedName] = translationPatternDefinitions;
            return true;
        }
    }
}
