/*
 * Lays out, paints and selects FTIControl items built from markup text. The tests draw into an
 * off-screen Image and read pixels back. They cover icons, links with URLs and signatures, line
 * limits, pixel indentation, tag stripping and how selection moves between links.
 */
using com.yahoo.go.skinui;
using javax.microedition.lcdui;
using Xunit;

namespace RallaLinNet.Tests
{
    // FTIControl, the text-and-icon item of every screen, drawn through 004's Graphics.
    public class FTIControlTests
    {
        /// <summary>
        /// Gives a solid image, used both as an icon and as a white canvas.
        /// </summary>
        static Image Filled(int width, int height, int rgb)
        {
            Image img = Image.createImage(width, height);
            Graphics g = img.getGraphics();
            g.setColor(rgb);
            g.fillRect(0, 0, width, height);
            return img;
        }

        static int Pixel(Image img, int x, int y)
        {
            int[] px = new int[1];
            img.getRGB(px, 0, 1, x, y, 1, 1);
            // Masking drops the alpha byte, so checks compare RGB only.
            return px[0] & 0xFFFFFF;
        }

        [Fact]
        public void TextWithIconAndLinkIsLaidOutPaintedAndSelected()
        {
            // A green selection fill makes the selected link easy to find among the painted
            // pixels.
            ResolutionSkinData.general_Layout_SelectionFill_color = 0x00FF00;
            FTIControl fti = new FTIControl("{I:0} Weather {A:http://example.test/w}today{A0}", new object[] { Filled(20, 30, 0xFF0000) }, Fonts.CT_NORMAL, -1, 0);
            fti.resize(0, 0, 200, 200);
            int height = fti.getPreferredHeight();
            // At least the icon's 30 pixels, and under 60, so the text fits beside it.
            Assert.True(height >= 30 && height < 60, "height " + height);
            Assert.True(fti.getPreferredWidth() > 20 && fti.getPreferredWidth() < 200);

            // The control is resized to its own preferred height before it is painted.
            fti.resize(0, 0, 200, height);
            fti.selected();
            fti.selectSubItem(0);
            Image screen = Filled(200, height, 0xFFFFFF);
            fti.paint(screen.getGraphics());

            // Margin + 10 is the middle of the 20-pixel-wide icon, so that pixel must be the
            // icon's red.
            Assert.Equal(0xFF0000, Pixel(screen, FTIControl.getDefaultMargin() + 10, height / 2));
            Assert.Equal(1, fti.getNumSubItems());
            Assert.Equal(0, fti.getSelectedSubItemIndex());
            Assert.Equal("http://example.test/w", fti.getSelectedLinkURL());
            int[] link = (int[]) fti.getSelectableSubItems()[0];
            // The checks treat indexes 0 and 1 as a vertical span, and 2 and 3 as horizontal
            // bounds right of the icon and inside the width.
            Assert.True(link[2] > 20 && link[3] <= 200 && link[1] > link[0]);
            // the selected link is painted on the selection colour
            Assert.Equal(0x00FF00, Pixel(screen, link[3] - 1, link[0]));

            // Index 3 does not exist with a single link, so the selection is cleared.
            fti.selectSubItem(3);
            Assert.Equal(-1, fti.getSelectedSubItemIndex());
            Assert.Null(fti.getSelectedLinkURL());
        }

        [Fact]
        public void LineLimitsShortenTheText()
        {
            string text = "one two three four five six seven eight nine ten eleven twelve";
            FTIControl free = new FTIControl(text, null, 0, -1, 0);
            FTIControl two = new FTIControl(text, null, 0, -1, FTIControl.FTI_STATE_TWO_LINES);
            FTIControl one = new FTIControl("{S:1}" + text + "{S0}", null, 0, -1, 0);
            // All three get the same 70-pixel width, so only their line limits differ.
            free.resize(0, 0, 70, 0);
            two.resize(0, 0, 70, 0);
            one.resize(0, 0, 70, 0);

            // {S:1} limits the text to one line, the flag to two, and the third has no limit, so
            // the heights rise in that order.
            Assert.True(one.getPreferredHeight() < two.getPreferredHeight());
            Assert.True(two.getPreferredHeight() < free.getPreferredHeight());
            Assert.Equal(text, one.getPlainText());
        }

        [Fact]
        public void AnXTagStartsTheFollowingTextThatManyPixelsFromTheLeft()
        {
            // the messenger's "Custom message" status row, indented to line up with the rows that
            // have an icon
            FTIControl row = new FTIControl("\u001BX:40\u001B\u001BS:1\u001BCustom message\u001BS0\u001B", null, Fonts.CT_NORMAL, -1, 0);
            // Tags between escape characters are left out of the plain text.
            Assert.Equal("Custom message", row.getPlainText());
            row.resize(0, 0, 200, 40);
            Image screen = Filled(200, 40, 0xFFFFFF);
            row.paint(screen.getGraphics());
            // Scans for the leftmost non-white pixel. With the X:40 tag it must lie a few pixels
            // at most past 40.
            int left = 200;
            for (int y = 0; y < 40; y++)
                for (int x = 0; x < left; x++)
                    if (Pixel(screen, x, y) != 0xFFFFFF)
                        left = x;
            Assert.InRange(left, 40, 44);
        }

        [Fact]
        public void MarkupLinksAndSelectability()
        {
            FTIControl plain = new FTIControl("Hi \u001BM\u001Bthere\u001Bm\u001B {CT:3}x{FC:ff0000}y\n{BC:00ff00}z{BC0} {not a tag}", null, 0, -1, FTIControl.FLAG_UNSELECTABLE);
            // Escape and brace tags are both removed. Brace text that is not a known tag stays as
            // written.
            Assert.Equal("Hi there xy\nz {not a tag}", plain.getPlainText());
            Assert.False(plain.isSelectable());

            FTIControl mail = new FTIControl("write to mailto:a@b.test or www.example.test", null, 0, -1, FTIControl.FLAG_LINKS | FTIControl.FLAG_UNSELECTABLE);
            // Links found by FLAG_LINKS make the control selectable, even with FLAG_UNSELECTABLE
            // set.
            Assert.True(mail.isSelectable());
            Assert.Equal(2, mail.getNumSubItems());
            // RIGHT moves from the first link to the second. DOWN from the last and UP from the
            // first both give -1.
            Assert.Equal(1, mail.getNextSubSelection(0, 0, Canvas.RIGHT));
            Assert.Equal(-1, mail.getNextSubSelection(1, 0, Canvas.DOWN));
            Assert.Equal(-1, mail.getNextSubSelection(0, 0, Canvas.UP));
            mail.selectSubItem(1);
            Assert.Equal("http://www.example.test", mail.getSelectedLinkURL());
            Assert.Null(mail.getSelectedLinkSignature());

            // The text after "|" in an A tag is returned as the link's signature.
            FTIControl signed = new FTIControl("{A:http://x.test/a|sig1}go{A0}", null, 0, -1, 0);
            signed.selectSubItem(0);
            Assert.Equal("http://x.test/a", signed.getSelectedLinkURL());
            Assert.Equal("sig1", signed.getSelectedLinkSignature());
        }
    }
}
