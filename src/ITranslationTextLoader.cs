/*
 * Contract for a translation source that answers plain and pattern lookups by module and string
 * name, can chain to a fallback source, and can save the entries it lacked.
 */
namespace Synovex.Utilities
{
    public interface ITranslationTextLoader
    {
        ITranslationTextLoader FallbackTranslator { get; }

        string LoadedLanguageCode { get; }

        void SaveMissingTranslations();

        void SetFallbackLanguage(ITranslationTextLoader fallback);

        bool TryGetText(string moduleName, string stringName, out string translation);

        bool TryGetTextTranslationPattern(string moduleName, string stringName, string patternValue, out string translationPattern);
    }
}
