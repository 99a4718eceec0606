/*
 * Keeps the purchasable and reward products in a static table keyed by EProduct. Launch fills the
 * table once at startup through InitProducts, and callers look products up by enum or by product
 * id text. Also carries shared constants: ad event type names and the number of levels unlocked on
 * a fresh save.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using static ZeusSDK;

public class GameConfig
    {
        private static Dictionary<EProduct, FProduct> m_Products = new Dictionary<EProduct, FProduct>();


        public static FProduct GetProduct(EProduct product)
        {
            FProduct temp = null;
            m_Products.TryGetValue(product, out temp);
            return temp;
        }

        /// <summary>
        /// Must run only once per process, because Dictionary.Add throws ArgumentException for a
        /// key already present.
        /// </summary>
        public static void InitProducts()
        {
            if (m_Products == null)
            {
                m_Products = new Dictionary<EProduct, FProduct>();
            }
            // Each product id is the enum's numeric value as text, so removeAd gets "1" and
            // videoAward gets "3".
            m_Products.Add(EProduct.removeAd, new FProduct(((int)EProduct.removeAd).ToString(), "移除广告", "花费6块钱永久去除广告！", 6, 1));
            m_Products.Add(EProduct.videoAward, new FProduct(((int)EProduct.videoAward).ToString(), "继续游戏", "赚取10颗金币！", 0, 10));
            m_Products.Add(EProduct.useCDKey, new FProduct(((int)EProduct.useCDKey).ToString(), "继续游戏5次", "奖励10颗金币！", 0, 10));
            m_Products.Add(EProduct.intersititalAward, new FProduct(((int)EProduct.intersititalAward).ToString(), "插播广告奖励", "累计观看插播广告10次获得复活机会1次！", 0, 1));
            m_Products.Add(EProduct.fiveStars, new FProduct(((int)EProduct.fiveStars).ToString(), "五星好评奖励", "奖励10颗金币！", 0, 10));
            m_Products.Add(EProduct.clickIntersititalAward, new FProduct(((int)EProduct.clickIntersititalAward).ToString(), "点击插屏广告奖励", "奖励10颗金币!", 0, 10));
        }


        public enum EProduct
        {
            removeAd = 1,

            useCDKey = 2,

            videoAward = 3,

            intersititalAward = 4,

            fiveStars = 5,

            clickIntersititalAward = 6,

            max = 7
        }


        /// <summary>
        /// Searches the table linearly by id. With no match it returns null and sets productType to
        /// EProduct.max. Example: "4" yields the intersititalAward entry.
        /// </summary>
        public static FProduct GetProduct(string productId, out EProduct productType)
        {
            productType = EProduct.max;
            foreach (KeyValuePair<EProduct, FProduct> temp in m_Products)
            {
                if (temp.Value.productId.Equals(productId))
                {
                    productType = temp.Key;
                    return temp.Value;
                }
            }
            return null;
        }


        public const string ZEUS_EVENT_TYPE_VIDEO = "video";

        public const string ZEUS_EVENT_TYPE_INTER = "intertitial";

        /// <summary>
        /// SaveLoadManager unlocks level ids 1 through this value when no saved state exists.
        /// </summary>
        public const int OPENED_LEVELS_MAX = 4;
    }
