using UnityEngine;

public class AutoScale : MonoBehaviour {
    public float startScale=3f, endScale=1f, animTime = 0.4f;

    private float currentScale, leftTime, speed;
    private Vector3 currentScaleVetor;
	// Use this for initialization
	void Start () {
        StartAutoScale();
	}

    public void StartAutoScale()
    {
        currentScale = startScale;
        currentScaleVetor.x = 1f;
        currentScaleVetor.y = 1f;
        transform.SafeSetScale(currentScaleVetor);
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
            currentScaleVetor.x = currentScale;
            currentScaleVetor.y = currentScale;
            transform.SafeSetScale(currentScaleVetor);
            leftTime -= Time.deltaTime;
        }
	}
}
