/*
 * Town symbol on the world map. refresh() makes it clickable only after the Quest3 tutorial is
 * completed, and a click queues the town scene with skipFade false unless a scene change is
 * already pending.
 */
using UnityEngine;

/// <summary>
/// 里のシンボル.
/// </summary>
public class WorldMapTownSymbol : AbstractWorldMapSymbol
{
	//=========================================================================
	// ■ Public
	//=========================================================================
	//-------------------------------------------------------------------------
	// property
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	// method
	//-------------------------------------------------------------------------
	// クリック
	public void onClick()
	{
		// This check keeps repeated clicks from queueing the town more than once while a
		// transition is pending.
		if (SingletonGameObject<GameSceneManager>.instance.hasNextScene)
		{
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide, 1f);
		SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.TownScene, null, false);
	}

	// 更新
	public override void refresh()
	{
		var play_data = SingletonGameObject<DataManager>.instance.playData;

		// チュートリアルで里の入口が解放されていない
		if (!play_data.isCompletedTutorial(TutorialFlag.Quest3))
		{
			interactable = false;
		}
		else
		{
			interactable = true;
		}
	}
}
