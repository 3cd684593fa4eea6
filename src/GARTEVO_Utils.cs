/*
 * Static colour and random helpers: brightness adjustment, random booleans, random fully saturated
 * hues, and conversion between RGB and HSV with hue in degrees.
 */
using System;
using UnityEngine;

public class GARTEVO_Utils : MonoBehaviour {
    public static Color ChangeColorBrightness(Color color, float correctionFactor) {
        // ? correctionFactor is between -1 and 1
        
        float red = color.r;
        float green = color.g;
        float blue = color.b;

        if (correctionFactor < 0) {
            // A negative factor scales toward black; e.g. -0.25 multiplies each channel by 0.75.
            correctionFactor = 1 + correctionFactor;
            red *= correctionFactor;
            green *= correctionFactor;
            blue *= correctionFactor;
        }
        else {
            // A positive factor moves each channel toward 1 by that fraction; e.g. factor 0.5 on
            // channel 0.5 gives 0.75.
            red = (1 - red) * correctionFactor + red;
            green = (1 - green) * correctionFactor + green;
            blue = (1 - blue) * correctionFactor + blue;
        }

        return new Color(red, green, blue, color.a);
    }

    public static bool RandomBoolean() {
        return UnityEngine.Random.value >= 0.5f;
    }

    public static bool RandomBooleanWithProbPercent(int probability) {
        // Integer Range excludes 101, so draws are 0 to 100; probability 0 still succeeds when 0
        // is drawn, and 100 always succeeds.
        return UnityEngine.Random.Range(0, 101) <= probability;
    }

    public static Color RandomColor() {
        // Integer hue 0 to 359 at full saturation and value.
        return ColorFromHSV(UnityEngine.Random.Range(0, 360), 1.0f, 1.0f);
    }

    public static Color RandomDarkerColor() {
        // Same hues at half value, giving darker colours.
        return ColorFromHSV(UnityEngine.Random.Range(0, 360), 1.0f, 0.5f);
    }

    public static Color ColorFromHSV(float h, float s, float v, float a=1.0f) {
        if(s == 0) {
            return new Color(v, v, v, a);
        }

        // Hue splits into six 60-degree sectors i and a fraction f within one; e.g. h 90 gives i
        // 1, f 0.5, and with s and v 1 the result is (0.5, 1, 0).
        float hh = h / 60;
        int i = (int)hh;

        float f = hh - i;
        float p = v * (1.0f - s);
        float q = v * (1.0f - s * f);
        float t = v * (1.0f - s * (1.0f - f));

        // ? Default Initialisation (it is needed because "color.a" set the opacity)
        Color color = new Color(0, 0, 0, a);

        switch(i) {
            case 0:
                color.r = v;
                color.g = t;
                color.b = p;
                break;
            case 1:
                color.r = q;
                color.g = v;
                color.b = p;
                break;
            case 2:
                color.r = p;
                color.g = v;
                color.b = t;
                break;
            case 3:
                color.r = p;
                color.g = q;
                color.b = v;
                break;
            case 4:
                color.r = t;
                color.g = p;
                color.b = v;
                break;
            // Any i other than 0 to 4 lands here, not only 5.
            default:        // [case 5]
                color.r = v;
                color.g = p;
                color.b = q;
                break;
        }

        return color;
    }

    public static void ColorToHSV(Color color, out float h, out float s, out float v) {
        float min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
        float hsv_v = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
        float delta = hsv_v - min;
        v = hsv_v;
        
        // Black has no saturation or hue; -1 marks the hue as undefined.
        if(Mathf.Approximately(hsv_v, 0)) {
            s = 0;
            h = -1;
            return;
        } else {
            s = delta / hsv_v;
        }

        // Greys, with all channels equal, also report saturation 0 and hue -1.
        if(Mathf.Approximately(min, hsv_v)) {
            v = hsv_v;
            s = 0;
            h = -1;
            return;
        }
        // The channel holding the maximum picks the sector base; e.g. (1, 0.5, 0) has max r and
        // delta 1, so h is 0.5, then 30 degrees.
        if(color.r == hsv_v) {
            h = (color.g - color.b) / delta;
        } else if (color.g == hsv_v) {
            h = 2 + (color.b - color.r) / delta;
        } else {
            h = 4 + (color.r - color.g) / delta;
        }

        h = h * 60;
        // Red-max colours with blue above green give a negative hue, wrapped into 0 to 360.
        if(h < 0) {
            h = h + 360;
        }
    }
}
