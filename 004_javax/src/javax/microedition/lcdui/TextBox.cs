/*
 * Shows an lcdui TextBox as a modal TextFieldDlg. The text lives in _text while no dialog is
 * visible. Show pushes it into a new dialog and blocks in ShowDialog, and Hide closes the dialog
 * and copies its text back.
 */
using System;
using System.Windows.Forms;
using JavaXNet10;

namespace javax.microedition.lcdui
{
	public class TextBox : DisplayableImpl{

        String _text;

        TextFieldDlg _textDlg;

        public TextBox(String title, String text, int maxSize, int constraints):base(title){
            _text = text;
        }

        public void insert(string src, int position)
        {
            // position is an index into the current text; string.Insert throws if it is negative
            // or beyond _text.Length.
            _text = _text.Insert(position, src);
        }

        public string getString()
        {
           // Reads from the dialog while it is open, otherwise from the stored text.
           return _textDlg != null && _textDlg.Visible ? _textDlg.GetText() : _text;
        }
        public void setString(string text)
        {
            _text = text;
        }
        public override void Show()
        {
            base.Show();
            _textDlg = new TextFieldDlg(_arCommands, _listener, this);
            _textDlg.SetText(_text);
            _textDlg.Text = _title;
            // ShowDialog blocks this thread until the dialog closes.
            _textDlg.ShowDialog();
        }
        public override void Hide()
        {
            base.Hide();
            _textDlg.Close();
            _text = _textDlg.GetText();
        }
    }

}
