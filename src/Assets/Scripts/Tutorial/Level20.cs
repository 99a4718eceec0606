/*
 * Runs a level with four player buttons where only player2 can be chosen, and only after the
 * device has been shaken. Each frame CheckVibrate compares the new accelerometer reading with the
 * previous one and counts consecutive frames with a sharp rise on any axis; four in a row set
 * isShake and change player2's sprite. Tapping any button before the shake, or any other button
 * after it, is a defeat. Restart clears isShake and puts player2's other sprite back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Level20 : LevelBase {

    private List<Button> m_Btns;
    private bool isShake;
    /// <summary>
    /// Index of the correct button; it also picks which playerN child gets its sprite changed.
    /// </summary>
    int player = 2;
    private int shakeCount;
    private Vector3 m_deltaAcceleration;
    private Vector3 m_oldAcceleration;
    private Vector3 m_newAcceleration;
    /// <summary>
    /// Minimum rise between two frames on one axis, in the g units of Input.acceleration; the delta
    /// is not made absolute, so only increases count.
    /// </summary>
    private float m_checkValue = 0.7f;

    protected override void Start()
    {
        m_Btns = new List<Button>();
        for (int i = 0; i < 4; i++)
        {
            // Copying the loop variable gives each lambda its own index; capturing i itself would
            // make every button report the loop's final value.
            int idx = i;
            var btn = transform.Find(string.Format("player{0}",i)).GetComponent<Button>();
            btn.onClick.AddListener(() => { this.OnClick(idx); });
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
            m_Btns.Clear();
        }
    }

    void OnClick(int idx)
    {
        if (!isShake)
        {
            Defeat();
        }
        else
        {
            if (idx == player)
            {
                Victory();
            }
            else
            {
                Defeat();
            }
        }
    }

    void Update()
    {
        CheckVibrate();
    }

    private void CheckVibrate()
    {

        m_newAcceleration = Input.acceleration;
        m_deltaAcceleration = m_newAcceleration - m_oldAcceleration;
        m_oldAcceleration = m_newAcceleration;
        // A rise from 0.1 to 0.9 on y gives 0.8 > 0.7 and adds one; any frame without such a rise
        // resets the count, so the four frames must be consecutive.
        if (m_deltaAcceleration.x > m_checkValue || m_deltaAcceleration.y > m_checkValue || m_deltaAcceleration.z > m_checkValue)
        {
            shakeCount++;
        }
        else
        {
            shakeCount = 0;
        }
        if (shakeCount >= 4)
        {
            this.isShake = true;
            transform.Find(string.Format("player{0}",this.player)).GetComponent<Image>().sprite =
                        ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_xingfenzhuangtai");
        }
    }

    protected override void Restart()
    {
        base.Restart();
        this.isShake = false;
        transform.Find(string.Format("player{0}",this.player)).GetComponent<Image>().sprite =
            ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_weixingfeng");
    }
}
