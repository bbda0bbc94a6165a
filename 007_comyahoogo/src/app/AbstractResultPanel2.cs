namespace com.yahoo.go.app
{
	/// <summary>
	/// The item styles SearchManager2.getCategoryItemStyleID gives link and read-only
	/// categories, on the STYLE_* styles of SearchManager2.buildItemMarkup.
	/// </summary>
	public class AbstractResultPanel2
	{
		public const int GRID_ITEM_IPHONE_LINK = SearchManager2.STYLE_BoldBlue1_URLRegularBlue2;
		public const int GRID_ITEM_IPHONE_INFO = SearchManager2.STYLE_BoldBlue1_RegularB1_optionalRegularGrey1;
	}
}
