/*
 * Declares a Sprite type whose only member is TRANS_NONE, equal to zero.
 */
namespace javax.microedition.lcdui.game
{
	public class Sprite
	{		
		public static int TRANS_NONE = 0;
		
		public Sprite(){}
	}
}
