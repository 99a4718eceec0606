/*
 * Extension helpers for transforms. GetScreenPosition turns a RectTransform's world corners into a
 * top-left-origin rectangle scaled by Launch.scale_x and scale_y. SafeSetScale ignores a null
 * transform.
 */
using UnityEngine;

public static class ExtendsMethod {
    /// <summary>
    /// 获得界面在屏幕上占据的范围（左上角到右下角）
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static bool GetScreenPosition(this RectTransform trans, out Rect rect) {
        // Rect stays all zero when false is returned for a null transform.
        rect = new Rect(0, 0, 0, 0);
        if (null == trans)
            return false;

        //UI控件的四个角的屏幕坐标
        var corners = new Vector3[4];
        trans.GetWorldCorners(corners);

        //计算左上角和右下角的屏幕坐标
        var pmin = corners[1];
        var pmax = corners[3];

        RenderMode r_mode = trans.GetComponentInParent<Canvas>().renderMode;

        float s_x, s_y, width, height;

        s_x = Launch.scale_x;
        s_y = Launch.scale_y;

        float x, y;
        x = pmin.x * s_x;
        // Flips y to top-origin. Example: Screen.height 1080, top-left (100,800), bottom-right
        // (300,600), scales 1 give x 100, y 280, width 200, height 200.
        y = (Screen.height - pmin.y) * s_y;

        width = (pmax.x - pmin.x) * s_x;
        height = (pmin.y - pmax.y) * s_y;

        rect = new Rect(x, y, width, height);
        return true;
    }

    public static void SafeSetScale(this Transform trans, Vector3 scale) {
        if (trans == null) { return; }
        trans.localScale = scale;
    }
}
