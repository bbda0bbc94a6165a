/*
 * Handles key presses, with their game action, and pointer presses at x and y coordinates.
 */
namespace com.yahoo.go.skinui
{
    public interface IKeyListener
    {
        bool onKeyPressEvent(int keyCode, int gameAction);
        bool onPointerPressEvent(int x, int y);
    }
}
