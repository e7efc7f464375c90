/*
 * Plays the staff roll: setup starts a coroutine that shows each page from the DataManager's staff
 * list for that page's duration, then clears the view and sets isDone. showPage switches between
 * the person texts, the title logo and the company logo by page type, and any other type shows
 * none of them with both texts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スタッフロール. StaffDataのページを順に、ページの時間だけ表示する.
/// </summary>
public class StaffView : MonoBehaviour
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	[SerializeField]
	private GameObject _person = null;

	[SerializeField]
	private Text _titleText = null;

	[SerializeField]
	private Text _staffText = null;

	[SerializeField]
	private GameObject _titleLogo = null;

	[SerializeField]
	private GameObject _companyLogo = null;

	private bool _isDone = false;


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** 全ページ表示済みか. */
	public bool isDone { get { return this._isDone; } }


	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * スタッフロールを開始する.
	 */
	public void setup()
	{
		// Reset first, so isDone stays false for the whole new run.
		this._isDone = false;
		this.StartCoroutine(this.play());
	}

	private IEnumerator play()
	{
		foreach(var page in SingletonGameObject<DataManager>.instance.staffs) {
			this.showPage(page);
			// WaitForSeconds counts scaled time, so a time scale of zero holds the current page.
			yield return new WaitForSeconds(page.duration);
		}

		// Null maps to Invalid, which hides every part and empties both texts before isDone turns
		// true.
		this.showPage(null);
		this._isDone = true;
	}

	/**
	 * ページを表示する. nullなら何も表示しない.
	 */
	private void showPage(StaffData page)
	{
		StaffType type = (page != null) ? page.type : StaffType.Invalid;
		this._person.SetActive(type == StaffType.Person);
		this._titleLogo.SetActive(type == StaffType.TitleLogo);
		this._companyLogo.SetActive(type == StaffType.JalraTia);

		// One block of lines a row, blocks parted by an empty line.
		var blocks = new List<string>();
		if(type == StaffType.Person) {
			foreach(var staff in page.staffs) {
				var lines = new List<string>();
				// Example: parts "A", an empty company and post "B" give the block "A\nB"; null or
				// empty fields are skipped.
				foreach(var text in new string[] { staff.parts, staff.company, staff.post, staff.group, staff.names }) {
					if(!string.IsNullOrEmpty(text)) {
						lines.Add(text);
					}
				}
				// A row whose fields are all empty still adds an empty block, which leaves an
				// extra gap.
				blocks.Add(string.Join("\n", lines));
			}
		}
		this._titleText.text = (type == StaffType.Person) ? page.title : string.Empty;
		// Example: the blocks "A\nB" and "C" join into "A\nB\n\nC".
		this._staffText.text = string.Join("\n\n", blocks);
	}

	private void Awake()
	{
		DebugUtil.assert(this._person != null, "_person is null.");
		DebugUtil.assert(this._titleText != null, "_titleText is null.");
		DebugUtil.assert(this._staffText != null, "_staffText is null.");
		DebugUtil.assert(this._titleLogo != null, "_titleLogo is null.");
		DebugUtil.assert(this._companyLogo != null, "_companyLogo is null.");
	}
}
