/*
 * Sends custom analytics events for purchases, rewarded ads and quest outcomes. Each public method
 * validates its input first. Invalid input is logged as a warning and returned as
 * AnalyticsResult.Ok without sending anything, so callers cannot tell a skipped event from a sent
 * one. Valid calls go through callCustomEvent, which adds the app language, forwards to
 * Analytics.CustomEvent and logs any non-Ok result. Event names, parameter names and the quest-key
 * prefix are kept in the nested constant classes.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Analytics 用のユーティリティクラス.
/// </summary>
public static class AnalyticsUtil
{
	//=========================================================================
	// ■ Public
	//=========================================================================
	//-------------------------------------------------------------------------
	// field
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	// method
	//-------------------------------------------------------------------------
	// 購入した
	public static AnalyticsResult IAP_Purchased(string id)
	{
		// Product ids that IAPProducts does not know are dropped here.
		if (!IAPProducts.existsProductKey(id))
		{
			DebugUtil.warning("[IAP/Purchased] Invalid id: " + id);
			return AnalyticsResult.Ok;
		}
		return callCustomEvent(Event.IAP_Purchased, new Dictionary<string, object>
		{
			{ Param.ID, id },
		});
	}

	// リワード広告の報酬を受け取った
	public static AnalyticsResult Ads_ReceiveRewards(global::AdsType type)
	{
		// Enum.IsDefined also rejects integers cast to AdsType that match no member. A valid value
		// is sent by its member name.
		if (type == global::AdsType.Invalid || !System.Enum.IsDefined(typeof(global::AdsType), type))
		{
			DebugUtil.warning("[Ads/ReceiveRewards] Invalid type: " + type);
			return AnalyticsResult.Ok;
		}

		return callCustomEvent(Event.Ads_ReceiveRewards, new Dictionary<string, object>
		{
			{ Param.Type, type.ToString() },
		});
	}

	// ストーリー進行状況に更新があった
	public static AnalyticsResult Progress_CompleteQuest(string questKey)
	{
		if (!existsQuest(Event.Progress_CompleteQuest, questKey))
		{
			return AnalyticsResult.Ok;
		}

		// The key is sent with its prefix, so key q01 is sent as "QuestKey:q01".
		return callCustomEvent(Event.Progress_CompleteQuest, new Dictionary<string, object>
		{
			{ Param.Quest, Prefix.QuestKey + questKey },
		});
	}

	// クエストに負けた
	public static AnalyticsResult Quest_Lose(string questKey)
	{
		if (!existsQuest(Event.Quest_Lose, questKey))
		{
			return AnalyticsResult.Ok;
		}

		return callCustomEvent(Event.Quest_Lose, new Dictionary<string, object>
		{
			{ Param.Quest, Prefix.QuestKey + questKey },
		});
	}

	// クエストから逃げた
	public static AnalyticsResult Quest_Escape(string questKey)
	{
		if (!existsQuest(Event.Quest_Escape, questKey))
		{
			return AnalyticsResult.Ok;
		}

		return callCustomEvent(Event.Quest_Escape, new Dictionary<string, object>
		{
			{ Param.Quest, Prefix.QuestKey + questKey },
		});
	}

	// クエスト完了後に里へ帰った
	public static AnalyticsResult Quest_Return(string questKey)
	{
		if (!existsQuest(Event.Quest_Return, questKey))
		{
			return AnalyticsResult.Ok;
		}

		return callCustomEvent(Event.Quest_Return, new Dictionary<string, object>
		{
			{ Param.Quest, Prefix.QuestKey + questKey },
		});
	}

	//-------------------------------------------------------------------------
	// private
	//-------------------------------------------------------------------------
	// クエストが存在するかをチェック
	private static bool existsQuest(string eventName, string questKey)
	{
		// This is the shared gate for all four quest events. The key must be non-empty, must exist
		// in DataManager.quests, and must not belong to an Opening or Debug quest. eventName only
		// labels the warnings.
		if (string.IsNullOrEmpty(questKey))
		{
			DebugUtil.warningFormat("[{0}] Key is none.", eventName);
			return false;
		}

		var quests = SingletonGameObject<DataManager>.instance.quests;
		QuestData quest = null;
		if (!quests.TryGetValue(questKey, out quest))
		{
			DebugUtil.warningFormat("[{0}] Quest is not found: " + questKey, eventName);
			return false;
		}

		// タイプによって除外
		switch (quest.type)
		{
			case QuestType.Opening:
			case QuestType.Debug:
				DebugUtil.warningFormat("[{0}] Ignore QuestType: " + quest.type, eventName);
				return false;

			case QuestType.Tutorial:
			// Tutorial quests and every other type pass the check.
			default:
				break;
		}

		return true;
	}

	// 独自イベントを呼ぶ
	private static AnalyticsResult callCustomEvent(string name, Dictionary<string, object> data = null, bool applyLanguage = true)
	{
		if (data == null)
		{
			data = new Dictionary<string, object>();
		}

		// 言語
		if (!data.ContainsKey(Param.Language))
		{
			// A Lang entry the caller already put in data is kept. Otherwise the current
			// application language is added, but only when it maps to a non-empty code.
			string language = I18N.toLanguageCode(I18N.applicationLanguage);
			if (!string.IsNullOrEmpty(language))
			{
				data[Param.Language] = language;
			}
		}

		// The result is returned unchanged. The switch only logs, and it handles every non-Ok
		// value the same way.
		var result = Analytics.CustomEvent(name, data);
		switch (result)
		{
			case AnalyticsResult.Ok:
				break;

		case AnalyticsResult.InvalidData:
		case AnalyticsResult.NotInitialized:
		case AnalyticsResult.TooManyItems:
		case AnalyticsResult.SizeLimitReached:
		case AnalyticsResult.AnalyticsDisabled:
		case AnalyticsResult.TooManyRequests:
		case AnalyticsResult.UnsupportedPlatform:
		default:
				DebugUtil.warningFormat("Failed to send CustomEvent [{0}]: {1}", name, result);
				break;
		}

		return result;
	}

	// 広告の種類
	private static class AdsType
	{
		/// <summary>
		/// This class shadows the global AdsType enum inside AnalyticsUtil, which is why that one is
		/// written with global::.
		/// </summary>
		public const string Inn = "Inn";
		public const string Shop = "Shop";
	}

	// イベント名
	private static class Event
	{
		/// <summary>
		/// These are slash-separated event names. Progress_CompleteQuest and the Quest_* events all
		/// carry the same Quest parameter, so they differ only by name.
		/// </summary>
		public const string IAP_Purchased = "IAP/Purchased";
		public const string Ads_ReceiveRewards = "Ads/ReceiveRewards";
		public const string Progress_CompleteQuest = "Progress/CompleteQuest";
		public const string Quest_Lose = "Quest/Lose";
		public const string Quest_Escape = "Quest/Escape";
		public const string Quest_Return = "Quest/Return";
	}

	// パラメーター名称
	private static class Param
	{
		public const string ID = "ID";
		public const string Type = "Type";
		public const string Quest = "Quest";
		public const string Language = "Lang";
	}

	// データのプリフィクス
	private static class Prefix
	{
		public const string QuestKey = "QuestKey:";
	}
}
