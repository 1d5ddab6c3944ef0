/*
 * Intro monster that, once struck, drifts up and to the right on every physics step. Crach starts
 * the drift and plays the hit sound only once.
 */
using UnityEngine;

public class IntroMonsterControl : MonoBehaviour {
    private bool bl_Crash = false;
    void Start () {
		
	}
	
	private void FixedUpdate()
    {
        if (bl_Crash)
        {
            float fl_PosX = 0.0f;
            float fl_PosY = 0.0f;

            // Moves 40 units per second along local x and half that along y. At a 0.02-second
            // fixed step, that is 0.8 and 0.4 per step.
            fl_PosX = transform.localPosition.x + (40.0f * Time.fixedDeltaTime);
            fl_PosY = transform.localPosition.y + (40.0f * Time.fixedDeltaTime) / 2.0f;
            transform.localPosition = new Vector3(fl_PosX, fl_PosY, transform.localPosition.z);
        }
    }

    public void Crach()
    {
        if (!bl_Crash)
        {
            bl_Crash = true;
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.Hit);
        }
    }  

    public bool isCrash()
    {
        return bl_Crash;
    }
}
