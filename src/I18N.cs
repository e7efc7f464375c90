/*
 * Chooses the UI language and keeps the player's choices in PlayerPrefs. applicationLanguage uses
 * a saved language code only if it maps to a supported language. Otherwise it falls back to
 * preferredLanguage, which is the device language when supported and languages[0] when not. Each
 * value is computed once and cached in a nullable static field. The setters update the cache and
 * PlayerPrefs together, and two tables convert between SystemLanguage values and codes.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// I18N.
/// </summary>
public static class I18N
{
    #region Public Fields

    private const string menuRoot = "Hx/I18N/";

    public const string developmentRegion = "ja_JP";

    public static class PrefsKey
    {
        public const string language = "Language";

        public const string forceSystemFont = "ForceSystemFont";
    }

    /// <summary>
    /// Order matters: index 0 is the default language, and only the languages listed here count as
    /// available.
    /// </summary>
    public static readonly SystemLanguage[] languages
        = new SystemLanguage[]
        {
            SystemLanguage.Japanese,
            SystemLanguage.ChineseTraditional,
        }
    ;

    public static SystemLanguage defaultLanguage
    {
        get
        {
            return languages[0];
        }
    }

    /// <summary>
    /// Chinese and ChineseSimplified share "zh-Hans", and langTable maps that code back only to
    /// ChineseSimplified. A round trip of Chinese therefore gives ChineseSimplified.
    /// </summary>
    private static Dictionary<SystemLanguage, string> langCodeTable
        = new Dictionary<SystemLanguage, string>()
    {
        { SystemLanguage.Japanese, "ja" },
        { SystemLanguage.English, "en" },
        { SystemLanguage.Chinese, "zh-Hans" },
        { SystemLanguage.ChineseSimplified, "zh-Hans" },
        { SystemLanguage.ChineseTraditional, "zh-Hant" },
    };

    private static Dictionary<string, SystemLanguage> langTable
        = new Dictionary<string, SystemLanguage>()
    {
        { "ja", SystemLanguage.Japanese },
        { "en", SystemLanguage.English },
        { "zh-Hans", SystemLanguage.ChineseSimplified },
        { "zh-Hant", SystemLanguage.ChineseTraditional },
    };

    #endregion // Public Fields

    #region Public Methods

    static SystemLanguage? _systemLanguage;

    public static SystemLanguage systemLanguage
    {
        get
        {

            // The device language is read once. Plain Chinese is normalized to ChineseSimplified
            // so it matches langTable.
            if (_systemLanguage == null)
            {
                _systemLanguage = Application.systemLanguage;
                
                // WORKAROUND
                if (_systemLanguage == SystemLanguage.Chinese
                   && _systemLanguage != null)
                {
                    _systemLanguage = SystemLanguage.ChineseSimplified;
                }
            }

            return (SystemLanguage)_systemLanguage;
        }
    }

    static SystemLanguage? _preferredLanguage;

    public static SystemLanguage preferredLanguage
    {   
        get
        {
            if (_preferredLanguage == null)
            {
                _preferredLanguage = defaultLanguage;

                // Example: on an English device, English is not in languages, so Japanese is used.
                if (systemLanguage.isAvailable())
                {
                    _preferredLanguage = systemLanguage;
                }
            }

            return (SystemLanguage)_preferredLanguage;
        }
    }

    static SystemLanguage? _applicationLanguage;

    public static SystemLanguage applicationLanguage
    {
        get
        {
            if (_applicationLanguage == null)
            {
                // A missing key returns null, and an unknown code also converts to null. Both fall
                // back to preferredLanguage.
                string code = PlayerPrefs.GetString(PrefsKey.language, null);
                SystemLanguage? lang = fromLanguageCode(code);

                if (lang != null && ((SystemLanguage)lang).isAvailable())
                {
                    _applicationLanguage = (SystemLanguage)lang;
                }
                else
                {
                    _applicationLanguage = preferredLanguage;
                }
            }

            return (SystemLanguage)_applicationLanguage;
        }
        
        set
        {
            _applicationLanguage = value;

            // The code comes from langCodeTable, so ChineseTraditional is saved as "zh-Hant" and
            // read back by the getter.
            string code = value.toLanguageCode();
            PlayerPrefs.SetString(PrefsKey.language, code);
        }
    }

    static bool? _forceSystemFont;

    public static bool forceSystemFont
    {
        get
        {
            if (_forceSystemFont == null)
            {
                // Stored as an int, and any nonzero value reads as true.
                _forceSystemFont = PlayerPrefs.GetInt(PrefsKey.forceSystemFont, 0) != 0;
            }

            return (bool)_forceSystemFont;
        }

        set
        {
            _forceSystemFont = value;

            PlayerPrefs.SetInt(PrefsKey.forceSystemFont, value ? 1 : 0); 
        }
    }

    #endregion // Public Methods

    #region Methods

    public static string toLanguageCode(this SystemLanguage lang)
    {
        string code = null;
        if (langCodeTable.TryGetValue(lang, out code))
        {
            return code;
        }
        return null;
    }

    public static bool isAvailable(this SystemLanguage lang)
    {
        return languages.contains(lang);
    }

    public static SystemLanguage? fromLanguageCode(string langCode)
    {
        SystemLanguage lang;

        if (langCode == null)
        {
            return null;
        }

        if (langTable.TryGetValue(langCode, out lang))
        {
            return lang;
        }
        else
        {
            return null;
        }
    }

    public static void deleteLanguagePreference()
    {
        // Only the stored keys are removed. Values already cached in the static fields during this
        // session stay as they are.
        PlayerPrefs.DeleteKey(PrefsKey.language);
        PlayerPrefs.DeleteKey(PrefsKey.forceSystemFont);
    }

    #endregion // Methods
}
