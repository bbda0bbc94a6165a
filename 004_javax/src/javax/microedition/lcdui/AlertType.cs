/*
 * Five shared AlertType instances, one per constant, are built through the private constructor, so
 * no others can be made. Callers tell them apart by reference, since _type has no getter.
 */
namespace javax.microedition.lcdui
{
    public class AlertType
    {
        public const int ALERT_INFO = 1;
        public const int ALERT_WARN = 2;
        public const int ALERT_ERR = 3;
        public const int ALERT_ALRM = 4;
        public const int ALERT_CFM = 5;

        private int _type = 0;

        public static AlertType INFO = new AlertType(AlertType.ALERT_INFO);
        public static AlertType WARNING = new AlertType(AlertType.ALERT_WARN);
        public static AlertType ERROR = new AlertType(AlertType.ALERT_ERR);
        public static AlertType ALARM = new AlertType(AlertType.ALERT_ALRM);
        public static AlertType CONFIRMATION = new AlertType(AlertType.ALERT_CFM);

        private AlertType(int type)
        {
            this._type = type;
        }

        /// <summary>
        /// Returns true without playing any sound or using display.
        /// </summary>
        public bool playSound(Display display)
        {
            return true;
        }
    }
}
