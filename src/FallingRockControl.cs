/*
 * Drops a rock at a constant 30 units per second from fl_Height to the ground. On the way its
 * shadow grows from 0 to full scale. On landing it plays Attack and activates the hit collider.
 * The setData overloads choose where it lands and how high it starts.
 */
using UnityEngine;

public class FallingRockControl : MonoBehaviour
{
    public GameObject go_Collider;
    public Transform tf_Rock;
    public Transform tf_Shadow;

    float fl_Height;
    float fl_Distance = 5;
    float fl_Gravity = 30;

    void Start()
    {

    }

    void FixedUpdate()
    {
        if(tf_Rock.localPosition.y > 0)
        {
            tf_Rock.localPosition -= new Vector3(0, fl_Gravity * Time.fixedDeltaTime, 0);

            if(tf_Rock.localPosition.y <= 0)
            {
                tf_Rock.localPosition = new Vector3(0, 0, -0.5f);
                GetComponent<Animator>().SetTrigger("Attack");
                go_Collider.SetActive(true);
            }

            // Scale is 1 − y / fl_Height: 0 at the start height and 1 on landing.
            tf_Shadow.localScale = new Vector3(1 - 1 / fl_Height * tf_Rock.localPosition.y, 1 - 1 / fl_Height * tf_Rock.localPosition.y, 1);
        }
        
    }

    /// <summary>
    /// The height makes the fall last fl_Distance / player x speed, the time the player needs to
    /// cover 5 units. For example, speed 10 gives height 15 and a 0.5 s fall.
    /// </summary>
    public void setData()
    {
        fl_Height = fl_Distance * fl_Gravity / GoToWorkManager.userControl.getCurrentSpeed().x;

        transform.localPosition = new Vector3(GoToWorkManager.userControl.transform.localPosition.x, 0, Params.fl_ZPosList[GoToWorkManager.userControl.getZPos()] + 0.02f);

        tf_Rock.localPosition = new Vector3(0, fl_Height, -0.5f);
    }

    public void setData(int it_ZPos)
    {
        fl_Height = fl_Distance * fl_Gravity / GoToWorkManager.userControl.getCurrentSpeed().x;

        // Placed fl_Distance ahead of the player, so at constant speed the rock lands as the
        // player arrives.
        transform.localPosition = new Vector3(GoToWorkManager.userControl.transform.localPosition.x + fl_Distance, 0, Params.fl_ZPosList[it_ZPos] + 0.02f);

        tf_Rock.localPosition = new Vector3(0, fl_Height, -0.5f);
        tf_Rock.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;

    }

    public void setData(float fl_Pos, int it_ZPos)
    {
        // A fixed height of 10 makes the fall last 1/3 s.
        fl_Height = 10;

        transform.localPosition = new Vector3(fl_Pos, 0, Params.fl_ZPosList[it_ZPos] + 0.02f);

        tf_Rock.localPosition = new Vector3(0, fl_Height, -0.5f);
        tf_Rock.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;

    }

    public void Remove()
    {
        Destroy(this.gameObject);
    }

    public void PlayEffectSound(Params.AudioClip audioClip)
    {

    }
}
