/*
 * Scrolls a background list upward every frame and, once the list's first child has moved fully
 * above the screen, moves that child to the end and shifts the list back down by 1280, so the
 * backgrounds loop forever. The 1280-unit figure is used both as the reference screen height for
 * scaling and as the shift applied on each wrap.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UI_BGScroll : MonoBehaviour {
    public float speed = 50f;

    public RectTransform list;
    private float scale_y = 1;
    private Vector2 initialPos = Vector2.zero;
    // Use this for initialization
    void Start () {
        // Converts the 1280 reference height to the real screen, so 1280 * scale_y equals
        // Screen.height; for example, a 1920-pixel-high screen gives 1.5.
        scale_y = Screen.height / 1280f;
        initialPos = list.anchoredPosition;

        list.anchoredPosition = initialPos;
    }
	
	// Update is called once per frame
	void Update () {
		if(list != null) {
            // Only y advances; x is forced to 0. At speed 50 and 60 fps, each frame adds about
            // 0.83 units.
            list.anchoredPosition = new Vector2(0, Time.deltaTime * speed + list.anchoredPosition.y);

            // Only the first sibling is checked, because it is the one that leaves the screen
            // first; after it wraps, the next child becomes first.
            RectTransform bg = list.transform.GetChild(0) as RectTransform;
            if (bg) {
                Vector3[] img = new Vector3[4];
                bg.GetWorldCorners(img);

                if (!IsInViewport(img)) {
                    //如果当前背景播放完毕，则把移至底部，并继续播放，循环播放背景
                    bg.transform.SetAsLastSibling();
                    // Moving the child to the end and pulling the list down by 1280 happen
                    // together, so the remaining children keep their visible positions.
                    list.anchoredPosition = new Vector2(0, list.anchoredPosition.y - 1280);
                }
            }
		}
    }

    /// <summary>
    /// 判断是否位于屏幕中
    /// </summary>
    /// <param name="corners">图片四角坐标值</param>
    private bool IsInViewport(Vector3[] corners) {
        if (corners.Length == 0) return false;

        // Index 3 of GetWorldCorners is the bottom-right corner. The image counts as visible while
        // its bottom edge is at or below the screen top; for example, on a 1920-high screen it
        // wraps once that edge passes y = 1920.
        return corners[3].y <= 1280 * scale_y;
    }
}
