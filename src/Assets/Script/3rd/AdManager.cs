/*
 * Wraps the ZeusSDK plugin for ads, purchases and related callbacks in one lazily created
 * singleton. The first read of instance runs Init, which starts the SDK and subscribes the private
 * handlers to ZeusCallback events. Reward-video requests go out through ZeusSDK and come back
 * through OnZeusAdReward, where isSkipLevelReward decides whether the reward notifies the tip
 * dialog or skips the level. Interstitial methods keep per-trigger counters in SaveLoadManager, so
 * spacing survives restarts. Buying the remove-ads product sets the SaveLoadManager no-ads flag,
 * which the interstitial and banner methods check first.
 */
using UnityEngine;
using LitJson;

public class AdManager {
	/// <summary>
	/// Set only by the instance getter; there is no other constructor path that stores it.
	/// </summary>
	private static AdManager _instance;

	/// <summary>
	/// Guard read by Init so listeners are subscribed at most once per instance.
	/// </summary>
	public bool isInited { get; private set; }

	#region setting constant
	public const float INTERSTITIAL_INTERNAL_NO_ACTION = 30f;								//无出招操作间隔时间 单位 秒
	private const float BANNER_INTERNAL = 30;                                               //banner 广告的间隔时间  30秒播放一次

    /// <summary>
    /// Thresholds for the persisted counters in ShowSuccessInterstitial, ShowDefeatInterstitial and
    /// ShowBackMainMenuInterstitial; a value of 1 means every success counts as a turn.
    /// </summary>
    private const int INTERSTITIAL_SUCCESS_INTERNAL = 1;                                    //成功每1关播放一次插屏
    private const int INTERSTITIAL_FAILURE_INTERAL = 3;										//失败每三关播放一次插屏
    private const int INTERSTITIAL_BACK_MAIN_MENU_INTERNAL = 2;                             //返回菜单每2次播放一次插屏

    #region AdsKey

    private const string AD_SPLASH = "splash";                                              //主菜单得奖励
    /// <summary>
    /// AD_BANNER and AD_BACK_MAIN_MENU share the same key string, as do AD_PASS_LEVEL and
    /// NATIVE_AD_SUCCESS, and AD_LEVEL_DEFEAT and NATIVE_AD_DEFEAT, so the SDK receives identical
    /// placement names for each pair.
    /// </summary>
    private const string AD_BANNER = "main";                                                //banner广告
    private const string AD_SWITCH_IN = "switchin";                                         //起始界面切入广告
    private const string AD_CANCEL_PAY = "pay";                                             //取消订阅界面插入广告
    private const string AD_EXIT_GAME = "exit";                                             //退出游戏时插屏广告
    
	private const string AD_PASS_LEVEL = "success";                                         //过关后加载广告
    private const string AD_LEVEL_DEFEAT = "failed";                                        //连续失败三次播放插屏
    private const string AD_NO_ACTION = "noaction";                                         //连续三次没有出招操作插屏
    private const string AD_BACK_MAIN_MENU = "main";                                        //从游戏返回主菜单出现插屏
    public const string AD_REVIVE = "free";                                                //死亡后复活准备下一轮时播放的视频广告
    public const string NATIVE_AD_DEFEAT = "failed";                                        //死亡后复活播放的原生广告
    public const string NATIVE_AD_SUCCESS = "success";                                      //过关原生广告

    #endregion
    #endregion
    public bool hasRewardVideo {
        get {
            // The SDK answers with an int; any nonzero value is taken as a ready video.
            return ZeusSDK.hasAwardVideoAD(AD_REVIVE) != 0;
        }
    }

	/// <summary>
	/// Reading this property consumes a revive: when the stored count is above zero it returns
	/// true, writes back count - 1 and saves, so read it once per revive attempt.
	/// </summary>
	public bool hasReviveTime {
		get {
			int count = PlayerPrefs.GetInt ("revive_count", 0);
			bool result = count > 0;
			if (count > 0) {
				// Clamp keeps the stored value in 0..10000, e.g. 1 becomes 0 and 0 is never
				// written back.
				count = Mathf.Clamp (count - 1, 0, 10000);
				PlayerPrefs.SetInt ("revive_count", count);
				PlayerPrefs.Save ();
			}

			return result;
		}
	}


