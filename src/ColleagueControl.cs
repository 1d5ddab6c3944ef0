/*
 * Sets up a companion character. setData puts it at a given X in one of the Params.fl_ZPosList
 * lanes, moves every renderer in its hierarchy onto the matching "Line" sorting layer, and loads
 * an animator controller chosen by sort and save data. Start turns off the AudioControl on the
 * same object.
 */
using UnityEngine;

public class ColleagueControl : MonoBehaviour
{
    public delegate void OnSkillEffect(int it_SkillIdx, int it_EffectState);
    private bool bl_ChangeZPos;
    private int it_PosZ;
    private Params.UserSort userSort;
    private OnSkillEffect onSkillEffect;
    void Start()
    {
        GetComponent<AudioControl>().enabled = false;
    }
    private void FixedUpdate()
    {

    }
    /// <summary>
    /// it_PosZ indexes Params.fl_ZPosList for both the Z coordinate and the layer name, so 2 gives
    /// entry 2's Z and the layer "Line2"; Y is always reset to 0.
    /// </summary>
    public void setData(Params.UserSort userSort, float fl_PosX, int it_PosZ, OnSkillEffect onSkillEffect)
    {
        this.it_PosZ = it_PosZ;
        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_PosZ]);
        changeLayer(transform, "Line" + it_PosZ);
        this.userSort = userSort;
        if (userSort == Params.UserSort.User)
        {
            // A devil king rank of -1 falls back to the skinned animator picked by the saved skin
            // index; any other rank loads that rank's own animator.
            if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank == -1)
            {
                GetComponent<Animator>().runtimeAnimatorController = Resources.Load(Params.getUserSkinAnimatorPath(userSort, SaveData.Instance().getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            }
            else
            {
                GetComponent<Animator>().runtimeAnimatorController = Resources.Load(Params.getUserDevilkingAnimatorPath(SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            }
        }
        else
        {
            // userSort minus one is cast to ChrSort, so each non-User sort reads the saved skin of
            // the character one below its numeric value.
            GetComponent<Animator>().runtimeAnimatorController = Resources.Load(Params.getUserSkinAnimatorPath(userSort, SaveData.Instance().getUserChrDataByChrIdx((Params.ChrSort)(userSort - 1)).it_UserChrSkinIdx), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        }
    }
    /// <summary>
    /// Depth-first walk that sets the layer on any SpriteRenderer, ParticleSystemRenderer,
    /// TrailRenderer or Canvas on the node, then recurses into each child present at call time; the
    /// parameter shadows the component's own transform.
    /// </summary>
    public void changeLayer(Transform transform, string st_Order)
    {
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = st_Order;
        }
        ParticleSystemRenderer particleSystemRenderer = transform.GetComponent<ParticleSystemRenderer>();
        if (particleSystemRenderer != null)
        {
            particleSystemRenderer.sortingLayerName = st_Order;
        }
        TrailRenderer trailRenderer = transform.GetComponent<TrailRenderer>();
        if (trailRenderer != null)
        {
            trailRenderer.sortingLayerName = st_Order;
        }
        Canvas canvas = transform.GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.sortingLayerName = st_Order;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            changeLayer(transform.GetChild(i), st_Order);
        }
    }
    private void OnTriggerEnter(Collider col)
    {
    }
    private void OnTriggerStay(Collider col)
    {
    }
    private void OnTriggerExit(Collider col)
    {
    }
    public void setUserState(Params.UnitState unitState)
    {
    }
}
