namespace Synovex.Utilities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    /// <summary>
    /// An HLS representation of an ARGB color structure, which uses the Hue-Lightness-Saturation colour model.
    /// For language agnostic implementation, see <see href="https://drafts.csswg.org/css-color/#hsl-to-rgb"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hsl", Justification = "short-cut")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Colour", Justification = "GB English")]
    public readonly struct ColourHsl : IEquatable<ColourHsl>
    {
        /// <summary>
        /// Lightness and saturation are held as integers in [0, PrecisionRange], so 16383 stands
        /// for 1.0 and every division by Half halves that scale.
        /// </summary>
        private const int Half = 2;
        private const int PrecisionRange = 16383;
        private const int Sextant0 = 0;
        private const int Sextant1 = Sextant0 + 1;
        private const int Sextant2 = Sextant1 + 1;
        private const int Sextant3 = Sextant2 + 1;
        private const int Sextant4 = Sextant3 + 1;
        private const int Sextant5 = Sextant4 + 1;
        /// <summary>
        /// Hue is stored as six sextants of PrecisionRange each, giving a full circle of 6 * 16383
        /// = 98298 steps.
        /// </summary>
        private const int SextantCount = Sextant5 + 1;
        private readonly int hueValue;
        private readonly int lightnessValue;
        private readonly int saturationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColourHsl"/> structure
        /// from the provided <see cref="Color"/> structre.
        /// </summary>
        /// <param name="colour">An extant, managed <see cref="Color"/> structure.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "colour", Justification = "GB English")]
        public ColourHsl(Color colour)
        {
            Alpha = colour.A;
            ConvertToHsl(colour, out this.hueValue, out this.saturationValue, out this.lightnessValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColourHsl"/> structure
        /// from the provided <see cref="Color"/> structre, and multiplies its lightness
        /// by a specified value.
        /// </summary>
        /// <param name="colour">An extant, managed <see cref="Color"/> structure.</param>
        /// <param name="lightnessMultiplier">
        /// A positive value, which multiplies this colour's lightness to adjust the HSL colour to a
        /// lighter or darker colour codomain.
        /// </param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "colour", Justification = "GB English")]
        public ColourHsl(Color colour, double lightnessMultiplier)
        {
            Alpha = colour.A;
            ConvertToHsl(colour, out this.hueValue, out this.saturationValue, out this.lightnessValue);
            // Negative products are floored at zero and results are capped at PrecisionRange, so
            // any multiplier keeps lightness in range; a multiplier of 2 on lightness 10000 gives
            // 16383, not 20000.
            double lightness = Math.Max(this.lightnessValue * lightnessMultiplier, 0.0);
            this.lightnessValue = Math.Min(Convert.ToInt32(lightness), PrecisionRange);
        }

        /// <summary>
        /// Gets a value indicating how opaque this HSL colour is. This <em>Alpha</em> channel may range
        /// from 0 (translucent) through 255 (opaque).
        /// </summary>
        public int Alpha { get; }

        /// <summary>
        /// Gets a value representing the spectral value in a radial colour wheel, ranging from 0 to 1.
        /// </summary>
        /// <remarks>
        ///    The origin of the radial colour wheel (<em>equivalent</em> to 0.0) is defined by colour monochrome red.
        /// </remarks>
        public double Hue
        {
            get
            {
                // The full circle is 98298 steps, so a stored hue of 16383 reads as 1/6 (yellow)
                // and red reads as 0.
                const double HueCircleResolution = PrecisionRange * SextantCount;
                return this.hueValue / HueCircleResolution;
            }
        }

        /// <summary>
        /// Gets a value representing the sharpness of a mixed monochrome colour, ranging from 0 to 1.
        /// </summary>
        public double Lightness => this.lightnessValue / (double)PrecisionRange;

        /// <summary>
        /// Gets a value indicating how much of a selected colour is mixed.
        /// It ranges from zero (no mixture of any colours) through 1 (100% selected colour).
        /// </summary>
        public double Saturation => this.saturationValue / (double)PrecisionRange;

        /// <summary>
        /// Converts this managed <see cref="ColourHsl"/> value to a <see cref="Color"/> structure.
        /// </summary>
        /// <returns>This value as <see cref="Color"/>.</returns>
        /// <exception cref="InvalidOperationException">A sextant case does not exist.</exception>
        public Color ToColor()
        {
            int channelMaximum;
            // The two branches follow the standard HSL-to-RGB split at half lightness, 8191 here
            // under integer division.
            if (this.lightnessValue <= PrecisionRange / Half)
            {
                channelMaximum = (this.lightnessValue * (PrecisionRange + this.saturationValue)) / PrecisionRange;
            }
            else
            {
                // The bracketed product is divided before it is subtracted, so it stays within int
                // range; 16383 * 16383 is about 268 million.
                channelMaximum = this.lightnessValue + this.saturationValue -
                    ((this.lightnessValue * this.saturationValue) / PrecisionRange);
            }

            // A zero maximum can only come from zero lightness, so this returns black and avoids
            // dividing by channelMaximum below.
            if (channelMaximum <= Sextant0)
            {
                int failSafeMonochrome = GetBytePrecision(this.lightnessValue);
                return Color.FromArgb(Alpha, failSafeMonochrome, failSafeMonochrome, failSafeMonochrome);
            }

            // Hue is below 98298 after conversion, so sextant is 0 to 5 and sextantOrigin is the
            // position inside that sextant.
            var sextant = this.hueValue / PrecisionRange;
            var sextantOrigin = this.hueValue % PrecisionRange;
            // The channel minimum equals 2L minus the channel maximum; for grey (saturation 0)
            // both equal the lightness.
            var channelMinimum = this.lightnessValue + this.lightnessValue - channelMaximum;
            var zeroToOne = ((channelMaximum - channelMinimum) * PrecisionRange) / channelMaximum;
            // The operands are widened to long because the triple product can reach about 16383
            // cubed, which is beyond int range.
            var product = (int)(((long)channelMaximum * zeroToOne * sextantOrigin) / ((long)PrecisionRange * PrecisionRange));

            // mid rises from the minimum and comp falls from the maximum as the hue moves through
            // a sextant, which gives the ramps used by the cases below.
            var mid = channelMinimum + product;
            var comp = channelMaximum - product;
            int red, green, blue;
            switch (sextant)
            {
                case Sextant0:
                    red = channelMaximum;
                    green = mid;
                    blue = channelMinimum;
                    break;
                case Sextant1:
                    red = comp;
                    green = channelMaximum;
                    blue = channelMinimum;
                    break;
                case Sextant2:
                    red = channelMinimum;
                    green = channelMaximum;
                    blue = mid;
                    break;
                case Sextant3:
                    red = channelMinimum;
                    green = comp;
                    blue = channelMaximum;
                    break;
                case Sextant4:
                    red = mid;
                    green = channelMinimum;
                    blue = channelMaximum;
                    break;
                case Sextant5:
                    red = channelMaximum;
                    green = channelMinimum;
                    blue = comp;
                    break;
                // Only a hue outside [0, 98298) reaches this branch; values from the constructors
                // always stay inside that range.
                default:
                    throw new InvalidOperationException();
            }

            return Color.FromArgb(Alpha, GetBytePrecision(red), GetBytePrecision(green), GetBytePrecision(blue));
        }

        /// <summary>
        /// Returns a value indicating whether two entropic HSL structures are not equal.
        /// </summary>
        /// <param name="left">An extant, managed <see cref="ColourHsl"/> structure.</param>
        /// <param name="right">The other extant, managed <see cref="ColourHsl"/> structure.</param>
        /// <returns>True if the structures are not equal; otherwise false.</returns>
        public static bool operator !=(ColourHsl left, ColourHsl right) => !left.Equals(right);

        /// <summary>
        /// Returns a value indicating whether two entropic HSL structures are equal.
        /// </summary>
        /// <param name="left">An extant, managed <see cref="ColourHsl"/> structure.</param>
        /// <param name="right">The other extant, managed <see cref="ColourHsl"/> structure.</param>
        /// <returns>True if the structures are equal; otherwise false.</returns>
        public static bool operator ==(ColourHsl left, ColourHsl right) => left.Equals(right);

        /// <summary>
        /// Returns a value indicating whether a specific structure is equal to this HSL structure.
        /// This may be used for an equality test known to have the same type as this HSL structure.
        /// If the structures are not known to have equality families <em>a priori</em>, this method
        /// should be on the operand of a result of a successful type qualification.
        /// </summary>
        /// <param name="obj">An unknown type <paramref name="obj"/>, but the user deliberately tests
        /// an equality relation.
        /// </param>
        /// <returns>True if this structure is equal to <paramref name="obj"/> is an HSL structure,
        /// which has an equality family to this HSL structure; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case ColourHsl other:
                    return this.Equals(other);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns a value indicating whether this structure is equal to a specific structure.
        /// </summary>
        /// <param name="other">An extant, managed <see cref="ColourHsl"/> structure with an
        /// unknown, but possibly distinct entropic state.</param>
        /// <returns>True if this structure is equal to <paramref name="other"/>; otherwise false.</returns>
        public bool Equals(ColourHsl other) =>
            this.Alpha == other.Alpha &&
            this.lightnessValue == other.lightnessValue &&
            this.saturationValue == other.saturationValue &&
            this.hueValue == other.hueValue;

        /// <summary>
        /// Returns a computed relative hash function for an HSL structure's entropic hash cache.
        /// </summary>
        /// <returns>An <see langword="integer"/> hash function.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // These are the 32-bit FNV-1 offset basis and prime, and unchecked lets the
                // multiplications wrap around.
                const int FnvOffsetBasis = (int)2166136261;
                const int FnvPrimeMod32 = 16777619;
                int hash = (FnvOffsetBasis * FnvPrimeMod32) ^ (Alpha.GetHashCode());
                hash = (hash * FnvPrimeMod32) ^ (this.hueValue.GetHashCode());
                hash = (hash * FnvPrimeMod32) ^ (this.saturationValue.GetHashCode());
                hash = (hash * FnvPrimeMod32) ^ (this.lightnessValue.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Converts a managed <see cref="Color"/> structure to a HSL structure.
        /// </summary>
        /// <param name="colour">An extant, managed <see cref="Color"/> structure, with a colour space of ARGB.</param>
        /// <param name="unclamped_hue">Storage location for the hue, from [0...PrecisionRange * SextantCount).</param>
        /// <param name="unclamped_saturation">Storage location for the saturation, from [0...PrecisionRange].</param>
        /// <param name="unclamped_lightness">Storage location for the lightness, from [0...PrecisionRange].</param>
        private static void ConvertToHsl(Color colour, out int unclamped_hue, out int unclamped_saturation, out int unclamped_lightness)
        {
            const int ArgbChannelMax = 255;

            // Each byte channel is scaled to the internal range; 255 maps to 16383 and 128 maps to
            // 8223, with the fraction truncated.
            var red = colour.R * ColourHsl.PrecisionRange / ArgbChannelMax;
            var green = colour.G * ColourHsl.PrecisionRange / ArgbChannelMax;
            var blue = colour.B * ColourHsl.PrecisionRange / ArgbChannelMax;
            var maxColour = Math.Max(red, Math.Max(green, blue));
            // Black takes an early return with all components zero, which avoids a division by
            // zero in the saturation step.
            if (maxColour == Sextant0)
            {
                unclamped_hue = Sextant0;
                unclamped_saturation = Sextant0;
                unclamped_lightness = Sextant0;
            }
            else
            {
                var minColour = Math.Min(red, Math.Min(green, blue));

                // With red 255 and the others 0, lightness is 16383 / 2 = 8191.
                unclamped_lightness = (minColour + maxColour) / Half;
                var difference = maxColour - minColour;
                // Greys have no chroma, so hue and saturation are set to zero and the hue deltas
                // below are never divided by zero.
                if (difference == Sextant0)
                {
                    unclamped_hue = Sextant0;
                    unclamped_saturation = Sextant0;
                }
                else
                {
                    if (unclamped_lightness < PrecisionRange / Half)
                    {
                        // For the lower half the divisor is max + min = 2L, which stays positive
                        // because the maximum is not zero here.
                        unclamped_saturation = (difference * PrecisionRange) / (minColour + maxColour);
                    }
                    else
                    {
                        // For the upper half the divisor is 2 - (max + min); it stays positive
                        // because lightness is below PrecisionRange whenever the difference is not
                        // zero.
                        unclamped_saturation = (difference * PrecisionRange) / ((PrecisionRange << 1) - (minColour + maxColour));
                    }

                    var redDelta = ((maxColour - red) * PrecisionRange) / difference;
                    var greenDelta = ((maxColour - green) * PrecisionRange) / difference;
                    var blueDelta = ((maxColour - blue) * PrecisionRange) / difference;
                    if (red == maxColour)
                    {
                        // If red is the maximum and green the minimum, the hue lies in sextant 5
                        // (magenta to red); otherwise it lies in sextant 0, counting up to yellow.
                        unclamped_hue = (green == minColour) ? ((PrecisionRange * Sextant5) + blueDelta) : (PrecisionRange - greenDelta);
                    }
                    else if (green == maxColour)
                    {
                        unclamped_hue = (blue == minColour) ? (PrecisionRange + redDelta) : ((PrecisionRange * Sextant3) - blueDelta);
                    }
                    else
                    {
                        unclamped_hue = (red == minColour) ? ((PrecisionRange * Sextant3) + greenDelta) : ((PrecisionRange * Sextant5) - redDelta);
                    }
                }
            }

            // This wraps a hue of exactly 6 * PrecisionRange, such as pure red arriving through
            // the first branch, back to 0.
            unclamped_hue %= PrecisionRange * SextantCount;
        }

        private static int GetBytePrecision(int internalValue)
        {
            const int ArgbChannelMax = 255;
            // Adding half of PrecisionRange before dividing rounds to the nearest byte value, so
            // 16383 maps back to 255 and 8223 maps back to 128.
            return ((internalValue * ArgbChannelMax) + (PrecisionRange / Half)) / ColourHsl.PrecisionRange;
        }
    }
}