	public static AdManager instance {
		get {
			if (_instance == null) {
				_instance = new AdManager ();
				// Init runs before the instance is returned, so every caller sees the SDK started
				// and the callbacks subscribed.
				_instance.Init ();
			}

			return _instance;
		}

	}


	public void Init () {
		if (isInited) {
			return;
		}

		// Flagged before SDK setup so a second Init call returns without adding each listener a
		// second time.
		isInited = true;

		ZeusSDK.Init ();

		// Subscribed after ZeusSDK.Init; each handler below receives the raw callback string.
		ZeusCallback.Instance.onZeusInited.AddListener (OnZeusAdInited);
        ZeusCallback.Instance.onAresAdReward.AddListener(OnZeusAdReward);
		ZeusCallback.Instance.onAresPaySdkInited.AddListener(OnZeusPaySdkInited);
		ZeusCallback.Instance.onAresPay.AddListener(OnZeusPay);
		ZeusCallback.Instance.onAresCheckPay.AddListener(OnZeusCheckPay);
		ZeusCallback.Instance.onPlayerGotoMarket.AddListener(OnPlayerGotoMarket);
		ZeusCallback.Instance.onPlayerUsedCDKey.AddListener(OnPlayerUsedCDKey);

		ZeusCallback.Instance.onAresAdClosed.AddListener (OnZeusAdClosed);
		ZeusCallback.Instance.onAresAdOpened.AddListener (OnZeusAdOpened);
    }

