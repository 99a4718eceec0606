using UnityEngine;

public class FChangeScale {
    float elapesTime;
    Transform trans;
    public bool isChanging;
    const float totalTime = 0.2f;
    public FChangeScale(Transform t) {
        trans = t;
        isChanging = true;
        elapesTime = 0f;
    }
    public bool Update(float deltaTime) {
        if (!isChanging) {
            return false;
        }

        elapesTime += deltaTime;
        float ss = Mathf.Lerp(1f,0f,elapesTime/totalTime);
        trans.localScale = Vector3.one*ss;
        if (ss<0.1f) {
            isChanging = false;
            trans.gameObject.SetActive(false);
            return false;
        }
        return true;
    }
}
