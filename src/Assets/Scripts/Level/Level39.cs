/*
 * Runs a number-entry puzzle. Four FGroup counters are built from the children group_1 to group_4,
 * and each has plus and minus buttons clamped to 0–9. On confirm, the counters are read in order
 * as the digits of a decimal number, with leading zeros skipped, and the result is compared with
 * MAX_COLAS. A mismatch loses and Defeat sets every counter back to zero; a match wins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level39 : LevelBase
{
    private List<FGroup> m_Groups = new List<FGroup>();
    [SerializeField]
    private Button btn_sure;
    [SerializeField]
    private int MAX_COLAS = 3;

    protected override void Start()
    {
        if (null == m_Groups)
            m_Groups = new List<FGroup>();
        // i runs from 1 to 4 to match the child names group_1 to group_4; list order is digit
        // order, most significant first.
        for (int i = 1; i < 5; i++)
        {
            var group = new FGroup(transform.Find(string.Format("group_{0}", i)));
            m_Groups.Add(group);
        }

        if (null != btn_sure)
            btn_sure.onClick.AddListener(OnClickSureBtn);

        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (null != m_Groups)
        {
            for (int i = 0; i < m_Groups.Count; i++)
            {
                m_Groups[i].Free();
                m_Groups[i] = null;
            }
            m_Groups.Clear();
            m_Groups = null;
        }
        if (null != btn_sure)
            btn_sure.onClick.RemoveAllListeners();
    }

    void Update()
    {

    }

    void OnClickSureBtn()
    {
        var strColas = "";
        for (int i = 0; i < m_Groups.Count; i++)
        {
            // A digit is appended only once a non-zero digit has been seen, so leading zeros are
            // dropped. Example: 0,0,0,3 gives "3", which equals the default 3; 0,3,0,0 gives
            // "300".
            if (m_Groups[i].colas > 0 || !string.IsNullOrEmpty(strColas))
                strColas = string.Format("{0}{1}", strColas, m_Groups[i].colas);
        }

        var nColas = 0;
        // If every counter is zero the string stays empty and the answer is 0.
        if (!string.IsNullOrEmpty(strColas))
            nColas = int.Parse(strColas);

        if (nColas != MAX_COLAS)
        {
            Defeat();
            return;
        }

        Victory();
    }


    void CheckMatch()
    {
    }

    protected override void Defeat()
    {
        base.Defeat();
        // Counters are cleared after the base defeat so the next attempt starts from 0000.
        for (int i = 0; i < m_Groups.Count; i++)
        {
            m_Groups[i].Reset();
        }
    }

    public class FGroup
    {
        public int colas { get; private set; }
        public Text txt_number;
        public Button btn_in;
        public Button btn_re;

        public void OnClickAdd()
        {
            // Clamping keeps each counter a single digit, so four counters give at most 9999 and
            // int.Parse cannot overflow.
            colas = Mathf.Clamp(colas + 1, 0, 9);
            txt_number.text = colas.ToString();
        }

        public void OnClickRemove()
        {
            colas = Mathf.Clamp(colas - 1, 0, 9);
            txt_number.text = colas.ToString();
        }

        public FGroup(Transform trans)
        {
            colas = 0;
            // Requires children named "Text", "btn_in" and "btn_out" under the group transform.
            txt_number = trans.Find("Text").GetComponent<Text>();
            txt_number.text = colas.ToString();
            btn_in = trans.Find("btn_in").GetComponent<Button>();
            if (null != btn_in)
            {
                btn_in.onClick.AddListener(OnClickAdd);
            }
            btn_re = trans.Find("btn_out").GetComponent<Button>();
            if (null != btn_re)
            {
                btn_re.onClick.AddListener(OnClickRemove);
            }
        }

        public void Reset()
        {
            colas = 0;
            txt_number.text = colas.ToString();
        }

        /// <summary>
        /// Removes every listener from both buttons; Level39.OnDestroy calls it for each group.
        /// </summary>
        public void Free()
        {
            if (null != btn_in)
                btn_in.onClick.RemoveAllListeners();

            if (null != btn_re)
                btn_re.onClick.RemoveAllListeners();
        }
    }
}
