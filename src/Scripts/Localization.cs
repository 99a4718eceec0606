/*
 * Loads a tab-separated string table into a lazily created singleton and returns the text for
 * PlayerInfo's current language. Each row holds a key with Simplified Chinese, Traditional Chinese
 * and English columns. Init or the first Instance access loads the table through ResourcesManager.
 * Reload clears and refills it in place, and OnDestroy drops both the table and the singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class Localization
    {
        private Dictionary<string, FLanguage> localize = null;

        private class FLanguage
        {
            public string Chs;
            public string Cht;
            public string En;
        }
        private static Localization _ins = null;

        public static Localization Instance
        {
            get
            {
                if (_ins == null)
                {
                    _ins = new Localization();
                }
                return _ins;
            }
        }

        public Localization()
        {
            if (localize != null)
            {
                return;
            }
            Load();
        }

        public void Load()
        {
            TextAsset textAsset = null;
            if (ResourcesManager.Instance != null)
            {
                textAsset = ResourcesManager.Instance.Load<TextAsset>(ConStr.Language_Path);
            }
            if (textAsset == null)
            {
                Debug.LogError(string.Format("[Localization]:Load localize file error, non-existent path = {0}", ConStr.Language_Path));
                return;
            }
            if (localize == null)
            {
                localize = new Dictionary<string, FLanguage>();
            }
            string[] result = textAsset.text.Split('\n');
            // Starts at index 1, skipping the single header row. Rows with an empty key are
            // ignored, and a repeated key keeps its first row.
            for (int i = 1; i < result.Length; i++)
            {
                // 解析value
                string[] values = result[i].Split('\t');

                if (values.Length == 0 || string.IsNullOrEmpty(values[0]))
                {
                    continue;
                }
                if (localize.ContainsKey(values[0]))
                {
                    Debug.LogError(string.Format("[Localization]:localize file has alike key = {0}", values[0]));
                    continue;
                }
                FLanguage language = new FLanguage();
                // Missing trailing columns become empty strings, so a row with only a key and a
                // Chs value yields empty Cht and En.
                language.Chs = values.Length > 1 ? values[1] : "";
                language.Cht = values.Length > 2 ? values[2] : "";
                language.En = values.Length > 3 ? values[3] : "";
                localize[values[0]] = language;
            }

        }

        public static void Init()
        {
            if (_ins == null)
            {
                _ins = new Localization();
            }
        }


        /// <summary>
        /// With no singleton this just creates one. Otherwise it reuses the same instance, so code
        /// already holding Instance sees the new texts.
        /// </summary>
        public static void Reload()
        {
            if (_ins == null)
            {
                Init();
                return;
            }
            if (_ins.localize != null)
                _ins.localize.Clear();
            _ins.Load();
        }

        /// <summary>
        /// Returns an empty string when the table is not loaded, the key is unknown, or the
        /// player's language is none of the three handled cases.
        /// </summary>
        public string Get(string key)
        {
            FLanguage temp = null;
            if (localize == null) return "";
            localize.TryGetValue(key, out temp);

            if (temp != null)
            {
                switch (PlayerInfo.Instance.Language)
                {
                    case ELanguage.ChineseSimplified: return temp.Chs;
                    case ELanguage.ChineseTraditional: return temp.Cht;
                    case ELanguage.English: return temp.En;
                    default: break;
                }
            }
            return "";
        }

        /// <summary>
        /// Acts on the static singleton rather than on this object. After it runs, the next
        /// Instance access builds and loads a fresh table.
        /// </summary>
        public void OnDestroy()
        {
            if (_ins.localize != null)
            {
                _ins.localize.Clear();
                _ins.localize = null;
            }

            _ins = null;
        }

    }
