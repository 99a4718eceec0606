/*
 * Runs a four-digit code entry in which each digit has its own add and reduce buttons, and a
 * confirm button checks the digits as two two-digit numbers. Start builds the digit values, their
 * labels and the button listeners, which OnDestroy removes again. Update samples the accelerometer
 * each frame, and a sustained shake writes the expected numbers into four hint labels. Restart
 * zeroes the digits and writes the digits 1 to 4 back into those labels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Level14 : LevelBase 
{
    List<int> n_Score;
    List<Text> m_Scores;
    List<Button> m_Btns;

    Text txt_oldRed0, txt_oldRed1, txt_oldBlack0, txt_oldBlack1;
    int shakeCount;
    Vector3 m_deltaAcceleration;
    Vector3 m_oldAcceleration;
    private Vector3 m_newAcceleration;            //加速度

    private float m_checkValue = 0.7f;              //检查参数

    int ScoreRed = 23;
    int ScoreBlack = 35;

    protected override void Start()
    {
        n_Score = new List<int>();
        m_Btns = new List<Button>();
        m_Scores = new List<Text>();
        txt_oldRed0 = transform.Find("pai/red0").GetComponent<Text>();
        txt_oldRed1 = transform.Find("pai/red1").GetComponent<Text>();
        txt_oldBlack0 = transform.Find("pai/black0").GetComponent<Text>();
        txt_oldBlack1 = transform.Find("pai/black1").GetComponent<Text>();
        Button btn = null;
        for (int i = 0; i < 4;i++ )
        {
            int idx = i;
            n_Score.Add(0);
            m_Scores.Add(transform.Find(string.Format("score{0}/text", i)).GetComponent<Text>());
            btn = transform.Find(string.Format("add{0}", i)).GetComponent<Button>();
            if(btn != null)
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
        if(btn != null)
        {
            btn.onClick.AddListener(OnSure);
            m_Btns.Add(btn);
        }
        
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_Btns != null)
        {
            for (int i = 0; i < m_Btns.Count;i++)
            {
                m_Btns[i].onClick.RemoveAllListeners();
                m_Btns[i] = null;
            }
            m_Btns = null;
        }

        

        if(n_Score != null)
        {
            n_Score.Clear();
        }

        if(m_Scores != null)
        {
            m_Scores.Clear();
        }

        
    }

    void OnClickAdd(int idx)
    {
        // Digits stop at 9 instead of wrapping, so pressing add at 9 leaves 9, and reduce likewise
        // stops at 0.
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
        // Digits 0 and 1 form the red number and digits 2 and 3 the black one; entering 2, 3, 3, 5
        // gives 23 and 35, the only winning input, and any other input loses.
        int red = n_Score[0] * 10 + n_Score[1];
        int black = n_Score[2] * 10 + n_Score[3];
        if(red == ScoreRed && black == ScoreBlack)
        {
            Victory();
            return;
        }
        Defeat();
    }

    void Update()
    {
        CheckVibrate();
    }

    void CheckVibrate()
    {
        m_newAcceleration = Input.acceleration;
        // Difference from the previous frame's reading; only a positive jump above 0.7 on some
        // axis counts as shaking.
        m_deltaAcceleration = m_newAcceleration - m_oldAcceleration;
        m_oldAcceleration = m_newAcceleration;
        if (m_deltaAcceleration.x > m_checkValue || m_deltaAcceleration.y > m_checkValue || m_deltaAcceleration.z > m_checkValue)
        {
            shakeCount++;
        }
        else
        {
            shakeCount = 0;
        }

        // Needs four consecutive frames with such a jump, since any calm frame resets the count;
        // once reached, the hint labels show 2, 3, 3 and 5, split from ScoreRed and ScoreBlack
        // with division and remainder by 10.
        if (shakeCount >= 4)
        {
            txt_oldRed0.text = (ScoreRed / 10).ToString();
            txt_oldRed1.text = (ScoreRed % 10).ToString();
            txt_oldBlack0.text = (ScoreBlack / 10).ToString();
            txt_oldBlack1.text = (ScoreBlack % 10).ToString();
        }
    }

    protected override void Restart()
    {
        base.Restart();

        for (int i = 0; i < 4;i++ )
        {
            // Bounds checks keep Restart working even if the lists hold fewer than four entries.
            if (i < n_Score.Count)
                n_Score[i] = 0;

            if (i < m_Scores.Count && m_Scores[i] != null)
                m_Scores[i].text = "0";
        }

        txt_oldRed0.text = 1.ToString();
        txt_oldRed1.text = 2.ToString();
        txt_oldBlack0.text = 3.ToString();
        txt_oldBlack1.text = 4.ToString();

        shakeCount = 0;
    }

}
