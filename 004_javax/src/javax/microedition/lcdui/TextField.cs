/*
 * Declares integer constraint constants for lcdui text input. PASSWORD, SENSITIVE and
 * NON_PREDICTIVE are distinct powers of two, so they can be combined with a kind by bitwise OR.
 */
namespace javax.microedition.lcdui
{
    public class TextField
    {

         public const int ANY = 0;
         public const int EMAILADDR = 1;
         public const int NUMERIC = 2;
         public const int URL = 1;
         public const int PASSWORD = 65536;
         public const int NON_PREDICTIVE = 524288;
         public const int SENSITIVE = 262144;
    }

}
