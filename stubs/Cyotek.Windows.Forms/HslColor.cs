// Stands in for the colour-picker library that the NuGet registry here does not serve:
// only the members that the editor calls.
using System;
using System.Drawing;

namespace Cyotek.Windows.Forms
{
    public struct HslColor
    {
        readonly double hue;
        readonly double saturation;
        readonly double lightness;

        /// <summary>
        /// Hue in degrees, saturation and lightness from 0 to 1.
        /// </summary>
        public HslColor(double hue, double saturation, double lightness)
        {
            this.hue = hue;
            this.saturation = saturation;
            this.lightness = lightness;
        }

        public Color ToRgbColor()
        {
            var chroma = (1 - Math.Abs(2 * lightness - 1)) * saturation;
            var sector = (hue % 360 + 360) % 360 / 60;
            var second = chroma * (1 - Math.Abs(sector % 2 - 1));
            double r = 0, g = 0, b = 0;
            switch ((int)sector)
            {
                case 0: r = chroma; g = second; break;
                case 1: r = second; g = chroma; break;
                case 2: g = chroma; b = second; break;
                case 3: g = second; b = chroma; break;
                case 4: r = second; b = chroma; break;
                default: r = chroma; b = second; break;
            }
            var m = lightness - chroma / 2;
            return Color.FromArgb(ToByte(r + m), ToByte(g + m), ToByte(b + m));
        }

        static int ToByte(double value) => (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);

        public static implicit operator Color(HslColor color) => color.ToRgbColor();
    }
}
