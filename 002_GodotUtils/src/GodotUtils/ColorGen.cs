/*
 * Builds a list of evenly spaced hues at full saturation and half lightness. Each hue is converted
 * from HSL to RGB by a helper that turns one shifted hue into one color channel.
 */
using Godot;
using System.Collections.Generic;

namespace GodotUtils
{
    public class ColorGen
    {
        public static List<Godot.Color> GetContrastingColors(int count)
        {
            List<Godot.Color> colorList = new();
            float saturation = 1.0f;
            float lightness = 0.5f;

            for (int i = 0; i < count; i++)
            {
                // For count 4 the hues are 0, 0.25, 0.5 and 0.75, so the hue never reaches 1 and
                // the first and last colors differ; a count of zero or less returns an empty list.
                float hue = (float)i / count; // Равномерное распределение по цветовому кругу
                Color color = HSLToRGB(hue, saturation, lightness);
                colorList.Add(color);
            }
            return colorList;
        }

        private static Color HSLToRGB(float h, float s, float l)
        {
            float r, g, b;

            if (s == 0)
            {
                r = g = b = l; // Ахроматический цвет
            }
            else
            {
                // q and p bound the channel range; with s = 1 and l = 0.5 this gives q = 1 and p =
                // 0.
                float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
                float p = 2 * l - q;
                r = HueToRGB(p, q, h + 1.0f / 3);
                g = HueToRGB(p, q, h);
                b = HueToRGB(p, q, h - 1.0f / 3);
            }
            return new Color(r, g, b); // Альфа-канал всегда 1
        }

        private static float HueToRGB(float p, float q, float t)
        {
            // Hues shifted by plus or minus one third are wrapped back into 0..1 before the
            // piecewise ramp is applied.
            if (t < 0)
                t += 1;
            if (t > 1)
                t -= 1;
            if (t < 1f / 6)
                return p + (q - p) * 6 * t;
            if (t < 1f / 2)
                return q;
            if (t < 2f / 3)
                return p + (q - p) * (2f / 3 - t) * 6;
            return p;
        }
    }
}
