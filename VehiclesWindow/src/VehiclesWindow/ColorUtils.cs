/*
 * Converts System.Drawing colors to and from a hue-saturation-lightness form, so that one
 * component can be set or scaled while the others stay fixed. Each With or Scale helper runs
 * ToHsl, changes one component through HslColor's clamping setters and converts back with ToColor.
 */
using System.Drawing;

namespace VehiclesWindow
{
    sealed class ColorUtils
    {
        /// <summary>
        /// Every component is a fraction from 0 to 1, with hue measured as a fraction of a full
        /// turn.
        /// </summary>
        public sealed class HslColor
        {
            private double hue;

            private double saturation;

            private double brightness;

            public HslColor()
            {
                hue = 0.0;
                saturation = 0.0;
                brightness = 0.0;
            }

            public double GetHue()
            {
                return hue;
            }

            /// <summary>
            /// Setters clamp to [0, 1]: 1.3 becomes 1.0 and -0.2 becomes 0.0.
            /// </summary>
            public void SetHue(double value)
            {
                hue = value;
                hue = ((hue > 1.0) ? 1.0 : ((hue >= 0.0) ? hue : 0.0));
            }

            public double GetSaturation()
            {
                return saturation;
            }

            public void SetSaturation(double value)
            {
                saturation = value;
                saturation = ((saturation > 1.0) ? 1.0 : ((saturation >= 0.0) ? saturation : 0.0));
            }

            public double GetBrightness()
            {
                return brightness;
            }

            public void SetBrightness(double value)
            {
                brightness = value;
                brightness = ((brightness > 1.0) ? 1.0 : ((brightness >= 0.0) ? brightness : 0.0));
            }
        }

        public static Color WithBrightness(Color color, double value)
        {
            HslColor hsl = ToHsl(color);
            hsl.SetBrightness(value);
            return ToColor(hsl);
        }

        /// <summary>
        /// The product is clamped, e.g. brightness 0.6 scaled by 2 gives 1.0, not 1.2.
        /// </summary>
        public static Color ScaleBrightness(Color color, double factor)
        {
            HslColor hsl = ToHsl(color);
            hsl.SetBrightness(hsl.GetBrightness() * factor);
            return ToColor(hsl);
        }

        public static Color WithSaturation(Color color, double value)
        {
            HslColor hsl = ToHsl(color);
            hsl.SetSaturation(value);
            return ToColor(hsl);
        }

        public static Color ScaleSaturation(Color color, double factor)
        {
            HslColor hsl = ToHsl(color);
            hsl.SetSaturation(hsl.GetSaturation() * factor);
            return ToColor(hsl);
        }

        public static Color WithHue(Color color, double value)
        {
            HslColor hsl = ToHsl(color);
            hsl.SetHue(value);
            return ToColor(hsl);
        }

        /// <summary>
        /// Hue is scaled as a fraction and clamped, not wrapped, so 0.8 times 1.5 gives 1.0.
        /// </summary>
        public static Color ScaleHue(Color color, double factor)
        {
            HslColor hsl = ToHsl(color);
            hsl.SetHue(hsl.GetHue() * factor);
            return ToColor(hsl);
        }

        /// <summary>
        /// Returns black when lightness is 0 and gray when saturation is 0. Otherwise each channel
        /// is read from a piecewise curve between lower and upper, with red's and blue's hues
        /// offset by a third of a turn.
        /// </summary>
        public static Color ToColor(HslColor hsl)
        {
            double red = 0.0;
            double green = 0.0;
            double blue = 0.0;
            if (hsl.GetBrightness() == 0.0)
            {
                double value = 0.0;
                blue = value;
                green = value;
                red = value;
            }
            else if (hsl.GetSaturation() == 0.0)
            {
                double value = hsl.GetBrightness();
                red = value;
                green = value;
                blue = value;
            }
            else
            {
                // Pure red (hue 0, saturation 1, lightness 0.5) gives upper = 0.5 × 2 = 1 and
                // lower = 0. Red's hue 1/3 falls in the flat upper band; green's 0 gives lower;
                // blue's -1/3 wraps to 2/3 and gives lower. The result is (255, 0, 0).
                double upper = (hsl.GetBrightness() <= 0.5) ? (hsl.GetBrightness() * (1.0 + hsl.GetSaturation())) : (hsl.GetBrightness() + hsl.GetSaturation() - hsl.GetBrightness() * hsl.GetSaturation());
                double lower = 2.0 * hsl.GetBrightness() - upper;
                double[] hues = new double[3]
                {
                    hsl.GetHue() + 1.0 / 3.0,
                    hsl.GetHue(),
                    hsl.GetHue() - 1.0 / 3.0
                };
                double[] channels = new double[hues.Length];
                for (int i = 0; i < 3; i++)
                {
                    // Wraps the offset hues back into [0, 1].
                    if (hues[i] < 0.0)
                    {
                        hues[i] += 1.0;
                    }
                    if (hues[i] > 1.0)
                    {
                        hues[i] -= 1.0;
                    }
                    if (6.0 * hues[i] < 1.0)
                    {
                        channels[i] = lower + (upper - lower) * hues[i] * 6.0;
                    }
                    else if (2.0 * hues[i] < 1.0)
                    {
                        channels[i] = upper;
                    }
                    else if (3.0 * hues[i] < 2.0)
                    {
                        channels[i] = lower + (upper - lower) * (2.0 / 3.0 - hues[i]) * 6.0;
                    }
                    else
                    {
                        channels[i] = lower;
                    }
                }
                red = channels[0];
                green = channels[1];
                blue = channels[2];
            }
            // Channels are truncated, so 0.999 gives 254, and the three-argument FromArgb makes
            // the result fully opaque whatever the input alpha.
            return Color.FromArgb((int)(255.0 * red), (int)(255.0 * green), (int)(255.0 * blue));
        }

        public static HslColor ToHsl(Color color)
        {
            HslColor hsl = new HslColor();
            // Color.GetHue returns degrees, so dividing by 360 turns 180 into 0.5; GetBrightness
            // and GetSaturation already lie in [0, 1].
            hsl.SetHue(color.GetHue() / 360.0);
            hsl.SetBrightness(color.GetBrightness());
            hsl.SetSaturation(color.GetSaturation());
            return hsl;
        }
    }
}