    #region RewardVideoAd
    public void showRewardVideo() {
		// Offline: shows the no-internet message unless a UI_More view is already open, and
		// requests no video.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			if (!UIManager.ins.HasOpened<UI_More>()) {
				UIManager.ins.Open<UI_More>(Localization.Instance.Get("internet.not_reachable"));
			}
			return;
		}

        // With the reward-ads switch off, the reward is granted at once by calling OnZeusAdReward
        // directly, as if a video had finished.
        if (ZeusSDK.switchState(ZeusSDK.SWITCH_REWARD_ADS))
        {
            if (ZeusSDK.includeAD() && hasRewardVideo)
            {
                ZeusSDK.openAwardVideoAD(AD_REVIVE);
            }
            else
            {
                // Ads enabled but no video ready: only a loading message is shown and no reward is
                // given.
                UIManager.ins.Open<UI_More>(Localization.Instance.Get("loading_ads"));
            }
        }
        else
        {
            OnZeusAdReward(AD_REVIVE);
        }
	}



	public void skipLevelVideo () {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			if (!UIManager.ins.HasOpened<UI_More>()) {
				UIManager.ins.Open<UI_More>(Localization.Instance.Get("internet.not_reachable"));
			}
			return;
		}

        if (ZeusSDK.switchState(ZeusSDK.SWITCH_REWARD_ADS))
        {
            if (ZeusSDK.includeAD() && hasRewardVideo)
            {
                // Set before opening the video so the AD_REVIVE reward that follows is routed to
                // SkipLevel instead of the revive tip.
                isSkipLevelReward = true;
                ZeusSDK.openAwardVideoAD(AD_REVIVE);
            }
            else
            {
                UIManager.ins.Open<UI_More>(Localization.Instance.Get("loading_ads"));
            }
        }
        else { isSkipLevelReward = true; OnZeusAdReward(AD_REVIVE); }
	}

	private void OnZeusPaySdkInited (string result) {
		if (!string.IsNullOrEmpty (result)) {
			// Callback text is FMsg JSON; here errcode 1 means success, while OnZeusAdInited
			// treats anything but 0 as failure.
			FMsg msg = JsonMapper.ToObject<FMsg> (result);
			if (msg.errcode == 1) {
				bool hasReward = hasRewardVideo;

				bool hasNativeSuccessAds = ZeusSDK.hasNativeAd (NATIVE_AD_SUCCESS);
				bool hasNativeFailureAds = ZeusSDK.hasNativeAd (NATIVE_AD_DEFEAT);
			} else {
				UnityEngine.Debug.LogError ("pay sdk inited failure with " + msg.errmsg);
			}
		}
	}

	private void OnZeusPay (string result) {
		if (!string.IsNullOrEmpty (result)) {
			FMsg msg = JsonMapper.ToObject<FMsg> (result);
			
			// Errcode 10 is the purchase case handled here; errmsg then holds FPay JSON.
			if (msg.errcode == 10) {
				ZeusSDK.FPay payInfo = JsonMapper.ToObject<ZeusSDK.FPay> (msg.errmsg);
				if (payInfo != null) {
					Debug.Log ("player purchased " + msg.errmsg);

					GameConfig.EProduct type = GameConfig.EProduct.max;
					// GetProduct resolves the product id and reports its kind through type;
					// EProduct.max means no kind was matched.
					ZeusSDK.FProduct product = GameConfig.GetProduct (payInfo.productId, out type);
					if (product != null) {
						if (type != GameConfig.EProduct.max) {
							//移除广告
							if (type == GameConfig.EProduct.removeAd) {
								// Persists the no-ads flag first, so later Show* calls return
								// early, then reports the purchase.
								SaveLoadManager.setNoAds(1);
								Submit.SubmitPay(product);
								Submit.RemoveAds();
							}
						}
					}
				}
			}
		}
        // Cleared for every result, including empty or failed ones.
        ZeusSDK.isPurchasing = false;

    }

	private void OnZeusCheckPay (string result) {
        // Cleared before parsing, so it is reset even when result is empty.
        ZeusSDK.isPurchasing = false;
        if (!string.IsNullOrEmpty (result)) {
			FMsg msg = JsonMapper.ToObject<FMsg> (result);
			
			ZeusSDK.PaySdkErrorCode code = (ZeusSDK.PaySdkErrorCode)msg.errcode;

			if (code == ZeusSDK.PaySdkErrorCode.pay_success) {
				Debug.Log("checked product " + msg.errmsg);
			}
		}
	}

	private void OnPlayerGotoMarket (string result) {
		// Cleared on return from the market whatever the result string holds.
		ZeusSDK.isGotoMarket = false;
	}

	private void OnPlayerUsedCDKey (string result) {
		if (!string.IsNullOrEmpty (result)) {
			FMsg msg = JsonMapper.ToObject<FMsg> (result);

			// Errcode 0 is success for CD keys; errmsg carries the product JSON handed to
			// GetProduct.
			if (msg.errcode == 0) {
				string buyProductJson = msg.errmsg;

				GameConfig.EProduct type = GameConfig.EProduct.max;
				GameConfig.GetProduct (buyProductJson, out type);

				Debug.Log("checked product " + msg.errmsg);
			}
		}
	}
		private void OnZeusAdInited (string result) {
		if (!string.IsNullOrEmpty (result)) {
			FMsg msg = JsonMapper.ToObject<FMsg> (result);
			// Only failures are logged; success needs no action here.
			if (msg.errcode != 0) {
				UnityEngine.Debug.LogError ("ad sdk inited failure with " + msg.errmsg);
			}
		}
	}

	/// <summary>
	/// 在splash首次出现的时刻提前加载激励视频等广告
	/// </summary>
	public void PreInitialAds() {
		// Starts the ad cycle once per AdManager lifetime, and only after GameManager.Instance
		// exists; until then each call tries again.
		if (GameManager.Instance != null && !bHasStartAdsCycle) {
			bHasStartAdsCycle = true;
			GameManager.Instance.ShowAdsCycle ();
		}
		// Availability is polled only while the cached flag is false; once true it stays cached.
		if (!bHasSuccessNative) {
          bHasSuccessNative =  ZeusSDK.hasNativeAd(NATIVE_AD_SUCCESS);
		}
		if (!bHasDefeatNative) {
           bHasDefeatNative =  ZeusSDK.hasNativeAd(NATIVE_AD_DEFEAT);
		}
		bool bReward = hasRewardVideo;
	}

	private void OnZeusAdClosed (string result) { Debug.Log ("On ad closed with event type = " + result); }

	private void OnZeusAdOpened (string result) {
        Debug.LogWarningFormat("zeus opened {0}", result);
    }

	private void OnZeusAdReward (string result) {
		if (!string.IsNullOrEmpty (result)) {
			Debug.LogWarningFormat ("On zeus ad reaward with event type:: {0}", result);
			
			// Only AD_REVIVE rewards are acted on; other types are only logged.
			if (result.Equals (AD_REVIVE)) {
				if (!isSkipLevelReward) {
					if (UIManager.ins.HasOpened<UI_GeneralTip> ()) {
						UIManager.ins.GetView<UI_GeneralTip> ().NtfShowTip ();
					}
				} else {
					// The flag is cleared before SkipLevel, so a later reward goes back to the
					// revive path.
					isSkipLevelReward = false;
					GameManager.Instance.SkipLevel ();
				}
			}
		}
	}
    #endregion

    #region InterstitialAd
    /// <summary>
    /// 播放闯关成功插屏广告
    /// </summary>
    public void ShowSuccessInterstitial() {
        //移除广告
        if(SaveLoadManager.hasNoAds()) {
            return;
        }
		// Example with the threshold of 1: a stored 0 becomes 1, reaches the threshold, is saved
		// back as 0 and the ad opens. If includeAD is false, nothing is saved and the stored value
		// stays the same.
		int count = SaveLoadManager.getLvlSuccessCount ();
		count++;
		if (count >= INTERSTITIAL_SUCCESS_INTERNAL) {
			if (ZeusSDK.includeAD()) {
				count -= INTERSTITIAL_SUCCESS_INTERNAL;
				SaveLoadManager.setLvlSuccessCount (count);
                Submit.SubmitSuccessInterstitial();
                ZeusSDK.openInterstitialAD(AD_PASS_LEVEL);

            }
            else { Debug.Log("Can not play success interstitial ad"); }
        } else {
			SaveLoadManager.setLvlSuccessCount (count);
        }
        Debug.Log("success " + count);
    }
    /// <summary>
    /// 播放失败显示失败详情状态在显示插屏广告 count = 3
    /// </summary>
    public void ShowDefeatInterstitial() {
        //移除广告
        if(SaveLoadManager.hasNoAds()) { return; }
		int count = SaveLoadManager.getLvlFailureCount ();
		count++;
		// Example: stored 0 and then 1 are saved as 1 and 2; the third defeat makes 3, which is
		// saved as 0 and shows the ad. Without ads, 2 stays stored, so every later defeat tries
		// again.
		if (count >= INTERSTITIAL_FAILURE_INTERAL) {
			if (ZeusSDK.includeAD()) {
				count -= INTERSTITIAL_FAILURE_INTERAL;
				SaveLoadManager.setLvlFailureCount (count);
				Submit.SubmitFailInterstitial ();
				ZeusSDK.showIntersitialVideoAD(AD_LEVEL_DEFEAT);
			}
            else { Debug.Log("Can not play success interstitial ad"); }
        } else {
			SaveLoadManager.setLvlFailureCount(count);
		}
        Debug.Log("failure count " + count);

    }
    /// <summary>
    /// 没有操作超过一定时间出现插屏
    /// </summary>
    public void ShowNoActionInterstitial() {
        //移除广告
        if (SaveLoadManager.hasNoAds()) {
			return;
		}
        // No counter here: every call shows an ad while ads are allowed.
        if (ZeusSDK.includeAD()) {
            Submit.SubmitNoAction();
			ZeusSDK.showIntersitialVideoAD(AD_NO_ACTION);
		} else {
			Debug.Log ("Can not play no action interstitial ad");
		}
	}

    /// <summary>
    /// 从游戏返回主菜单每2次弹一次插屏
    /// </summary>
    public void ShowBackMainMenuInterstitial() {
       //移除广告
       if(SaveLoadManager.hasNoAds()) { return; }
		int count = SaveLoadManager.getBackMainMenuCount ();
		count++;
		if (count >= INTERSTITIAL_BACK_MAIN_MENU_INTERNAL) {
			// Unlike the success and defeat paths, the counter is reset before the includeAD
			// check, so the turn is used up even when no ad can play.
			count -= INTERSTITIAL_BACK_MAIN_MENU_INTERNAL;
			SaveLoadManager.setBackMainMenuCount (count);
			if (ZeusSDK.includeAD()) {
				ZeusSDK.showIntersitialVideoAD(AD_BACK_MAIN_MENU);
			}
            else { Debug.Log("Can not play success interstitial ad"); }
        } else {
			SaveLoadManager.setBackMainMenuCount (count);
		}
        Debug.Log("back count " + count);
    }

    #endregion

    #region BannerAD
    /// <summary>
    /// 加载显示banner广告
    /// </summary>
    public void ShowBanner() {
        //移除广告
        if(SaveLoadManager.hasNoAds()) {
            return;
        }
        if (ZeusSDK.includeAD()) {
            
            Submit.SubmitBanner();
             // Requested on every call; there is no interval check in this method.
             ZeusSDK.showBannerAd(AD_BANNER, true);
        }
    }

    #endregion
    #region NativeAd

    /// <summary>
    /// 加载显示原生广告
    /// </summary>
    public void ShowDefeatNativeAd(int x, int y, int width, int height) {
        Debug.LogFormat("show native ad:x={0} y={1} width={2} height={3}",x,y,width,height);
        // The size is set even on the call that only refreshes availability and returns.
        ZeusSDK.setNativeAdSize(width, height);
       
        // While not yet cached as available, the call only refreshes the flag and shows nothing; a
        // later call shows the ad.
        if(!bHasDefeatNative) {
            bHasDefeatNative =  ZeusSDK.hasNativeAd(NATIVE_AD_DEFEAT);
            return;
        }

        if (ZeusSDK.includeAD() && bHasDefeatNative) {
            Submit.SubmitNative();
            ZeusSDK.showNativeAd(NATIVE_AD_DEFEAT, x, y, width, height);
        }
    }

        /// <summary>
    /// 加载显示原生广告
    /// </summary>
    public void ShowSuccessNativeAd(int x, int y, int width, int height) {
        Debug.LogFormat("show native ad:x={0} y={1} width={2} height={3}",x,y,width,height);
        ZeusSDK.setNativeAdSize(width, height);
       
        if(!bHasSuccessNative) {
            bHasSuccessNative =  ZeusSDK.hasNativeAd(NATIVE_AD_SUCCESS);
            return;
        }

        if (ZeusSDK.includeAD() && bHasSuccessNative) {
            Submit.SubmitNative();
            ZeusSDK.showNativeAd(NATIVE_AD_SUCCESS, x, y, width, height);
        }
    }

    /// <summary>
    /// 隐藏原生广告
    /// </summary>
    public void HideNativeAd() {
        if (ZeusSDK.includeAD()) {
            // Hides only if some native ad was ever reported available.
            if(bHasDefeatNative || bHasSuccessNative)
                ZeusSDK.hideNativeAd();
        }
    }
    #endregion
    /// <summary>
    /// Cached native-ad availability, set by PreInitialAds and the Show*NativeAd methods; nothing
    /// in this class sets these back to false.
    /// </summary>
    bool bHasDefeatNative;
    bool bHasSuccessNative;

    /// <summary>
    /// When true, the next AD_REVIVE reward triggers SkipLevel instead of the revive tip.
    /// </summary>
    bool isSkipLevelReward;

    /// <summary>
    /// Makes the ShowAdsCycle call in PreInitialAds happen once.
    /// </summary>
    bool bHasStartAdsCycle;
}
