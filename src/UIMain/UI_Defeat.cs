/*
 * Defeat popup. OnOpen finds the retry and give-up buttons under "root", wires them, adds them to
 * m_Btns, and shows a native ad over a placeholder image when the SDK reports one is available.
 * Retry hides the ad, continues the level and raises RestartGame. Give-up shows an interstitial
 * and returns to level selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Defeat : UI_Base {
    private FText m_Content;
    public GameObject txt_Ad;
    public GameObject txt_cost;

    private RectTransform nativeAdsRect;

    // Use this for initialization
    protected override void Start() {
        base.Start();
    }

    public override void OnOpen(object param = null) {
        base.OnOpen(param);

        var root = transform.Find("root");

        // Without a "root" child, nothing is wired and no ad is shown.
        if (root == null)
            return;

        var button = root.Find("btns/btn_sure").GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(OnClickRetryBtn);
            m_Btns.Add(button);

            // The ad and cost labels are hidden only when the retry button is found.
            txt_Ad.SetActive(false);
            txt_cost.SetActive(false);
        }

        button = root.Find("btns/btn_cancel").GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(OnClickGiveUpBtn);
            m_Btns.Add(button);
        }

        nativeAdsRect = transform.Find("root/txt_content/Image").GetComponent<RectTransform>();
        if (ZeusSDK.includeAD() && ZeusSDK.hasNativeAd(AdManager.NATIVE_AD_DEFEAT)) {
            nativeAdsRect.gameObject.SetActive(true);

            Rect rect;
            // The ad is requested only when a screen rectangle is obtained. Its float values are
            // truncated to ints, so x = 12.9 becomes 12.
            if (nativeAdsRect.GetScreenPosition(out rect)) {
                AdManager.instance.ShowDefeatNativeAd((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
            }
        }
    }

    public override void OnClose() {
        base.OnClose();
    }

    private void OnClickRetryBtn() {
        AdManager.instance.HideNativeAd();
        Submit.ContinueLevel();
        SoundManager.PlayClickSound();

        // The panel is closed before RestartGame is dispatched, so listeners run with this popup
        // already closed.
        UIManager.ins.Close<UI_Defeat>();
        GameEvent.Dispatch(eEventName.RestartGame);
        return;
    }

    private void OnClickGiveUpBtn() {
        AdManager.instance.ShowBackMainMenuInterstitial();
        SoundManager.PlayClickSound();
        UIManager.ins.Close<UI_Defeat>();
        GameManager.Instance.SelectLevel();
        // The native ad is hidden last, after the level selection call.
        AdManager.instance.HideNativeAd();
    }
}
