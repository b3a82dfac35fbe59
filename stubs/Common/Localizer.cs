// Replacement of the maker's localizer: the current translation follows the current UI culture.
using System.Globalization;
using Common.Localizer.Enums;
using Common.Localizer.Helpers;
using Common.Localizer.Interfaces;

namespace Common.Localizer.Enums
{
    public enum TranslationLanguagesEnum
    {
        English,
        German,
        French,
        Italian,
        Spanish
    }
}

namespace Common.Localizer.Interfaces
{
    public interface ITranslationData
    {
        TranslationLanguagesEnum Language { get; }
    }
}

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// Where the app keeps its translations: its settings folder, under its name.
    /// </summary>
    public class TranslationHelper
    {
        public TranslationHelper(string folder, string appName)
        {
            Folder = folder;
            AppName = appName;
        }

        public string Folder { get; }

        public string AppName { get; }
    }

    /// <summary>
    /// The texts built into the app.
    /// </summary>
    public class ResourceHelper
    {
    }
}

namespace Common.Localizer
{
    public class Translator
    {
        public static Translator Instance { get; } = new Translator();

        public TranslationHelper TranslationHelper { get; private set; }

        public ResourceHelper ResourceHelper { get; private set; }

        public static void InitTranslateConverter(TranslationHelper translationHelper, ResourceHelper resourceHelper)
        {
            Instance.TranslationHelper = translationHelper;
            Instance.ResourceHelper = resourceHelper;
        }

        public CultureInfo GetCurrentCulture()
        {
            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// German, French, Italian and Spanish cultures get their language; any other gets English.
        /// </summary>
        public ITranslationData GetCurrentTranslation()
        {
            switch (GetCurrentCulture().TwoLetterISOLanguageName)
            {
                case "de":
                    return new TranslationData(TranslationLanguagesEnum.German);
                case "fr":
                    return new TranslationData(TranslationLanguagesEnum.French);
                case "it":
                    return new TranslationData(TranslationLanguagesEnum.Italian);
                case "es":
                    return new TranslationData(TranslationLanguagesEnum.Spanish);
                default:
                    return new TranslationData(TranslationLanguagesEnum.English);
            }
        }

        private class TranslationData : ITranslationData
        {
            public TranslationData(TranslationLanguagesEnum language)
            {
                Language = language;
            }

            public TranslationLanguagesEnum Language { get; }
        }
    }
}
