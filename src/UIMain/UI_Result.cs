/*
 * Shows the right or wrong mark for an answer. An OpenParam also moves the shown mark to
 * showPoint; a plain boxed bool only picks the mark.
 */
using UnityEngine;

public class UI_Result : UI_Base
{
    public class OpenParam
    {
        public bool is_right;
        public Vector3 showPoint;
    }

    public override void OnOpen(object param = null)
    {
        base.OnOpen(param);

        OpenParam p = param as OpenParam;
        // Any other param, null included, makes the unboxing cast throw, so callers must pass one
        // of these two.
        bool is_right = p != null ? p.is_right : (bool)param;
        Transform right = transform.Find("right");
        Transform wrong = transform.Find("wrong");
        right.gameObject.SetActive(is_right);
        wrong.gameObject.SetActive(!is_right);
        if (p != null)
        {
            (is_right ? right : wrong).position = p.showPoint;
        }
    }
}
