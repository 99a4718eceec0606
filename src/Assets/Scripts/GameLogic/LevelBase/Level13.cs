/*
 * Fills a tilt meter from the accelerometer, winning when it is full and losing when it is empty.
 * Update moves the value each frame, and the Defeat and Victory overrides stop it. Restart resets
 * the meter, the sprite and the pending timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level13 : LevelBase 
{
    Image filled;
    Image player;
    float value;
    bool isResult = false;
    bool isStart = true;
    uint timerID;
    protected override void Start()
    {
        player = transform.Find("player").GetComponent<Image>();
        value = 0.3f;
        filled = transform.Find("slider/filled").GetComponent<Image>();
        filled.fillAmount = 0.3f;
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Timer.Delete(timerID);
    }

    void Update()
    {
        if (isStart == false)
            return;
        // Once the meter is full no further updates happen, which also prevents a second result
        // during the 0.5 second victory delay.
        if(value >= 1)
            return;
        float g = Input.acceleration.x;
        // At 0.1 per second, from the start value of 0.3 a steady tilt fills the meter in 7
        // seconds, while no tilt empties it in 3.
        float speed = Time.deltaTime * 0.1f;
        if (g > 0.7)
        {
            value += speed;
        }
        else
        {
            value -= speed;
        }
        value = Mathf.Clamp01(value);
        filled.fillAmount = value;

        if(value <= 0 && isResult == false)
        {
            isResult = true;
            Defeat();
        }
        else if(value >= 1 && isResult == false)
        {
            player.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_xingfen");
            player.SetNativeSize();
            isResult = true;
            // Victory is deferred; the stored id lets OnDestroy and Restart cancel it.
            timerID = Timer.Add(0.5f, delegate { Victory(); });
        }
    }

    protected override void Defeat()
    {
        base.Defeat();
        isStart = false;
    }
    protected override void Victory()
    {
        base.Victory();
        isStart = false;
    }

    protected override void Restart()
    {
        base.Restart();
        Timer.Delete(timerID);
        isStart = true;
        value = 0.3f;
        isResult = false;
        filled.fillAmount = 0.3f;
        player.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_tanzhe");
        player.SetNativeSize();
    }

}
