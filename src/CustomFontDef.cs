/*
 * Character codes for line feed, carriage return, and half-width and full-width spaces, plus the
 * bearing shift and offset that uGUITextCustom uses to decode glyph flags.
 */
using UnityEngine;

//カスタムフォント（Texture5つのフォント）を使う際に
//情報読み取られるフォント情報を常に参照できるようにStatic
public static class CustomFontDef
{
	public const int LFCODE = 10;
	public const int CRCODE = 13;
	public const int HALFBLANKCODE = 32;
	public const int FULLBLANKCODE = 12288;
	public const int BITSHIFT_VALUE = 8;//フォント特殊番号
	public const int OFFSET = 128;//特殊情報の基礎地点
}
