/*
 * Shrinks a RectTransform's scale linearly from 1 to 0 over anim_time seconds, counted from
 * construction. The owner calls Update each frame and can drop the instance once bIsCompleted is
 * true.
 */
using UnityEngine;

public class FAnim {
        public RectTransform rect;
        public float anim_time = 0.3f;
        private float end_time;
        public bool bIsCompleted {
            get;
            private set;
        }

        public FAnim(RectTransform trans) {
            rect = trans;
            bIsCompleted = false;
            end_time = Time.time + anim_time;
        }

        public void Update() {
            if (Time.time <= end_time) {
                // per is the remaining fraction of the time: 0.1 s after construction with
                // anim_time 0.3, per is 0.2 / 0.3 ≈ 0.67.
                float per = (end_time - Time.time) / anim_time;
                rect.localScale = new Vector3(per, per, per);
            } else {
                rect.localScale = Vector3.zero;
                bIsCompleted = true;
            }
        }
}
