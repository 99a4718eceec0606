/*
 * Shrinks a transform's uniform local scale from 1 toward 0 over 0.2 seconds as Update is fed
 * frame times, then deactivates its object and reports false once the scale drops below 0.1.
 */
using UnityEngine;

public class FChangeScale {
    float elapsedTime;
    Transform trans;
    public bool isChanging;
    const float totalTime = 0.2f;
    public FChangeScale(Transform t) {
        trans = t;
        isChanging = true;
        elapsedTime = 0f;
    }
    public bool Update(float deltaTime) {
        if (!isChanging) {
            return false;
        }

        elapsedTime += deltaTime;
        float ss = Mathf.Lerp(1f,0f,elapsedTime/totalTime);
        trans.localScale = Vector3.one*ss;
        if (ss<0.1f) {
            isChanging = false;
            trans.gameObject.SetActive(false);
            return false;
        }
        return true;
    }
}
