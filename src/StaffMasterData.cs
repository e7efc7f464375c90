/// <summary>
/// One credits roll entry. Only Type is required; every text column is localized and may carry a
/// "Name/xx" header, where xx is a language code.
/// </summary>
public class StaffMasterData : AbstractMasterData<StaffMasterData.Indexes> {
	/// <summary>
	/// Each localized text column has a pair of indexes, the plain one and the *Localized one, both
	/// passed by ref to assignLocalizedIndex along with the header's language code.
	/// </summary>
	public class Indexes : AbstractMasterDataIndexes {
		public int type = -1;
		public int newPage = -1;
		public int title = -1;
		public int titleLocalized = -1;
		public int part = -1;
		public int partLocalized = -1;
		public int company = -1;
		public int companyLocalized = -1;
		public int post = -1;
		public int postLocalized = -1;
		public int group = -1;
		public int groupLocalized = -1;
		public int names = -1;
		public int namesLocalized = -1;
		public int duration = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				string[] representData = header[i].Split('/');
				string headerName = representData[0];
				string languageCode = (representData.Length > 1) ? representData[1] : null;
				switch(headerName) {
				case "Type": type = i; break;
				case "NewPage": newPage = i; break;
				case "Title": assignLocalizedIndex(languageCode, i, ref title, ref titleLocalized); break;
				// The header is "Parts" while the index and field are part and parts; a header
				// named "Part" would be ignored with a warning.
				case "Parts": assignLocalizedIndex(languageCode, i, ref part, ref partLocalized); break;
				case "Company": assignLocalizedIndex(languageCode, i, ref company, ref companyLocalized); break;
				case "Post": assignLocalizedIndex(languageCode, i, ref post, ref postLocalized); break;
				case "Group": assignLocalizedIndex(languageCode, i, ref group, ref groupLocalized); break;
				case "Names": assignLocalizedIndex(languageCode, i, ref names, ref namesLocalized); break;
				case "Duration": duration = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public StaffType type = StaffType.Invalid;
	/// <summary>
	/// No initializer, so newPage is false unless the NewPage column sets it.
	/// </summary>
	public bool newPage;
	public string title = string.Empty;
	public string parts = string.Empty;
	public string company = string.Empty;
	public string post = string.Empty;
	public string group = string.Empty;
	public string names = string.Empty;
	public float duration = 0.0f;
	
	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(0 <= indexes.type, "index is not found.");
		// Type is read by direct index and parsed with StaffTypeUtil.parse; every other column
		// goes through a tryGet helper.
		type = StaffTypeUtil.parse(values[indexes.type]);
		tryGetBool(values, indexes.newPage, ref newPage);
		// Text columns pass string.Empty as the last argument, where the quest and player tables
		// pass "-". Each is then given the same backslash-n to line-break replacement, so
		// "Sound\nDesign" becomes two lines.
		tryGetLocalizedText(values, indexes.title, indexes.titleLocalized, ref title, string.Empty);
		title = title.Replace("\\n", "\n");
		tryGetLocalizedText(values, indexes.part, indexes.partLocalized, ref parts, string.Empty);
		parts = parts.Replace("\\n", "\n");
		tryGetLocalizedText(values, indexes.company, indexes.companyLocalized, ref company, string.Empty);
		company = company.Replace("\\n", "\n");
		tryGetLocalizedText(values, indexes.post, indexes.postLocalized, ref post, string.Empty);
		post = post.Replace("\\n", "\n");
		tryGetLocalizedText(values, indexes.group, indexes.groupLocalized, ref group, string.Empty);
		group = group.Replace("\\n", "\n");
		tryGetLocalizedText(values, indexes.names, indexes.namesLocalized, ref names, string.Empty);
		names = names.Replace("\\n", "\n");
		// duration keeps 0.0 unless tryGetFloat overwrites it through the ref.
		tryGetFloat(values, indexes.duration, ref duration);
	}
}
