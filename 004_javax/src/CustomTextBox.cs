/*
 * A TextBox that raises TextChanged itself when a keystroke empties a filled box or fills an empty
 * one. Key down records the text, key up compares it, and gaining focus clears both records. A tap
 * calls Sip.Show.
 */
using System;
using System.Windows.Forms;

public class CustomTextBox : TextBox
{
    string _textBeforeKeyDown = "";
    string _textAfterKeyUp = "";

    public void FireTextChange()
    {
        OnTextChanged(new EventArgs());
    }

    protected override void OnGotFocus(EventArgs e)
    {
        _textBeforeKeyDown = "";
        _textAfterKeyUp = "";
        base.OnGotFocus(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        _textBeforeKeyDown = Text;
        base.OnKeyDown(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        base.OnKeyUp(e);
        _textAfterKeyUp = Text;
        // Only a change to or from empty fires here. For example, "" then "a" fires, but "ab" then
        // "abc" does not.
        if (_textBeforeKeyDown == "" || _textAfterKeyUp == "")
        {
            if (_textBeforeKeyDown != _textAfterKeyUp)
            {
                OnTextChanged(new EventArgs());
            }
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        Sip.Show();
    }
}
