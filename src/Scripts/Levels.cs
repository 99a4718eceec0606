/*
 * Loads a tab-separated level table from Resources into a lazily created singleton and serves
 * FLevel records by their id text. Levels.Init or the first Instance access triggers the load,
 * which needs ResourcesManager to exist. OnDestroy clears the table and the singleton, so the next
 * access loads again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class FLevel
    {
        public int levelId { get; private set; }

        public string prefab { get; private set; }

        public string levelIcon { get; private set; }

        public bool isUseProp { get; private set; }

        /// <summary>
        /// Any useProp other than 1, including 0 and 2, makes isUseProp false.
        /// </summary>
        public FLevel(int _levelId, string _prefab, string _icon, int useProp)
        {
            levelId = _levelId;
            prefab = _prefab;
            levelIcon = _icon;
            isUseProp = useProp == 1;
        }
    }


public class Levels
    {
        private Dictionary<string, FLevel> level = new Dictionary<string, FLevel>();

        private static Levels _ins = null;
        public static Levels Instance
        {
            get
            {
                if (_ins == null)
                {
                    _ins = new Levels();
                }
                return _ins;
            }
        }

        public Levels()
        {
            // Instance assigns _ins only after this constructor returns, so the first instance
            // loads its table. A constructor call made while a singleton already exists returns
            // with an empty table.
            if (_ins != null)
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
                textAsset = ResourcesManager.Instance.Load<TextAsset>(ConStr.Level_Table_Path);
            }
            if (textAsset == null)
            {
                Debug.LogError(string.Format("[Localization]:Load localize file error, non-existent path = {0}", ConStr.Level_Table_Path));
                return;
            }
            if (level == null)
            {
                level = new Dictionary<string, FLevel>();
            }
            string[] result = textAsset.text.Split('\n');
            // Starts at index 2, skipping the first two rows of the file.
            for (int i = 2; i < result.Length; i++)
            {
                Debug.Log(result[i]);
                // 解析value
                string[] formats = result[i].Split('\t');
                if (formats.Length == 0 || string.IsNullOrEmpty(formats[0]))
                {
                    continue;
                }
                // A repeated id keeps the first row and logs an error.
                if (level.ContainsKey(formats[0]))
                {
                    Debug.LogError(string.Format("[Localization]:localize file has alike key = {0}", formats[0]));
                    continue;
                }

                // int.Parse throws on a non-numeric id or prop column, which stops the whole load.
                // Example: the row "3<tab>lv3<tab>icon3<tab>1" gives FLevel(3, "lv3", "icon3",
                // true) under key "3".
                int id = formats.Length >= 1 ? int.Parse(formats[0]) : 0;
                string prefab = formats.Length >= 2 ? formats[1] : "";
                string icon = formats.Length >= 3 ? formats[2] : "";
                int useProp = formats.Length >= 4 ? int.Parse(formats[3]) : 0;
                level[formats[0]] = new FLevel(id, prefab, icon, useProp);

            }

        }

        public static void Init()
        {
            if (_ins == null)
            {
                _ins = new Levels();
            }
        }

        /// <summary>
        /// Keys are the raw first-column text, so "03" and "3" are different ids. Unknown ids
        /// return null.
        /// </summary>
        public FLevel Get(string levelId)
        {
            FLevel temp = null;
            level.TryGetValue(levelId, out temp);

            return temp;
        }

        public void OnDestroy()
        {
            if (_ins.level != null)
            {
                _ins.level.Clear();
                _ins.level = null;
            }

            _ins = null;
        }

    }
