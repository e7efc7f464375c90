/*
 * Static wrappers over UnityEngine.Debug that send the game's asserts, logs, warnings and errors
 * through one place. Each method passes its arguments on unchanged.
 */
using UnityEngine;

/**
 * デバッグ出力のユーティリティクラス.
 */
public static class DebugUtil
{
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * 条件が偽のときにメッセージを出力する.
	 */
	public static void assert(bool condition, string message)
	{
		// Debug.Assert logs a failure without throwing, so execution carries on after a failed
		// check.
		Debug.Assert(condition, message);
	}

	/**
	 * ログを出力する.
	 */
	public static void log(string message)
	{
		Debug.Log(message);
	}

	/**
	 * 書式付きのログを出力する.
	 */
	public static void logFormat(string format, params object[] args)
	{
		Debug.LogFormat(format, args);
	}

	/**
	 * 警告を出力する.
	 */
	public static void warning(string message)
	{
		Debug.LogWarning(message);
	}

	/**
	 * 書式付きの警告を出力する.
	 */
	public static void warningFormat(string format, params object[] args)
	{
		Debug.LogWarningFormat(format, args);
	}

	/**
	 * エラーを出力する.
	 */
	public static void error(string message)
	{
		Debug.LogError(message);
	}
}
