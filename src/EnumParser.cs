using System;
using System.Collections.Generic;
using UnityEngine;

/*
 *  enumをパースする. ジェネリクス使用
 *  
 *  e.g.
 *  euler.hisyo.automaton.dialog.character = CharacterCD.HISYO # 独自の型
 *  euler.hisyo.automaton.dialog.character = AppDefines.CharacterCD.HISYO　# Definesを絶対名称使用も可能に
 *  // 呼び出し
 *  
 *  _characterCDParser = new EnumParser<CharacterCD>(); // 型を指定してDictionaryを作る
 *  print("パースしたい文字列を何か = " + _characterCDParser.parse(定義ファイル内での型名 [e.g. AppDefines.CharacterCD.HOGE ならHOGE]));  
 */
public class EnumParser<T> where T : struct, IConvertible
{
    /// <summary>
    /// Keyed by each member's name; names are case-sensitive.
    /// </summary>
    Dictionary<string, T> _types = new Dictionary<string, T>();

    /*
     * コンストラクタ
     */
    public EnumParser()
    {
        // Valueのようなメソッドにより、enumに定義されている値をすべて取得する
        foreach (string name in Enum.GetNames(typeof(T)))
        {
            // Members that share a value are each keyed by their own name.
            _types[name] = (T)Enum.Parse(typeof(T), name);
        }
    }

    /// <summary>
    /// キー文字列からenumを取得する
    /// </summary>
    /// <param name="key">キー文字列</param>
    /// <returns>パースされたenum値 / デフォルト値(=0)</returns>
    public T parse(string key)
    {
        // On a miss this asserts in debug and returns default(T), the member with value 0.
        T valueOut = default(T);
        if (_types.TryGetValue(key, out valueOut))
        {
            // 指定された文字列があったので返す
            return valueOut;
        }
        // The condition is always false at this point, so the assert fires for every unknown key.
        DebugUtil.assert(_types.ContainsKey(key), "Type is not found: " + key);
        // 指定された文字列が見つからず
        return default(T);
    }

    /// <summary>
    /// Same as parse but silent on a miss.
    /// </summary>
    public T parseOrDefault(string key)
    {
        T valueOut;
        if (_types.TryGetValue(key, out valueOut))
        {
            return valueOut;
        }
        return default(T);
    }

    /// <summary>
    /// Returns null on a miss, so callers can tell an unknown key from the value 0.
    /// </summary>
    public T? parseOrNull(string key)
    {
        T valueOut;
        if (_types.TryGetValue(key, out valueOut))
        {
            return valueOut;
        }
        return null;
    }
}
