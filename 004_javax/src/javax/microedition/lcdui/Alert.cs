/*
 * Alert displayable shown as a blocking message box with its text and title; the type is stored
 * and the image is dropped.
 */
using System;

using javax.microedition.io;

namespace javax.microedition.lcdui
{
    public class Alert : DisplayableImpl
    {
        public const int FOREVER = -2;

        private String _text;
        private AlertType _type;

        /// <summary>
        /// This constructor leaves the text null.
        /// </summary>
        public Alert(String title)
            : base(title)
        {

        }

        public Alert(String title, String alertText, Image alertImage, AlertType alertType)
            : base(title)
        {
            this._text = alertText;
            this._type = alertType;
        }

        /// <summary>
        /// The device's message box: the title and the text, closed by its OK.
        /// </summary>
        public override void Show()
        {
            // Marks the alert shown and blocks until the box is dismissed, then runs Hide, which
            // resets the flag.
            base.Show();
            System.Windows.Forms.MessageBox.Show(_text, _title);
            base.Hide();
        }

        /// <summary>
        /// Shared OK command with an empty label and priority 0.
        /// </summary>
        public static Command DISMISS_COMMAND = new Command("", Command.OK, 0);
    }
}
