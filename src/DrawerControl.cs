/*
 * Slides a UI panel open and closed along one axis. It accelerates evenly over the first half of
 * it_MiliSec and decelerates evenly over the second half, so it starts and stops at rest. Awake
 * derives the acceleration from the RectTransform size, and Start records the closed position.
 * Move sets a flag that FixedUpdate acts on, advancing time by 20 per step and toggling between
 * closed and open. st_Direction picks the axis and sign: left and bottom push the offset toward
 * positive x or y, right and top toward negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerControl : MonoBehaviour {
    /// <summary>
    /// Duration of one open or close, in the units of the 20 added to it_Time each FixedUpdate; it
    /// has to be positive.
    /// </summary>
    public int it_MiliSec;
    // 현재 시간 값
    public int it_Time;
    /// <summary>
    /// Only "left", "right", "top" and "bottom" are handled; any other value leaves the
    /// acceleration at 0 and FixedUpdate moves nothing.
    /// </summary>
    public string st_Direction;
    /// <summary>
    /// False while closed, true once an opening run completes; it decides which curve the next run
    /// follows.
    /// </summary>
    private bool bl_Opened;
    private bool bl_Movable;
    /// <summary>
    /// Open travel distance: the RectTransform size along the chosen axis, read once in Awake.
    /// </summary>
    private float fl_Width;
    private float fl_Height;
    private float fl_Acceleration;
    /// <summary>
    /// The Start and Current pairs are the closed position and the offset from it that FixedUpdate
    /// writes each step.
    /// </summary>
    private float fl_StartX;
    private float fl_CurrentX;
    private float fl_StartY;
    private float fl_CurrentY;

	// Use this for initialization
    void Awake()
    {
        fl_Width = GetComponent<RectTransform>().sizeDelta.x;
        fl_Height = GetComponent<RectTransform>().sizeDelta.y;
        // a 는 acceleration의 줄임말, t는 time, Width or Height 는 열려있는 상태의 가로세로 크기를 말한다
        // a * (t/2)^2 * 2 = Width
        // a = 4 * Width / t^2
        if (st_Direction == "left" || st_Direction == "right")
        {
            // Example: width 400 and it_MiliSec 400 give a = 4 * 400 / 400 / 400 = 0.01.
            fl_Acceleration = 4 * fl_Width / it_MiliSec / it_MiliSec;
        }
        else if (st_Direction == "top" || st_Direction == "bottom")
        {
            fl_Acceleration = 4 * fl_Height / it_MiliSec / it_MiliSec;
        }
    }

	/// <summary>
	/// Runs after Awake; the position here is treated as closed, since bl_Opened starts false.
	/// </summary>
	void Start () {
        fl_StartX = transform.localPosition.x;
        fl_StartY = transform.localPosition.y;
    }
	
	void FixedUpdate () {
        if (bl_Movable)
        {
            // Adding 20 per physics step matches milliseconds under Unity's default 0.02 s fixed
            // timestep; another timestep changes the real duration.
            it_Time += 20;

            if (st_Direction == "left")
            {
                if (!bl_Opened)
                {
                    // Integer halving: with it_MiliSec 400, the curve switches to deceleration at
                    // it_Time 200.
                    if (it_Time < it_MiliSec / 2)
                    {
                        // 가속도(양)
                        fl_CurrentX = fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        // Mirror of the first half: a * T * T / 4 is the full width, and the
                        // subtracted term is the distance still to go. With a = 0.01 and T = 400,
                        // t = 100 gives 50, t = 200 gives 400 - 200 = 200, and t = 300 gives 400 -
                        // 50 = 350.
                        fl_CurrentX = fl_Acceleration * it_MiliSec * it_MiliSec / 4 - fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    // Snaps to the exact end, since the last step can pass it_MiliSec when it is
                    // not a multiple of 20. Resets it_Time so the next Move starts a fresh run.
                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = true;
                        fl_CurrentX = fl_Width;
                        it_Time = 0;
                    }
                }
                else
                {
                    // Closing runs the opening curve backwards, from fl_Width at t = 0 down to 0
                    // at t = it_MiliSec.
                    if (it_Time < it_MiliSec / 2)
                    {
                        // 가속도(양)
                        fl_CurrentX = fl_Acceleration * it_MiliSec * it_MiliSec / 4 - fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentX = fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = false;
                        fl_CurrentX = 0;
                        it_Time = 0;
                    }
                }
                // Only the moving axis changes; the other keeps its current value. Assigning a
                // Vector2 to localPosition sets z to 0.
                transform.localPosition = new Vector2(fl_StartX + fl_CurrentX, transform.localPosition.y);
            }
            else if (st_Direction == "right")
            {
                // Same curves with the sign flipped, so the offset runs from 0 to -fl_Width and
                // back.
                if (!bl_Opened)
                {
                    if (it_Time < it_MiliSec / 2)
                    {
                        // 가속도(양)
                        fl_CurrentX = -fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentX = -fl_Acceleration * it_MiliSec * it_MiliSec / 4 + fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = true;
                        fl_CurrentX = -fl_Width;
                        it_Time = 0;
                    }
                }
                else
                {
                    if (it_Time < it_MiliSec / 2)
                    {
                        fl_CurrentX = -fl_Acceleration * it_MiliSec * it_MiliSec / 4 + fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentX = -fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = false;
                        fl_CurrentX = 0;
                        it_Time = 0;
                    }
                }
                transform.localPosition = new Vector2(fl_StartX + fl_CurrentX, transform.localPosition.y);
            }
            else if (st_Direction == "bottom")
            {
                // Vertical copy of the left branch, using fl_Height and y.
                if (!bl_Opened)
                {
                    if (it_Time < it_MiliSec / 2)
                    {
                        // 가속도(양)
                        fl_CurrentY = fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentY = fl_Acceleration * it_MiliSec * it_MiliSec / 4 - fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = true;
                        fl_CurrentY = fl_Height;
                        it_Time = 0;
                    }
                }
                else
                {
                    if (it_Time < it_MiliSec / 2)
                    {
                        // 가속도(양)
                        fl_CurrentY = fl_Acceleration * it_MiliSec * it_MiliSec / 4 - fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentY = fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = false;
                        fl_CurrentY = 0;
                        it_Time = 0;
                    }
                }
                transform.localPosition = new Vector2(transform.localPosition.x, fl_StartY + fl_CurrentY);
            }
            else if (st_Direction == "top")
            {
                // Vertical copy of the right branch, with the offset running from 0 to -fl_Height.
                if (!bl_Opened)
                {
                    if (it_Time < it_MiliSec / 2)
                    {
                        // 가속도(양)
                        fl_CurrentY = -fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentY = -fl_Acceleration * it_MiliSec * it_MiliSec / 4 + fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = true;
                        fl_CurrentY = -fl_Height;
                        it_Time = 0;
                    }
                }
                else
                {
                    if (it_Time < it_MiliSec / 2)
                    {
                        fl_CurrentY = -fl_Acceleration * it_MiliSec * it_MiliSec / 4 + fl_Acceleration * it_Time * it_Time / 2;
                    }
                    else
                    {
                        fl_CurrentY = -fl_Acceleration * (it_MiliSec - it_Time) * (it_MiliSec - it_Time) / 2;
                    }

                    if (it_Time >= it_MiliSec)
                    {
                        bl_Movable = false;
                        bl_Opened = false;
                        fl_CurrentY = 0;
                        it_Time = 0;
                    }
                }
                transform.localPosition = new Vector2(transform.localPosition.x, fl_StartY + fl_CurrentY);
            }
        }
    }

    /// <summary>
    /// Starts a run in the direction given by bl_Opened; calling it during a run changes nothing,
    /// because bl_Movable is already true.
    /// </summary>
    public void Move()
    {
        bl_Movable = true;
    }

    /// <summary>
    /// Reports the state after the last completed run; during a run it still gives the state being
    /// left.
    /// </summary>
    public bool isOpened()
    {
        return bl_Opened;
    }
}
