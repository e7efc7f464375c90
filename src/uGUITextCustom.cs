/*
 * Extends uGUI Text so that bitmap (non-dynamic) fonts are laid out and meshed by hand. Dynamic
 * fonts, or no font at all, use the base renderer plus a uGUIOutlineCustom sibling for outlines.
 * For bitmap fonts, OnPopulateMesh splits the text on newlines, analysisString wraps lines and
 * lowers the best-fit scale, generateVertex places a four-vertex quad per glyph according to the
 * alignment, and editVertexInfo packs color, thickness and outline settings into vertex channels.
 * Flags in bits above 8 of a glyph's bearing set both a horizontal offset and a marked color
 * channel. _fontScale, refreshed by resetFontSize, is the size ratio shared by measuring and
 * rendering.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class uGUITextCustom : Text {
	/// <summary>
	/// getMainColor multiplies the base color by this before adding IDENTIFIER to one channel, so
	/// unmarked channels stay at or below 0.49 and the marked one is at least 0.51.
	/// </summary>
	private const float CEILING = 0.49f; //色を自分で補足するので、他の色と間違えないように49％
	/// <summary>
	/// 0.49 + 0.51 = 1.0, so a full-intensity channel that gets marked stays at 1.0 instead of
	/// exceeding it.
	/// </summary>
	private const float IDENTIFIER = 0.51f; //色で判別するため

	private const float GAMMA = 0.45f;
	/// <summary>
	/// Vertices per glyph quad. It is a float, so loops compare against it directly and index
	/// arithmetic casts it to int.
	/// </summary>
	private const float VERTEXNUM = 4f;

	/// <summary>
	/// Range that OnPopulateMesh clamps _mainThickness to before each bitmap-font rebuild.
	/// </summary>
	private const float MAIN_THICKNESS_MIN = 0.5f;
	private const float MAIN_THICKNESS_MAX = 1.5f;
	private const float OUT_THICKNESS_MIN = 0.0f;
	private const float OUT_THICKNESS_MAX = 1.0f;

	/// <summary>
	/// Has three uses: padding added to the preferred width and height, the upper tolerance when
	/// fitting a single truncated line, and the 10% factor that converts outlineThickness into
	/// pixels.
	/// </summary>
	private const float PREFERRED_SIZE_BUFFER = 0.1f;

	/// <summary>
	/// Fractions that getStartPosition maps TextAnchor values to: 0 is left or bottom, 0.5 is
	/// center, 1 is right or top.
	/// </summary>
	private const float ANCHOR_MIN = 0.0f;
	private const float ANCHOR_CENTER = 0.5f;
	private const float ANCHOR_MAX = 1.0f;

	#region パブリック変数
	
	/// フォントの太さ
	public float mainThickness {
		get { return this._mainThickness; }
		set { this._mainThickness = value; }
	}

	/// 文字間隔
	public float kerning {
		get { return this._kerning; }
		set { this._kerning = value; }
	}

	/// 縁取りの種類
	public OUTLINE_TYPE outlineType {
		get { return this._outlineType; }
		// Each change re-syncs the uGUIOutlineCustom sibling, which adds or removes it for dynamic
		// fonts.
		set {
			this._outlineType = value;
			this.updateOutlineComponent();
		}
	}
	
	/// 文字色
	public Color outlineColor {
		get { return this._outlineColor; }
		set {
			this._outlineColor = value;
			this.updateOutlineComponent();
		}
	}
	
	/// 縁取りの太さ
	public float outlineThickness {
		get { return this._outlineThickness; }
		// Re-syncs the sibling component, whose thickness becomes this value times fontSize times
		// 0.1.
		set {
			this._outlineThickness = value;
			this.updateOutlineComponent();
		}
	}

	/// 文字列の幅
	public override float preferredWidth {
		// For bitmap fonts, the layout width comes from this class's own glyph measurement rather
		// than from Text's generator.
		get { return this.getPreferredWidth(); }
	}

	/// 文字列の高さ
	public override float preferredHeight {
		// Includes wrapping and the best-fit scale, because getPreferredHeight runs the same
		// analysisString pass that rendering uses.
		get { return this.getPreferredHeight(); }
	}
    #endregion

    #region プライベート変数

    ///自動サイズ調整用(1.0で標準サイズ)
    private float _fontScale = 1;

	///フォントの太さ（1.0で通常、0.5で細くする、1.5で太くする）
	[Range( MAIN_THICKNESS_MIN, MAIN_THICKNESS_MAX )]
	[SerializeField] private float _mainThickness = 1.0f;
	///文字色
	[SerializeField] Color _outlineColor = new Color( 0.0f, 0.0f, 0.0f );
	///文字間隔
	[SerializeField] float _kerning;
	//文字の縁取りの種類
	[SerializeField] OUTLINE_TYPE _outlineType;
	///文字の縁取りの太さ（1.0で文字サイズの１０％）
	[Range( 0.0f, 1.0f )]
	[SerializeField] float _outlineThickness;

	//表示用文字列
	private string _displayString;
	#endregion


	#region エディタプロパティ
	/// <summary> 
	/// OutLineで縁取り
	/// </summary>
	public enum OUTLINE_TYPE {
		/// <summary>
		/// Written as a float into uv1.x of each vertex, so these numeric values are what the mesh
		/// carries.
		/// </summary>
		NONE = 0,
		OUTLINE = 1,
	}


	#endregion

	#region Unity事象関数

	protected override void Awake() 
	{
		// Substitution runs only in play mode, so the serialized font stays in place while
		// editing.
		if( font != null && Application.isPlaying )
		{
			// FontManager may supply a replacement for this font name; null keeps the current
			// font.
			Font altFont = FontManager.getAlternativeFont( font.name );
			if( altFont != null )
			{
				this.font = altFont;

				if( altFont == FontManager.systemFont )
				{
					//システム標準フォントにする必要があったらマテリアルをnullにする
					//前はAndroidで3/5の崩れない文字に変更していたAndroid用のフォントだったが、今回システムになったので消した
					this.material = null;
				}
			}
		}

		base.Awake();

		//動的に追加された場合などはfontSizeが0になってしまうケースがあるので、
		//その場合は無理やり読み込んで対処する
		if( font != null && fontSize == 0 )
		{
			this.fontSize = this.font.lineHeight;
		}

		// Runs after the font swap, so the dynamic-font check inside sees the final font.
		this.updateOutlineComponent();
	}

	/// <summary>
	/// Runs after Awake may have changed fontSize, so _fontScale is rebuilt from the final size.
	/// </summary>
	protected override void Start() {
		base.Start();

		//デフォルトのフォントサイズを変えた時に用に再反映
		this.resetFontSize();
	}

	//文字描画の通知
	protected override void OnPopulateMesh(VertexHelper toFill) {
		// Dynamic fonts and a missing font use Text's normal mesh; everything below handles bitmap
		// fonts only.
		if( this.font == null || this.font.dynamic )
		{
			base.OnPopulateMesh( toFill );
			return;
		}

		//OnPopulateMeshの中からFontの文字を変更した場合にTextureが再生成してしまうので

		//再度回避
		m_DisableFontTextureRebuiltCallback = true;

		//編集する太さの範囲をチェック
		this._mainThickness = Mathf.Clamp( _mainThickness, MAIN_THICKNESS_MIN, MAIN_THICKNESS_MAX );
		// The clamped values are written back into the fields, so an out-of-range value set from
		// code is corrected at the next rebuild.
		this._outlineThickness = Mathf.Clamp( _outlineThickness, OUT_THICKNESS_MIN, OUT_THICKNESS_MAX );

		//描画用の文字列をストック
		this._displayString = this.text;

		// 枠の情報取得
		Vector2 extents = this.rectTransform.rect.size;

		// デフォルト設定
		TextGenerationSettings settings = this.GetGenerationSettings( extents );

		//auto sizeの為にfontSizeをリセット
		this.resetFontSize();

		//拡大率
		float charScale = this._fontScale;

		//改行を検索して改行ごとに配列化
		string[] lines = this._displayString.Split( '\n' );
		//文字列の横幅を改行ごとに記憶する
		List<float> lineWidth = new List<float>();
		//改行ごとの文字列をキャッシュする
		List<string> lineStrings = new List<string>();

		if( this.resizeTextForBestFit )
		{
			// Best fit starts from the largest allowed scale, and analysisString can only lower
			// it. For example, a max size of 40 on a 20-pixel font gives 2.0.
			charScale = (float)this.resizeTextMaxSize / this.font.fontSize;
		}

		//対象の文字列情報を解析
		charScale = this.analysisString( lines, charScale, ref lineWidth, ref lineStrings );

		//文字列からmeshの描画情報を算出
		List<UIVertex> verts = this.generateVertex( lineWidth, lineStrings, settings, charScale );

		toFill.Clear();

		//文字要素からmeshの描画情報を抜き出して設定
		int charCount = -1;
		// charCount is incremented before each glyph lookup and selects quad number charCount in
		// verts. For example, the third character reads vertices 8 to 11.
		for( int lineCount = 0 ; lineCount < lineStrings.Count ; lineCount++ )
		{
			string lineString = lineStrings[ lineCount ];
			for( int stringCount = 0 ; stringCount < lineString.Length ; stringCount++ )
			{
				//改行コードの場合はスルー
				if( lineString[ stringCount ] == '\n' )
				{
					continue;
				}

				charCount++;
				CharacterInfo characterInfo;
				if( !this.font.GetCharacterInfo( lineString[ stringCount ], out characterInfo ) )
				{
					continue;
				}

				//表示色切り替え
				Color mainColor = this.getMainColor( characterInfo );

				//PopulateMesh内で文字列からmeshの描画情報を生成した物に対して、文字装飾を付けたしていく
				int firstVertex = toFill.currentVertCount;

				//文字の数だけ回して、文字要素を追加
				UIVertex[] tempVec = this.editVertexInfo( verts, mainColor, charCount );
				if( tempVec == null )
				{
					continue;
				}
				for( int i = 0 ; i < VERTEXNUM ; ++i )
				{
					toFill.AddVert( tempVec[ i ] );
				}

				// Vertices arrive as top-left, top-right, bottom-right, bottom-left, so triangles
				// 0-1-2 and 2-3-0 together cover the glyph quad.
				toFill.AddTriangle( firstVertex, firstVertex + 1, firstVertex + 2 );
				toFill.AddTriangle( firstVertex + 2, firstVertex + 3, firstVertex );
			}
		}

		// Restored only after every vertex has been added, so Text again reacts to font texture
		// rebuilds.
		m_DisableFontTextureRebuiltCallback = false;
	}

	#endregion


	#region 判定関数

	///<summary>
	/// 枠を超えるか判定
	/// <para>文字の横幅、高さなどを計算するのに関数化</para>
	/// </summary>
	/// <returns><c>true</c>, if the string wraps, <c>false</c> otherwise.</returns>
	/// <param name="stringWidth">String width.</param>
	/// <param name="charWidth">Char width.</param>
	/// <param name="charScale">Char scale.</param>
	private bool isWrapHorizontal( float stringWidth, float charWidth, float charScale ) {
		float ratio = (float)this.resizeTextMinSize / this.font.fontSize;
		// Wrapping applies only in Wrap mode; Overflow mode returns false here.
		if( this.horizontalOverflow != HorizontalWrapMode.Wrap ) {
			return false;
		}
		// Under best fit, shrinking comes first: a line wraps only once charScale has dropped to
		// the minimum-size ratio.
		if( this.resizeTextForBestFit && charScale > ratio ) {
			return false;
		}
		// Wraps when the next glyph would pass the rect width. For example, with width 100,
		// current width 90 and a glyph of 20 at scale 1, the total is 110, so the line wraps.
		if( (stringWidth + charWidth) * charScale <= this.rectTransform.rect.size.x ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Takes the smaller of width fit and single-line height fit, clamps it to the min and max size
	/// ratios, and returns whichever is lower of that and charScale. For example, a 200x50 rect
	/// with stringWidth 400 and fontSize 20 gives min(0.5, 2.5) = 0.5. Because of this, the scale
	/// across a string can only shrink.
	/// </summary>
	private float calcCharScale( float stringWidth, float charScale ) {
		if( !this.resizeTextForBestFit ) {
			return charScale;
		}

		float minRatio = (float)this.resizeTextMinSize / this.font.fontSize;
		float maxRatio = (float)this.resizeTextMaxSize / this.font.fontSize;

		//横幅と高さで計算して、サイズが小さい方に拡大率を合わせる
		float scaleRatio;
		scaleRatio = this.rectTransform.rect.size.x / stringWidth;
		float tempRatio = this.rectTransform.rect.size.y / this.font.fontSize;
		scaleRatio = Mathf.Min( scaleRatio, tempRatio );

		scaleRatio = Mathf.Clamp( scaleRatio, minRatio, maxRatio );

		if( charScale < scaleRatio ) {
			return charScale;
		} else {
			return scaleRatio;
		}
	}

	#endregion


	#region 算出関数
	//自動サイズ調整用の拡大率をリセット
	private void resetFontSize() {
		// Starts at 1. Best fit keeps 1, because OnPopulateMesh and getPreferredHeight take their
		// scale from resizeTextMaxSize instead.
		this._fontScale = 1;

		if( this.font == null || this.resizeTextForBestFit )
		{
			return;
		}

		float baseSize = this.font.fontSize;
		if( this.fontSize > 0 && baseSize > 0 )
		{
			// Ratio of the requested size to the font's native size. For example, fontSize 30 on a
			// 20-pixel bitmap font gives 1.5.
			this._fontScale = this.fontSize / baseSize;
		}
	}

	//文字列の幅を返す
	private float getPreferredWidth() {

		if( this.font == null || this.font.dynamic )
		{
			return base.preferredWidth;
		}

		//表示用文字列
		this._displayString = this.text;

		//横幅の最大
		float maxStringWidth = 0;

		//一文字の横幅 + 文字の間隔（改行時に余計に加算されるので、ループ終了時に引く）
		float tempKerning = this._kerning * this._fontScale;

		// Splits on newlines only, with no wrapping, so the result is the widest unwrapped line.
		string[] lines = this._displayString.Split( '\n' );

		for( int i = 0 ; i < lines.Length ; i++ )
		{
			float tempWidth = 0;

			string tempStr = lines[ i ];

			for( int j = 0 ; j < lines[ i ].Length ; j++ )
			{
				CharacterInfo tempcInfo;

				if( !this.font.GetCharacterInfo( tempStr[ j ], out tempcInfo ) )
				{
					continue;
				}

				float charWidth = tempcInfo.advance * this._fontScale;
				// Each glyph adds its scaled advance plus one scaled kerning; glyphs missing from
				// the font add nothing.
				tempWidth += charWidth + tempKerning;
			}
			//最後のループで最後の文字に間隔が掛からない用に調整しているので、
			//改行したときに間隔の分が余ってるので、調整
			tempWidth -= tempKerning;

			if( maxStringWidth < tempWidth )
			{
				maxStringWidth = tempWidth;
			}
		}

		// Example: three glyphs of advance 10 with kerning 2 at scale 1 give 36 - 2 = 34, returned
		// as 34.1.
		return maxStringWidth + PREFERRED_SIZE_BUFFER;
	}

	//文字列の高さを返す
	private float getPreferredHeight() {

		if( this.font == null || this.font.dynamic )
		{
			return base.preferredHeight;
		}

		//表示用文字列
		this._displayString = this.text;

		//拡大率
		float charScale = this._fontScale;
		// Uses the same starting scale as OnPopulateMesh, so the wrapped line count and the final
		// scale match what is rendered.
		if( this.resizeTextForBestFit ) {
			charScale = (float)this.resizeTextMaxSize / this.font.fontSize;
		}

		string[] lines = this._displayString.Split( '\n' );
		List<float> lineWidth = new List<float>();
		List<string> lineStrings = new List<string>();

		// lineWidth gets one entry per visual line after wrapping, so its count is the line count
		// used below.
		charScale = this.analysisString( lines, charScale, ref lineWidth, ref lineStrings );

		//行間隔（改行車対応）
		float lineSpacing = Mathf.Abs( this.lineSpacing ) * ( this.font.lineHeight * charScale );

		//高の最大 = 行間隔 * (行数 - 1) + nMaxAscent (最大昇幅)
		float maxStringHeight = lineSpacing * ( lineWidth.Count - 1 ) + ( this.font.fontSize * charScale );

		// Example: three lines with lineSpacing 1, lineHeight 24, fontSize 20 and scale 1 give 24
		// * 2 + 20 + 0.1 = 68.1.
		return maxStringHeight + PREFERRED_SIZE_BUFFER;
	}

	#endregion

	#region 文字情報の追加編集関数
	/// <summary>
	/// 文字情報を配置して、マップを生成
	/// </summary>
	/// <returns>生成したマップ．</returns>
	/// <param name="lineWidth">1行ごとの文字列の幅</param>
	/// <param name="lineStrings">改行ごとの文字列．</param>
	/// <param name="settings">現在の枠のサイズ．</param>
	private List<UIVertex> generateVertex( List<float> lineWidth, List<string> lineStrings, TextGenerationSettings settings, float charScale = 1 ) {
		List<UIVertex> verts = new List<UIVertex>();

		// ボックスの高さ
		float extHeight = settings.generationExtents.y;
		//改行された行数
		int lineNum = lineWidth.Count;

		//画面サイズをオーバーするときに、オーバーする分の行を表示しない
		if( settings.verticalOverflow == VerticalWrapMode.Truncate ) {
			// Space left after the first line; each further line needs one line-spacing step.
			float depth = extHeight - this.font.fontSize * charScale;
			//認識できるフォントの数
			int charMax;
			//0.1f未満のずれなら表示可能
			if( depth <= PREFERRED_SIZE_BUFFER && depth >= -0.1f ) {
				charMax = 1;
			} else {
				// 行間（pixel単位）
				float pixelLineSpacing = Mathf.Abs( this.lineSpacing ) *
										this.font.lineHeight * charScale;

				// Example: box height 68, fontSize 20 and spacing 24 give a depth of 48, so
				// floor(2) + 1 = 3 lines.
				charMax = Mathf.FloorToInt( depth / pixelLineSpacing ) + 1;
			}
			// A box shorter than one line, for example depth -5, gives floor(-0.21) + 1 = 0, and
			// Max keeps the count from going below zero.
			lineNum = Mathf.Max( 0, Mathf.Min( lineNum, charMax ) );
		}

		// lineWidth holds unscaled widths, so each one is multiplied by charScale before
		// alignment.
		for( int lineCount = 0 ; lineCount < lineNum ; ++lineCount ) {
			//文字列の横幅
			float tempStringWidth = lineWidth[ lineCount ] * charScale;
			//文字列の原点
			var tempOffset = this.getStartPosition( tempStringWidth, settings, lineCount, lineNum - 1, charScale );

			string temp = lineStrings[ lineCount ];

			for( int stringCount = 0 ; stringCount < temp.Length ; ++stringCount ) {
				CharacterInfo characterInfo;

				if( !this.font.GetCharacterInfo( temp[ stringCount ], out characterInfo ) ) {
					continue;
				}

				//特殊フラグ解析
				int bitSpecial = ( characterInfo.bearing >> CustomFontDef.BITSHIFT_VALUE );
				//データは128からしか入っていないので、
				float offsetX = bitSpecial * Mathf.Pow( 2, CustomFontDef.BITSHIFT_VALUE ) + CustomFontDef.OFFSET;


				//頂点情報を追加
				for( int i = 0 ; i < VERTEXNUM ; ++i ) {
					// 頂点
					UIVertex v = new UIVertex();

					// The pen advances only after the fourth vertex, so all four corners of a
					// glyph share one origin.
					if( i == 0 ) {
						v.position.x = tempOffset.x + characterInfo.minX * charScale;
						v.position.y = tempOffset.y + characterInfo.maxY * charScale;
						v.uv0 = characterInfo.uvTopLeft;
					} else if( i == 1 ) {
						v.position.x = tempOffset.x + characterInfo.maxX * charScale;
						v.position.y = tempOffset.y + characterInfo.maxY * charScale;
						v.uv0 = characterInfo.uvTopRight;
					} else if( i == 2 ) {
						v.position.x = tempOffset.x + characterInfo.maxX * charScale;
						v.position.y = tempOffset.y + characterInfo.minY * charScale;
						v.uv0 = characterInfo.uvBottomRight;
					} else if( i == 3 ) {
						v.position.x = tempOffset.x + characterInfo.minX * charScale;
						v.position.y = tempOffset.y + characterInfo.minY * charScale;
						v.uv0 = characterInfo.uvBottomLeft;
						//文字要素の加算
						tempOffset.x = tempOffset.x + characterInfo.advance * charScale;
					}

					// Every vertex is shifted left by the encoded offset bitSpecial * 256 + 128,
					// times charScale; bitSpecial 1 gives 384. Kerning is then added as kerning *
					// charScale times the glyph's index in the line, so the gaps build up without
					// changing tempOffset.
					v.position.x -= offsetX * charScale;

					//文字間隔
					v.position.x += ( this._kerning * charScale ) * stringCount;

					verts.Add( v );
				}
			}
		}

		return verts;
	}


	//改行の基準位置取得（原点は文字列の左端）
	private Vector3 getStartPosition( float stringWidth, TextGenerationSettings settings, int lineNum, int lineMax, float charScale ) {
		//今回の文字列の位置用変数
		Vector3 tempVec = new Vector3( 0, 0, 0 );

		//枠のサイズから原点位置を決定
		Vector2 pivot = settings.pivot;
		Vector2 extents = settings.generationExtents;

		//改行幅
		float linespaceHeight = settings.lineSpacing * ( this.font.lineHeight * charScale );

		//文字のサイズ
		float fontHeight = this.font.fontSize * charScale;

		//UnityEditorのテキストU区分の位置を参考に登録
		float resultA = 0.0f;
		float resultB = 0.0f;
		// Maps the alignment to two fractions: resultA for horizontal and resultB for vertical,
		// where 0 means left or lower and 1 means right or upper.
		switch( this.alignment ) {
			case TextAnchor.LowerLeft:
				resultA = ANCHOR_MIN;
				resultB = ANCHOR_MIN;
				break;
			case TextAnchor.MiddleLeft:
				resultA = ANCHOR_MIN;
				resultB = ANCHOR_CENTER;
				break;
			case TextAnchor.UpperLeft:
				resultA = ANCHOR_MIN;
				resultB = ANCHOR_MAX;
				break;
			case TextAnchor.LowerCenter:
				resultA = ANCHOR_CENTER;
				resultB = ANCHOR_MIN;
				break;
			case TextAnchor.MiddleCenter:
				resultA = ANCHOR_CENTER;
				resultB = ANCHOR_CENTER;
				break;
			case TextAnchor.UpperCenter:
				resultA = ANCHOR_CENTER;
				resultB = ANCHOR_MAX;
				break;
			case TextAnchor.LowerRight:
				resultA = ANCHOR_MAX;
				resultB = ANCHOR_MIN;
				break;
			case TextAnchor.MiddleRight:
				resultA = ANCHOR_MAX;
				resultB = ANCHOR_CENTER;
				break;
			case TextAnchor.UpperRight:
				resultA = ANCHOR_MAX;
				resultB = ANCHOR_MAX;
				break;
		}

		// Example: width 200, pivot 0.5 and a centered 80-wide line give 0 - 40 = -40, so the line
		// spans -40 to 40.
		tempVec.x = extents.x * ( resultA - pivot.x ) - ( stringWidth * resultA );
		tempVec.y = extents.y * ( resultB - pivot.y ) + ( linespaceHeight * ( lineMax * ( 1 - resultB ) - lineNum ) ) - ( fontHeight * resultB ) + ( this.font.fontSize - ( this.font.ascent + 1 ) ) * charScale;

		return tempVec;
	}

	//頂点バッファに、割り当てる各種情報を変えて頂点定義を変更
	private UIVertex[] editVertexInfo( List<UIVertex> verts, Color mainColor, int charCount ) {

		//カラースケール対策 現実世界の距離と比率を傾けて計算して対策する
		float colorScaleFixer = 0;
		float colorScalerX = 0;
		float colorScalerY = 0;

		// If any localScale component is zero, the three scalers stay 0 and only a warning is
		// logged.
		if( this.rectTransform.localScale.x != 0 &&
			this.rectTransform.localScale.y != 0 &&
			this.rectTransform.localScale.z != 0 ) {
			colorScaleFixer = 1;
			colorScalerX = this.rectTransform.localScale.x / this.rectTransform.localScale.y;
			// Example: localScale (2, 1, 1) gives scalers 2 and 2, so the encoded green and blue
			// values are doubled while red is unchanged.
			colorScalerY = this.rectTransform.localScale.x / this.rectTransform.localScale.z;

		} else {
			Debug.LogWarning( "Scale is zero." );
		}

		UIVertex[] tempVec = new UIVertex[ (int)VERTEXNUM ];

		for( int i = 0 ; i < VERTEXNUM ; ++i ) {
			// Indices past the end of verts, such as characters on truncated lines, leave that
			// slot as a default UIVertex.
			if( verts.Count <= charCount * VERTEXNUM + i ) {
				continue;
			}
			tempVec[ i ] = verts[ charCount * (int)VERTEXNUM + i ];

			//文字の色
			tempVec[ i ].color = mainColor;
			//文字の太さ
			tempVec[ i ].tangent.x = this._mainThickness;
			//縁取りの種類
			tempVec[ i ].uv1.x = (float)this._outlineType;

			//フォントの種類によって分岐
			switch( this._outlineType ) {
				case OUTLINE_TYPE.NONE:
					// With no outline, normal carries the Text color scaled by the localScale
					// ratios.
					tempVec[ i ].normal = new Vector3( this.color.r * colorScaleFixer, this.color.g * colorScalerX, this.color.b * colorScalerY );
					break;

				case OUTLINE_TYPE.OUTLINE:
					// With an outline, normal carries the outline color instead, and tangent.y
					// carries the outline thickness.
					tempVec[ i ].normal = new Vector3( this._outlineColor.r * colorScaleFixer, this._outlineColor.g * colorScalerX, this._outlineColor.b * colorScalerY );
					tempVec[ i ].tangent.y = this._outlineThickness;
					break;

				default:
					Debug.LogWarning( "Invalid outline type. OutlineType:" + this._outlineType.ToString() );
					// An out-of-range enum value is logged and then encoded the same way as no
					// outline.
					tempVec[ i ].normal = new Vector3( this.color.r * colorScaleFixer, this.color.g * colorScalerX, this.color.b * colorScalerY );
					tempVec[ i ].uv1.x = 0;
					break;
			}
		}

		return tempVec;
	}

	#endregion

	#region 文字列解析

	/// <summary>
	/// 文字列情報を解析して、文字列の横幅を求める．
	/// <para>自動サイズも解析</para>
	/// </summary>
	/// <returns>改行毎の横幅．</returns>
	/// <param name="lines">改行毎の文字列．</param>
	/// <param name="charScale">自動的な文字サイズ．</param>
	/// <param name="lineWidth">1行ごとの文字列の幅</param>
	/// <param name="lineStrings">改行ごとの文字列</param>
	private float analysisString( string[] lines, float charScale, ref List<float> lineWidth, ref List<string> lineStrings ) {
		//改行毎にループ
		for( int i = 0 ; i < lines.Length ; i++ ) {
			// Widths are summed in unscaled glyph units; charScale only affects the wrap test and
			// best-fit shrinking.
			float tempWidth = 0;
			string tempString = string.Empty;


			string tempStr = lines[ i ];
			for( int j = 0 ; j < lines[ i ].Length ; j++ ) {
				CharacterInfo charInfo;

				//文字情報を取得
				if( !this.font.GetCharacterInfo( tempStr[ j ], out charInfo ) ) {
					continue;
				}

				float charWidth = charInfo.advance;

				//フォントが横幅からはみ出た時の処理
				if( this.isWrapHorizontal( tempWidth, charWidth, charScale ) ) {
					// The segment so far becomes its own visual line, minus its trailing kerning,
					// and the current glyph starts the next one.
					lineWidth.Add( tempWidth - _kerning );
					lineStrings.Add( tempString );
					tempWidth = 0;
					tempString = string.Empty;
				}
				//1文字足し算
				tempString += tempStr[ j ];

				//文字長さ計算＋東洋間隔
				tempWidth += charWidth + this._kerning;

				//フォントサイズを小さくする処理
				charScale = this.calcCharScale( tempWidth, charScale );
			}
			//最後のループで最後の文字に間隔が掛からない用に調整しているので、
			//改行したときに間隔の分が余ってるので、調整
			//幅を保存
			lineWidth.Add( tempWidth - _kerning );
			lineStrings.Add( tempString );
		}
		// Returns the smallest scale reached across all lines. Each input line adds at least one
		// entry, so an empty line gives an empty string.
		return charScale;
	}

	/// <summary>
	/// Colorで疑似的なFlagを走らせるメソッド
	/// </summary>
	/// <param name="characterInfo">Character info.</param>
	private Color getMainColor( CharacterInfo characterInfo ) {
		// Color * float scales all four channels including alpha, so white becomes 0.49 on every
		// channel.
		Color tempColor = this.color * CEILING;

		//特殊種別の値を元に文字色を追加
		int bitColorMethod = ( characterInfo.bearing >> CustomFontDef.BITSHIFT_VALUE );

		// Only the values 1, 2, 4 and 8 mark a channel; for example, white with value 2 gives
		// (0.49, 1.0, 0.49, 0.49). Any other value, including 0, returns the color unchanged.
		switch( bitColorMethod ) {
			case 1:
				tempColor.b = tempColor.b + IDENTIFIER;
				break;
			case 2:
				tempColor.g = tempColor.g + IDENTIFIER;
				break;
			case 4:
				tempColor.r = tempColor.r + IDENTIFIER;
				break;
			case 8:
				tempColor.a = tempColor.a + IDENTIFIER;
				break;
			default:
				tempColor = this.color;
				break;
		}

		return tempColor;
	}

	#endregion



	//子要素を使ってOutlineの描画を再実装
	#region OutlineComponentManagement
	private void updateOutlineComponent() {

		//動的でない場合はやらない
		if( this.font != null && !this.font.dynamic )
		{
			// Bitmap fonts carry their outline settings in vertex data, so no component is managed
			// for them.
			return;
		}

		//縁取りなしの場合は縁取りコンポーネントを削除
		if( this._outlineType != OUTLINE_TYPE.OUTLINE) {
			var componentList = this.GetComponents<uGUIOutlineCustom>();
			foreach( var component in componentList ) {
				// Destroy is deferred and allowed only in play mode, so edit mode uses
				// DestroyImmediate.
				if( Application.isPlaying ) {
					Destroy( component );
				} else {
					DestroyImmediate( component );
				}
			}
			return;
		}

		var outLineComponent = this.GetComponent<uGUIOutlineCustom>();
		if( outLineComponent == null ) {
			// The new component destroys itself in its own Awake when there is no Text or the font
			// is not dynamic.
			outLineComponent = this.gameObject.AddComponent<uGUIOutlineCustom>();
		}

		//デフォルトの縁取りはUnityのデフォルト値に依存しない形で
		//文字サイズの10%の太さをデフォルトにするように調整
		outLineComponent.effectColor = this.outlineColor;

		//文字サイズの10％を、文字の縁幅デフォルトに
		float newThickness = this.outlineThickness * this.fontSize * PREFERRED_SIZE_BUFFER;
		// Example: outlineThickness 0.5 with fontSize 30 gives 0.5 * 30 * 0.1 = 1.5, which
		// uGUIOutlineCustom uses as the radius of its circle of shadow copies.
		outLineComponent.thickness = newThickness;
	}
	#endregion
}
