/*
 * Packs up to four values in the 0 to 1 range into one integer, which is returned as a float, and
 * counts how many corners of a RectTransform project inside the screen rectangle. The Packer
 * overloads clamp each input, quantize it, and shift it into its own bit field. The
 * RendererExtensions visibility tests both call CountCornersVisibleFrom and compare its count of 0
 * to 4.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Packer
{
    /// <summary>
    /// 4次元ベクトルを 21 bit の float に変換する
    /// </summary>
    /// <param name="x">[0 ～ 1]</param>
    /// <param name="y">[0 ～ 1]</param>
    /// <param name="z">[0 ～ 1]</param>
    /// <param name="w">[0 ～ 1]</param>
    public static float ToFloat(float x, float y, float z, float w)
    {
        // Each component is clamped to 0..1 before quantizing, so out-of-range inputs saturate
        // instead of spilling into a neighbouring field.
        x = (x < 0) ? 0 : ((1 < x) ? 1 : x);
        y = (y < 0) ? 0 : ((1 < y) ? 1 : y);
        z = (z < 0) ? 0 : ((1 < z) ? 1 : z);
        w = (w < 0) ? 0 : ((1 < w) ? 1 : w);
        // Each component gets 6 bits (0 to 63), with w in bits 18 to 23: x = 0.5 gives floor(31.5)
        // = 31, x = 1 gives 63.
        return Mathf.FloorToInt(w * 0x3F) << 18 | Mathf.FloorToInt(z * 0x3F) << 12 | Mathf.FloorToInt(y * 0x3F) << 6 | Mathf.FloorToInt(x * 0x3F);
    }
    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    /// <summary>
    /// 3次元ベクトルを 24 bit の float に変換する
    /// </summary>
    /// <param name="x">[0 ～ 1]</param>
    /// <param name="y">[0 ～ 1]</param>
    /// <param name="z">[0 ～ 1]</param>
    public static float ToFloat(float x, float y, float z)
    {
        x = (x < 0) ? 0 : ((1 < x) ? 1 : x);
        y = (y < 0) ? 0 : ((1 < y) ? 1 : y);
        z = (z < 0) ? 0 : ((1 < z) ? 1 : z);
        // Each component gets 8 bits, with z in bits 16 to 23. The result stays below 2^24, so the
        // conversion to float is exact.
        return Mathf.FloorToInt(z * 0xFF) << 16 | Mathf.FloorToInt(y * 0xFF) << 8 | Mathf.FloorToInt(x * 0xFF);
    }

    public static float ToFloat(float x, float y)
    {
        x = (x < 0) ? 0 : ((1 < x) ? 1 : x);
        y = (y < 0) ? 0 : ((1 < y) ? 1 : y);
        // Each component gets 12 bits (0 to 4095): y = 1 gives 4095 << 12.
        return Mathf.FloorToInt(y * 0xFFF) << 12 | Mathf.FloorToInt(x * 0xFFF);
    }
}

public static class RendererExtensions
{
    public static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); //スクリーン空間 -> = camera.pixelRect

        Vector3[] objectCorners = new Vector3[4];
        // GetWorldCorners fills exactly four entries, so the array must hold four.
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner;
        for (var i = 0; i < objectCorners.Length; i++)
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]);

            // A rect larger than the screen with no corner inside returns 0 here.
            if (screenBounds.Contains(tempScreenSpaceCorner))
            {
                visibleCorners++;
            }
        }

        return visibleCorners;
    }

    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4; //4 corners = fully visible
    }

    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0;
    }
}
