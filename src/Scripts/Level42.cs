/*
 * Reads the accelerometer every frame and counts consecutive frames in which acceleration rises
 * sharply on any axis. Four such frames in a row set the ready flag and tilt the tiaoban child by
 * -15 degrees. A click on the player button before that is a defeat. After it, the jump animation
 * plays and a timer freezes the animator and calls Victory just before the clip ends. Restart
 * clears the flag, the count and the tilt.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//跳板式
public class Level42 : LevelBase
{
    private Button btn;
    private bool isPrepare;
    private Transform trans_tiaoban;
    private RectTransform trans_player;
    private int shakeCount;
    private Vector3 m_deltaAcceleration;
    private Vector3 m_oldAcceleration;
    private Vector3 m_newAcceleration;
    private uint timerId;
    private float m_checkValue = 0.7f;
    public Animator animator;
    protected override void Start()
    {
        trans_tiaoban = transform.Find("tiaoban");
        btn = transform.Find("tiaoban/player").GetComponent<Button>();
        animator.Play("idle", 0);
        animator.speed = 1f;
        if (btn != null)
        {
            trans_player = btn.GetComponent<RectTransform>();
            btn.onClick.AddListener(OnClick);
        }
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (btn != null)
        {
            btn.onClick.RemoveAllListeners();
        }
        // The pending victory timer is deleted by its stored id when the level is destroyed.
        Timer.Delete(timerId);
    }

    private void OnClick()
    {
        if (!isPrepare)
        {
            Defeat();
            return;
        }
        StartCoroutine(PlayAnim());
    }


    IEnumerator PlayAnim()
    {
        float time = 0f;
        if (animator != null)
        {
            animator.Play("jump", 0);
        }
        // Waiting one frame lets the animator enter the jump state, so the length read below is
        // the jump clip's and not the idle clip's.
        yield return new WaitForEndOfFrame();
        time = animator.GetCurrentAnimatorStateInfo(0).length - 0.03f;
        Debug.Log(time);
        timerId = Timer.Add(time, delegate ()
        {
            animator.speed = 0f;
            Victory();
        }, false);
    }

    void Update()
    {
        CheckVibrate();
    }

    void CheckVibrate()
    {
        m_newAcceleration = Input.acceleration;
        m_deltaAcceleration = m_newAcceleration - m_oldAcceleration;
        m_oldAcceleration = m_newAcceleration;
        // Only a rise counts: x going from 0.1 to 0.9 gives +0.8 and counts, while falling back
        // gives -0.8 and resets the run to zero.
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
            isPrepare = true;
            trans_tiaoban.rotation = Quaternion.AngleAxis(-15f, Vector3.forward);
        }
    }

    protected override void Restart()
    {
        base.Restart();
        isPrepare = false;
        shakeCount = 0;
        trans_tiaoban.rotation = Quaternion.identity;
    }
}
