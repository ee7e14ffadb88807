/*
 * Renders a LedLabel into a bitmap and checks its pixels. The tests pin how the left padding for
 * the LED depends on the height, the LED's colour when lit and unlit, and its darker border. They
 * also check that the LED padding is range-checked against the height.
 */
using System;
using System.Drawing;
using Synovex.Utilities.UserInterface;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class LedLabelTests
    {
        private static Bitmap Paint(LedLabel label)
        {
            // DrawToBitmap renders the control at its full size without showing it on screen; the
            // caller owns and disposes the bitmap.
            var bitmap = new Bitmap(label.Width, label.Height);
            label.DrawToBitmap(bitmap, new Rectangle(Point.Empty, label.Size));
            return bitmap;
        }

        [Fact]
        public void PaintsTheLedLitOrUnlitBeforeItsText()
        {
            using (var label = new LedLabel { Text = "Ready", Size = new Size(120, 20), LedColour = Color.Blue })
            {
                using (Bitmap lit = Paint(label))
                {
                    // At height 20 the text is pushed right by 40, and the LED is drawn in that
                    // space in the pure LED colour at (20,10).
                    Assert.Equal(40, label.Padding.Left);
                    Assert.Equal(Color.Blue.ToArgb(), lit.GetPixel(20, 10).ToArgb());
                    // The border is a darker shade; the padding beside the LED is the background.
                    Assert.Equal(0, lit.GetPixel(3, 10).R);
                    Assert.InRange(lit.GetPixel(3, 10).B, 1, 254);
                    Assert.Equal(label.BackColor.ToArgb(), lit.GetPixel(1, 10).ToArgb());
                }

                label.LedEnabled = false;
                using (Bitmap unlit = Paint(label))
                {
                    Color off = unlit.GetPixel(20, 10);
                    Assert.Equal(0, off.R);
                    // Unlit, the LED keeps its hue but is drawn at under half brightness.
                    Assert.InRange(off.B, 1, 127);
                }
            }
        }

        [Fact]
        public void PaddingIsBoundByHalfTheHeightAndHeightIsPickedUpAtPaint()
        {
            using (var label = new LedLabel { Size = new Size(120, 20) })
            {
                // At height 20 the LED padding may run from 0 to 10, half the height, so 11 and -1
                // are refused.
                Assert.Throws<ArgumentOutOfRangeException>(() => label.LedPadding = 11);
                Assert.Throws<ArgumentOutOfRangeException>(() => label.LedPadding = -1);
                label.LedPadding = 10;

                label.Height = 30;
                using (Bitmap bitmap = Paint(label))
                {
                    // The height set after the padding is taken up when painting: height 30 gives
                    // a padding of 60, the default LED colour is green, and x 5 lies within the
                    // 10-pixel LED padding, so it stays background.
                    Assert.Equal(60, label.Padding.Left);
                    Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(45, 15).ToArgb());
                    Assert.Equal(label.BackColor.ToArgb(), bitmap.GetPixel(5, 15).ToArgb());
                }
            }
        }
    }
}
