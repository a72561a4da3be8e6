/*
 * Slides a panel on or off screen: clicking btn_action toggles bShow, and setShow starts a smooth
 * move whose sign depends on the direction and the new state, while bRunning blocks new calls
 * until a timer clears it.
 */
using UnityEngine;

public class SlidePanel : MonoBehaviour {
    public xButton btn_action;

    public bool bShow = false;
    bool bRunning = false;

    // Use this for initialization
    public void Start()
    {
        if (btn_action != null)
        {
            // A click always uses type_move.left_right; other directions can only be used by
            // calling setShow directly.
            btn_action._Click.AddListener(delegate ()
            {
                setShow(!bShow, type_move.left_right);
            });
        }
    }

    public void setShow(bool _bShow, type_move move_type, float move_time = 0.3f, float move_power = 3.08f)
    {
        // Calls made during a move are dropped whole, so bShow keeps its old value.
        if (!bRunning)
        {
            bRunning = true;
            bShow = _bShow;

            switch (move_type)
            {
                case type_move.left_right:
                    // With the defaults, showing passes +3.08 and hiding passes -3.08; right_left
                    // and top_down reverse these signs.
                    xCurve.addMoveX(gameObject, xCurve.type_curve.smooth, move_time, (_bShow) ? move_power : -move_power);
                    break;
                case type_move.right_left:
                    xCurve.addMoveX(gameObject, xCurve.type_curve.smooth, move_time, (_bShow) ? -move_power : move_power);
                    break;
                case type_move.bot_up:
                    xCurve.addMoveY(gameObject, xCurve.type_curve.smooth, move_time, (_bShow) ? move_power : -move_power);
                    break;
                case type_move.top_down:
                    xCurve.addMoveY(gameObject, xCurve.type_curve.smooth, move_time, (_bShow) ? -move_power : move_power);
                    break;
            }

            xTimer.setTimer(move_time, delegate ()
            {
                bRunning = false;
            });
        }
    }
}
