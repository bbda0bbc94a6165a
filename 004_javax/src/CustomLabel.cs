/*
 * Defines a Windows Forms Label whose background painting is handed straight to Label's own
 * background painting.
 */
using System.Windows.Forms;
public class CustomLabel : Label
{

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        base.OnPaintBackground(e);
    }
}
