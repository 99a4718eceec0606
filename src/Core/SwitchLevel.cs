using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SwitchLevel : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
    public Button btn_pre;

    public Button btn_next;
    public FText txt_page;
    public GameObject levelTemplate;
    public string pointMask = "";
    public string disableChild = "";
    private float offset = 300.0f;
    public float current;

    public float speed = 0.01f;

    private Vector2 center = Vector2.zero;

    public float recoveryTime = 0.2f;
    private float elapsedTime;

    private int curTop = -1;

    private bool isDraging;

    private bool isRecovery;
    private float recoveryCurrent;
    private float recoveryNext;

    private List<GameObject> levels;
    private List<FLevelInfo> levelsLock;
    private List<GameObject> pages;
    private List<GameObject> pageMarks;
    private Action<int> onClickLevel;
    private List<Button> m_Btns;
    public void SetOnClickLevel(Action<int> handle) {
        onClickLevel = handle;
    }
    
    public void Init(int levels, int eachPageLevelCount) {
        for (int i = 0; i < (levels + eachPageLevelCount - 1) / eachPageLevelCount; i++) {
            int levelsCount = levels - eachPageLevelCount * i;
            levelsCount = levelsCount >= eachPageLevelCount ? eachPageLevelCount : levelsCount;

            var item = Spawn().transform.Find("item");
            for (int j = 0; j < levelsCount; j++) {
                int levelId = i * eachPageLevelCount + j + 1;
                var obj = GameObject.Instantiate(item.gameObject);
                obj.SetActive(true);
                Transform t = obj.transform;
                t.SetParent(item.parent);
                t.localPosition = Vector3.zero;
                t.localScale = item.transform.localScale;
                t.rotation = item.transform.rotation;
                var button = obj.GetComponent<Button>();
                if (button != null) {
                    button.onClick.AddListener(() => { OnClickLevel(levelId); });
                    m_Btns.Add(button);
                }

                FLevelInfo lk = new FLevelInfo(t);
                lk.Set(levelId);
                levelsLock.Add(lk);
            }
        }

        current = PlayerInfo.Instance.CompleteLevel / (eachPageLevelCount);
        Refresh();

        if (btn_pre != null) {
            btn_pre.onClick.RemoveAllListeners();
            btn_pre.onClick.AddListener(OnClickPreBtn);
            m_Btns.Add(btn_pre);
        }
        if (btn_next != null) {
            btn_next.onClick.RemoveAllListeners();
            btn_next.onClick.AddListener(OnClickNextBtn);
            m_Btns.Add(btn_next);
        }
    }

    public GameObject Spawn() {
        GameObject obj = Instantiate(levelTemplate);
        Transform t = obj.transform;
        t.SetParent(levelTemplate.transform.parent);
        t.localPosition = Vector3.zero;
        t.localScale = levelTemplate.transform.localScale;
        t.rotation = levelTemplate.transform.rotation;
        obj.SetActive(true);
        levels.Add(obj);

        return obj;
    }

    public void OnBeginDrag(PointerEventData data) {
        if (levels.Count == 0)
            return;

        isRecovery = false;
        isDraging = true;

        dragDeltaDes = 0;
        dragTime = 0;
    }

    public void OnDrag(PointerEventData data) {
        if (levels.Count == 0)
            return;

        current -= data.delta.x * speed;
        Refresh();

        dragDeltaDes = data.delta.x;
        dragTime = Time.time;
    }

    private float dragTime;
    private float dragDeltaDes;

    public void OnEndDrag(PointerEventData data) {
        if (levels.Count == 0)
            return;
        elapsedTime = 0;
        isRecovery = true;
        isDraging = false;
        recoveryCurrent = current;

        if (Mathf.Abs(dragDeltaDes) > 30f && (Time.time - dragTime) < 0.5f) {
            if (dragDeltaDes > 0)
            {
                recoveryNext = Mathf.Clamp(Mathf.FloorToInt(current), 0, levels.Count - 1);
            }
            else
            {
                recoveryNext = Mathf.Clamp(Mathf.CeilToInt(current), 0, levels.Count - 1);
            }
        }
        else
        {
            recoveryNext = Mathf.Clamp(Mathf.Round(current), 0, levels.Count - 1);
        }
    }

    public void Refresh() {
        if (levels.Count == 0)
            return;

        current = Mathf.Clamp(current, 0, levels.Count - 1);

        for (int i = 0; i < levels.Count; i++) {
            RectTransform r = levels[i].GetComponent<RectTransform>();
            float p = i - current;

            if (i == current) {
                if (i != curTop) {
                    curTop = i;
                }

                txt_page.text = (i + 1).ToString();
            }

            r.anchoredPosition = center + new Vector2(p * offset, 0);
        }
    }

    public bool IsOnTop(GameObject check) {
        if (levels.Count <= 0)
            return false;

        int p = Mathf.RoundToInt(current);
        Transform t = levels[p].transform;
        return check == t.gameObject || check.transform.IsChildOf(t);
    }

    public void Clear() {
        for (int i = 0; i < levels.Count; i++)
            Destroy(levels[i]);

        for (int i = 0; i < pages.Count; i++)
            Destroy(pages[i]);

        for(int i = 0; i < m_Btns.Count; i++) {
            m_Btns[i].onClick.RemoveAllListeners();
        }

        levels.Clear();
        pages.Clear();
        pageMarks.Clear();
        m_Btns.Clear();

        levelsLock.Clear();
        current = 0;
    }

    void Awake() {
        levels = new List<GameObject>();
        pages = new List<GameObject>();
        pageMarks = new List<GameObject>();
        levelsLock = new List<FLevelInfo>();
        m_Btns = new List<Button>();

        offset = transform.Find("levels").GetComponent<RectTransform>().rect.width;
        center = levelTemplate.GetComponent<RectTransform>().anchoredPosition;
        levelTemplate.SetActive(false);
    }

    void Update() {
        if (isRecovery) {
            elapsedTime += Time.deltaTime;
            current = Mathf.Lerp(recoveryCurrent, recoveryNext, elapsedTime / recoveryTime);

            if (elapsedTime >= recoveryTime) {
                current = recoveryNext;
                isRecovery = false;
            }

            Refresh();
        }
    }
    public void OnClickLevel(int levelId) {
        if (isDraging || isRecovery)
            return;

        if (onClickLevel != null)
            onClickLevel(levelId);
    }

    public void RefreshLevel() {
        for (int i = 0; i < levelsLock.Count; i++) {
            levelsLock[i].Refresh();
        }
    }
    private class FLevelInfo {
        public GameObject obj_ten, obj_single, obj_lock;
        private Image imgLevel;
        private bool isSingle;
        private int _levelId;

        private Image img_new;
        private Image img_playing;
        private Image img_victory;

        public FLevelInfo(Transform t) {
            obj_ten = t.Find("bg/0").gameObject;
            obj_single = t.Find("bg/1").gameObject;
            obj_lock = t.Find("lock").gameObject;
            imgLevel = t.GetComponent<Image>();

            img_new = t.Find("new").GetComponent<Image>();
            img_victory = t.Find("pass").GetComponent<Image>();
            img_playing = t.Find("playing").GetComponent<Image>();
        }

        public void Set(int levelId) {
            _levelId = levelId;
            var img_ten = obj_ten.GetComponent<Image>();
            var img_single = obj_single.GetComponent<Image>();


            int ten = levelId / 10;
            int single = levelId % 10;
            FLevel f = Levels.Instance.Get(levelId.ToString());
            if (f == null) {
                Debug.LogError("Failed to find level info " + levelId);
                return;
            }

            isSingle = ten <= 0;
            if (!isSingle) {
                obj_ten.gameObject.SetActive(true);
                img_ten.sprite = ResourcesManager.Instance.Load<Sprite>(string.Format("Artwork/ui/menu/{0}", ten));
            }
            else {
                obj_ten.gameObject.SetActive(false);
            }

            obj_single.gameObject.SetActive(true);
            img_single.sprite = ResourcesManager.Instance.Load<Sprite>(string.Format("Artwork/ui/menu/{0}", single));

            imgLevel.sprite = ResourcesManager.Instance.Load<Sprite>(string.Format("Artwork/ui/level/{0}", f.levelIcon));

            obj_ten.SetActive(!isSingle);
            obj_single.SetActive(true);


            Refresh();
        }

        public void Refresh() {
            ELevelState eLevelState = SaveLoadManager.getLevelState(_levelId);
            switch (eLevelState) {
                case ELevelState.locked:
                    obj_lock.SetActive(true);
                    img_new.enabled = false;
                    img_playing.enabled = false;
                    img_victory.enabled = false;
                    break;
                case ELevelState.unlock:
                    obj_lock.SetActive(false);
                    img_new.enabled = true;
                    img_playing.enabled = false;
                    img_victory.enabled = false;
                    break;
                case ELevelState.playing:
                    obj_lock.SetActive(false);
                    img_new.enabled = false;
                    img_playing.enabled = true;
                    img_victory.enabled = false;
                    break;
                case ELevelState.victory:
                    obj_lock.SetActive(false);
                    img_new.enabled = false;
                    img_playing.enabled = false;
                    img_victory.enabled = true;
                    break;
                case ELevelState.skip:
                    obj_lock.SetActive(false);
                    img_new.enabled = false;
                    img_playing.enabled = true;
                    img_victory.enabled = false;
                    break;
            }
        }
    }



    private void OnClickPreBtn() {
        if (isRecovery)
            return;

        SoundManager.PlayClickSound();

        if (current - 1 >= 0) {
            elapsedTime = 0;
            recoveryCurrent = current;
            current--;
            recoveryNext = current;
            isRecovery = true;
        }
    }

    private void OnClickNextBtn(){
        if (isRecovery)
            return;

        SoundManager.PlayClickSound();

        if (current + 1 < levels.Count) {
            elapsedTime = 0;
            recoveryCurrent = current;
            current++;
            recoveryNext = current;
            isRecovery = true;
        }
		else{
			if (UIManager.ins.HasOpened<UI_More>()){
				return;
			}
			
			string content = Localization.Instance.Get("level.more")  ;
            UIManager.ins.Open<UI_More>(content);
		}
    }

    
}
