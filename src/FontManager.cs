/*
 * Picks a per-language replacement font by name for UI text, loading it from resources under
 * Fonts/<language code>/ and caching it. The cache and the supported flag are tied to the
 * application language seen on the last call. When that language changes, the cache is emptied and
 * the flag is recomputed. A null result means no replacement applies for the current language.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フォントを動的に適用するフォント管理クラス
/// </summary>
public static class FontManager
{
    //==============================
    // 定数
    //------------------------------
    const string ALTERNATIVE_FONT_ROOT = "Fonts";

    //------------------------------
    // 標準フォント名
    // 標準で組み込まれているフォントの名称。適切なフォントがない場合は、これが返却される。
    const string systemFontName = "Arial.ttf";

    //------------------------------
    // alternativeFont 機能にて、多言語フォントが有効になる言語が多言語リストに含まれているかどうかをチェックする。
    // RussianとかTurkishとかKoreanとか加えたいときが来たら増やす
    static readonly SystemLanguage[] SUPPORTED_LANGUAGES = new SystemLanguage[] { SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional };

    //==============================
    // 変数
    //------------------------------
    // 標準フォント
    static Font _systemFont = null;

    // alternativeフォント機能で使用する代替のフォント名リスト
    static Dictionary<string, Font> _alternativeFonts = new Dictionary<string, Font>();

    // 現在フォント管理システムが対応している言語
    static SystemLanguage? _currentLanguage = null;

    // 現在代替フォントを使用しているかのフラグ
    static bool _usingAlternativeFonts = false;

    //==============================
    // プロパティ
    //------------------------------
    // 標準フォント
    public static Font systemFont
    {
        get
        {
            if (_systemFont == null)
            {
                // Loaded once from Unity's built-in resources and reused after that.
                _systemFont = Resources.GetBuiltinResource<Font>(systemFontName);
            }
            return _systemFont;
        }
    }

    //==============================
    // Method
    //------------------------------
    public static Font getAlternativeFont(string name)
    {
        // The forced system font bypasses both the language check and the cache.
        if (I18N.forceSystemFont)
        {
            return systemFont;
        }

        // フォントの戻り値
        Font font = null;

        var lang = I18N.applicationLanguage;
        // On the first call no language is recorded, so this branch runs; after that it runs only
        // when the language changes.
        if (_currentLanguage != lang || !_currentLanguage.HasValue)
        {
            // 対応済みの言語を端末言語から再設定
            _alternativeFonts.Clear();
            _currentLanguage = lang;
            // Only the two Chinese variants listed in SUPPORTED_LANGUAGES turn replacement fonts
            // on.
            _usingAlternativeFonts = Array.IndexOf(SUPPORTED_LANGUAGES, lang) >= 0;
        }
        if (!_usingAlternativeFonts)
        {
            return null;
        }

        if (_alternativeFonts.TryGetValue(name, out font))
        {
            return font;
        }

        // The resource path is the root, the code from I18N.toLanguageCode and the font name
        // joined with "/", e.g. Fonts/<code>/name.
        string path = string.Join(FileSystem.separator, new string[] { ALTERNATIVE_FONT_ROOT, I18N.toLanguageCode(lang), name });

        font = SingletonGameObject<ResourceManager>.instance.load<Font>(path, true);
        if (font == null)
        {
            // A missing resource falls back to the system font, which is then cached under this
            // name, so the load is not retried until clear() or a language change.
            font = systemFont;
        }

        if (font != null)
        {
            _alternativeFonts[name] = font;
            return font;
        }

        return null;

    }

    //------------------------------
    // キャッシュの破棄
    public static void clear()
    {
        // The language state is kept, so the next lookup reloads fonts for the same language.
        _alternativeFonts.Clear();
    }
}
