/*
 * Tests ColourHsl's conversion of colours to hue, saturation and lightness and back. Hue is a
 * fraction of a full turn, so the primary and secondary colours fall on sixths. A lightness
 * multiplier given to the constructor scales the lightness, and the result is kept within the
 * range from black to white. Alpha is carried through every conversion unchanged.
 */
using System.Drawing;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class ColourHslTests
    {
        [Theory]
        [InlineData(255, 0, 0, 0.0)]
        [InlineData(255, 255, 0, 1 / 6.0)]
        [InlineData(0, 255, 0, 2 / 6.0)]
        [InlineData(0, 255, 255, 3 / 6.0)]
        [InlineData(0, 0, 255, 4 / 6.0)]
        [InlineData(255, 0, 255, 5 / 6.0)]
        public void PrimaryAndSecondaryColoursRoundTrip(int red, int green, int blue, double hue)
        {
            var colour = Color.FromArgb(red, green, blue);
            var hsl = new ColourHsl(colour);

            // Compared to three decimal places, because sixths have no exact double value.
            Assert.Equal(hue, hsl.Hue, 3);
            Assert.Equal(1.0, hsl.Saturation, 3);
            Assert.Equal(0.5, hsl.Lightness, 3);
            Assert.Equal(colour.ToArgb(), hsl.ToColor().ToArgb());
        }

        [Fact]
        public void GreysHaveNoHueNorSaturation()
        {
            var grey = new ColourHsl(Color.FromArgb(128, 128, 128));

            // A grey has no hue, so both hue and saturation are exactly 0.
            Assert.Equal(0.0, grey.Hue);
            Assert.Equal(0.0, grey.Saturation);
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), grey.ToColor().ToArgb());
            Assert.Equal(Color.Black.ToArgb(), new ColourHsl(Color.Black).ToColor().ToArgb());
            // An alpha of 100 on black survives the round trip.
            Assert.Equal(100, new ColourHsl(Color.FromArgb(100, 0, 0, 0)).ToColor().A);
        }

        [Fact]
        public void LightnessMultiplierDarkensAndLightensWithinRange()
        {
            // Red has lightness 0.5; the multiplier 0.5 gives 0.25, which converts back to 128, 0,
            // 0.
            Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), new ColourHsl(Color.Red, 0.5).ToColor().ToArgb());
            Assert.Equal(Color.FromArgb(100, 128, 0, 0).ToArgb(), new ColourHsl(Color.FromArgb(100, 255, 0, 0), 0.5).ToColor().ToArgb());
            // Grey 128 has a lightness of about 0.5; multiplied by 3 it exceeds 1 and is clamped
            // to white.
            Assert.Equal(Color.White.ToArgb(), new ColourHsl(Color.FromArgb(128, 128, 128), 3).ToColor().ToArgb());
            // A negative multiplier is clamped to lightness 0, which gives black.
            Assert.Equal(Color.Black.ToArgb(), new ColourHsl(Color.Red, -1).ToColor().ToArgb());
            // This relies on ColourHsl comparing by value; a multiplier of 1 changes nothing.
            Assert.Equal(new ColourHsl(Color.Red), new ColourHsl(Color.FromArgb(255, 0, 0), 1));
        }
    }
}
