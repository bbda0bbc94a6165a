namespace com.yahoo.go.app
{
	/// <summary>
	/// Separators of the configuration texts (device parameters, resolution data, skin data and
	/// device strings), whether they come from the jar files or from the server's reply. A text
	/// is a list of fields, each ended by OUTPUT_FIELD_SEPARATOR; a field is a name and a value
	/// divided by DATA_SEPARATOR. One line of a jar file is one field.
	/// </summary>
	public class ConfigDataParserConstants
	{
		public const char OUTPUT_FIELD_SEPARATOR = '\n';
		public const char DATA_SEPARATOR = '=';
		/// <summary>Divides the parts of one value that holds several, e.g. the device strings.</summary>
		public const char SUB_OUTPUT_FIELD_SEPERATOR = '|';
	}
}
