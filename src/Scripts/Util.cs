/*
 * Static helpers for UI hit tests. One checks whether two elements' world-space bounding boxes
 * overlap. The other checks whether a point in the parent's space lies in an element's box built
 * from its anchored position and size. The class also holds the shared isDistribution switch.
 */
using UnityEngine;

public class Util
{
    // 发布版本不输出日志
    public static bool isDistribution = false;

    /// <summary>
    /// 两个界面在世界坐标中是否重叠
    /// </summary>
    public static bool RectOverlaps(RectTransform a, RectTransform b, bool allowInverse = false)
    {
        return WorldRect(a).Overlaps(WorldRect(b), allowInverse);
    }

    /// <summary>
    /// 点（父节点坐标）是否在界面范围内
    /// </summary>
    public static bool RectOverlaps(RectTransform box, Vector2 point)
    {
        // Takes anchoredPosition as the box centre. Position (100, 50) and size (40, 20) give min
        // (80, 40), so the box spans x 80..120 and y 40..60, with the upper edges excluded.
        Vector2 min = box.anchoredPosition - box.sizeDelta / 2;
        return new Rect(min.x, min.y, box.sizeDelta.x, box.sizeDelta.y).Contains(point);
    }

    static Rect WorldRect(RectTransform rect)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        // Corners 0 and 2 are opposite ones, and Min and Max keep width and height non-negative
        // even for a mirrored element.
        float xMin = Mathf.Min(corners[0].x, corners[2].x), xMax = Mathf.Max(corners[0].x, corners[2].x);
        float yMin = Mathf.Min(corners[0].y, corners[2].y), yMax = Mathf.Max(corners[0].y, corners[2].y);
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }
}
