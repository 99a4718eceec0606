/*
 * Runs a four-digit code entry with add and reduce buttons for each digit and a confirm button
 * that reads the digits as one four-digit number. Start creates the digit values, labels and
 * listeners, and OnDestroy removes the listeners. Restart zeroes the digits and their labels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Level16 : LevelBase 
{
    List<int> n_Score;
    List<Text> m_Scores;
    List<Button> m_Btns;
    int Score = 58;

    protected override void Start()
    {
        n_Score = new List<int>();
        m_Btns = new List<Button>();
        m_Scores = new List<Text>();
        Button btn = null;
        for (int i = 0; i < 4; i++)
        {
            int idx = i;
            n_Score.Add(0);
            m_Scores.Add(transform.Find(string.Format("score{0}/text", i)).GetComponent<Text>());
            btn = transform.Find(string.Format("add{0}", i)).GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(delegate { OnClickAdd(idx); });
                m_Btns.Add(btn);
            }

            btn = transform.Find(string.Format("reduce{0}", i)).GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(delegate { OnClickReduce(idx); });
                m_Btns.Add(btn);
            }
        }

        btn = transform.Find("sure").GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(OnSure);
            m_Btns.Add(btn);
        }

        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_Btns != null)
        {
            for (int i = 0; i < m_Btns.Count; i++)
            {
                m_Btns[i].onClick.RemoveAllListeners();
                m_Btns[i] = null;
            }
            m_Btns = null;
        }



        if (n_Score != null)
        {
            n_Score.Clear();
        }

        if (m_Scores != null)
        {
            m_Scores.Clear();
        }


    }

    void OnClickAdd(int idx)
    {
        // Clamping to 0 to 9 means add at 9 and reduce at 0 leave the digit unchanged.
        n_Score[idx] = Mathf.Clamp(++n_Score[idx], 0, 9);
        m_Scores[idx].text = n_Score[idx].ToString();
    }

    void OnClickReduce(int idx)
    {
        n_Score[idx] = Mathf.Clamp(--n_Score[idx], 0, 9);
        m_Scores[idx].text = n_Score[idx].ToString();
    }

    void OnSure()
    {
        // Digit 0 is the thousands place, so only 0, 0, 5, 8 matches the Score of 58; anything
        // else, including 5, 8, 0, 0, loses.
        int enteredScore = n_Score[0] * 1000 + n_Score[1] * 100 + n_Score[2] * 10 + n_Score[3];
        if (enteredScore == Score)
        {
            Victory();
            return;
        }
        Defeat();
    }

    protected override void Restart()
    {
        base.Restart();

        for (int i = 0; i < 4; i++)
        {
            // Index checks keep Restart from throwing if the lists hold fewer than four entries.
            if (i < n_Score.Count)
                n_Score[i] = 0;

            if (i < m_Scores.Count && m_Scores[i] != null)
                m_Scores[i].text = "0";
        }
    }

}
