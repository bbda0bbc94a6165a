namespace javax.microedition.lcdui
{
	/// <summary>
	/// Constants for choice modes and for text wrapping. ChoiceGroup accepts only EXCLUSIVE.
	/// </summary>
	public abstract class Choice
	{
		/**
		 * A mode for a choice element.
		 */
		public const int EXCLUSIVE = 1;

		/**
		 * A mode for a choice element.
		 */
		public const int MULTIPLE = 2;

		/**
		 * A mode for a choice element.
		 * This mode is only valid for <code>List</code> objects;
		 * it will throw an exception if used on a <code>ChoiceGroup</code>.
		 */
		public const int IMPLICIT = 3;

		/**
		 * A mode for a choice element.
		 */
		public const int POPUP = 4;

		/**
		 * A list text wrapping mode. Lists created with this text wrapping mode prefer that
		 * each element be wrapped if it is too long to fit on a line. This value should not
		 * be used if you need to control the wrapping of each element explicitly.
		 *
		 * <p> <strong>Note:</strong> Many UI systems will force list elements to wrap if
		 * they are too long. In such cases, the text will be identical across all
		 * <code>TEXT_WRAP_DEFAULT</code> lists.
		 */
		public const int TEXT_WRAP_DEFAULT = 0;

		/**
		 * A list text wrapping mode. Lists created with this text wrapping mode prefer that
		 * all elements are wrapped so that they fit on the display. If any element is too
		 * long to fit on a single line, it is wrapped, fitting as many characters on each
		 * line as possible. If this behavior is impossible or difficult,
		 * <code>TEXT_WRAP_DEFAULT</code> is used in its place.
		 *
		 * <p> <strong>Note:</strong> Many UI systems do not support forced list element
		 * wrapping; in such systems, <code>TEXT_WRAP_ON</code> behaves exactly like
		 * <code>TEXT_WRAP_DEFAULT</code>.
		 */
		public const int TEXT_WRAP_ON = 1;

		/**
		 * A list text wrapping mode. Lists created with this text wrapping mode prefer that
		 * no element be wrapped; elements that are too long to fit on a single line are
		 * truncated using the convention of the host platform. If this behavior is
		 * impossible or difficult, <code>TEXT_WRAP_DEFAULT</code> is used in its place.
		 *
		 * <p> <strong>Note:</strong> Many UI systems do not support forced list element
		 * wrapping; in such systems, <code>TEXT_WRAP_OFF</code> behaves exactly like
		 * <code>TEXT_WRAP_DEFAULT</code>.
		 */
		public const int TEXT_WRAP_OFF = 2;

		protected Choice(){}
	}

}
