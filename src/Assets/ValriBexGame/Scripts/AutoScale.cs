/*
 * Animates a transform's x and y scale linearly from startScale toward endScale over animTime
 * seconds; Update steps it each frame while leftTime stays positive.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour {
    public float startScale=3f, endScale=1f, animTime = 0.4f;

    private float currentScale, leftTime, speed;
    private Vector3 currentScaleVector;
	// Use this for initialization
	void Start () {
        StartAutoScale();
	}

    public void StartAutoScale()
    {
        currentScale = startScale;
        currentScaleVector.x = 1f;
        currentScaleVector.y = 1f;
        transform.SafeSetScale(currentScaleVector);
        // Signed rate per second: with the defaults, (1 - 3) / 0.4 = -5, so 0.4 s of frames shrink
        // the scale by about 2.
        speed = (endScale - startScale) / animTime;
        leftTime = animTime;
        if (!GameManager.Instance.isGameRunning)
        {
            leftTime = 0;

            UIManager.ins.Close<UI_Result>();
        }
    }

    // Update is called once per frame
    void Update () {
        if (leftTime > 0)
        {
            currentScale += speed * Time.deltaTime;
            currentScaleVector.x = currentScale;
            currentScaleVector.y = currentScale;
            transform.SafeSetScale(currentScaleVector);
            leftTime -= Time.deltaTime;
        }
	}
}
