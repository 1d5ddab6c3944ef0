/*
 * Moves a projectile along x each physics step while GoToWorkManager.bl_Run is set, and destroys
 * it once it is more than 20 units past the player in its direction of travel. A User projectile
 * stuns a People object it hits or crashes a Monster; an Enermy projectile that touches the User
 * makes a Normal player Invincible. In each of these cases the Animator's Destroy trigger fires.
 */
using UnityEngine;

public class ProjectileControl : MonoBehaviour {
    #region "Class&Struct"
    Params.Boss boss;
    #endregion

    #region "Variables"
    float fl_OffSet;
    float fl_ProejctileSpeed;
    bool bl_Run=true;
    Params.ProjectileDirection projectileDirection;

    #endregion

    #region "Unity Event"
    void Start() {
    }

    #endregion

    #region "Events"
    void FixedUpdate() {
        if(GoToWorkManager.bl_Run) {
            // The speed is signed: positive for User shots from the first setData, negative for
            // Enermy shots.
            transform.localPosition=new Vector3(transform.localPosition.x+fl_ProejctileSpeed*Time.fixedDeltaTime, transform.localPosition.y, transform.localPosition.z);

            if(projectileDirection==Params.ProjectileDirection.User) {
                if(transform.localPosition.x-GoToWorkManager.userControl.transform.localPosition.x>20) {
                    Destroy(gameObject);
                }
            }
            else if(projectileDirection==Params.ProjectileDirection.Enermy) {
                if(GoToWorkManager.userControl.transform.localPosition.x-transform.localPosition.x>20) {
                    Destroy(gameObject);
                }
            }
        }
    }
    #endregion

    #region "Method"

    public void setData(Params.ProjectileDirection projectileDirection, float fl_PosX, int it_PosZ) {
        this.projectileDirection=projectileDirection;

        if(projectileDirection==Params.ProjectileDirection.User) {
            // User shots fly at twice the player's maximum speed, and enemy shots at 5 units per
            // second toward -x.
            fl_ProejctileSpeed=GoToWorkManager.userControl.getMaxSpeed()*2;
        }
        else {
            fl_ProejctileSpeed=-5;
        }

        // Half the z scale times cos 45 degrees times 10; a z scale of 0.2 gives about 0.707,
        // which is added to the lane's z.
        fl_OffSet=transform.localScale.z/2*Mathf.Cos(45*Mathf.Deg2Rad)*10;
        transform.localPosition=new Vector3(fl_PosX, 1, Params.fl_ZPosList[it_PosZ]+1+fl_OffSet);
    }

    /// <summary>
    /// The speed is negated, so a positive input moves the shot toward -x; the height is used for y
    /// and also added to z.
    /// </summary>
    public void setData(Params.ProjectileDirection projectileDirection, float fl_ProjectileSpeed, float fl_ProjectileYPos, float fl_PosX, int it_PosZ) {
        this.projectileDirection=projectileDirection;
        fl_ProejctileSpeed=-fl_ProjectileSpeed;
        fl_OffSet=transform.localScale.z/2*Mathf.Cos(45*Mathf.Deg2Rad)*10;
        transform.localPosition=new Vector3(fl_PosX, fl_ProjectileYPos, Params.fl_ZPosList[it_PosZ]+fl_ProjectileYPos+fl_OffSet);
    }

    public Params.ProjectileDirection getProjectileDirection() {
        return projectileDirection;
    }

    public void Run() {
        bl_Run=true;
    }

    public void Stop() {
        bl_Run=false;
    }
    #endregion

    #region "Colliders"
    void OnTriggerEnter(Collider col) {
        if(projectileDirection==Params.ProjectileDirection.User) {
            //Hit People
            if(col.tag=="People") {
                col.GetComponent<PeopleControl>().Stun();
                GetComponent<Animator>().SetTrigger("Destroy");
            }
            //Hit Monster
            else if(col.tag=="Monster") {
                col.GetComponent<MonsterControl>().Crash();
                GetComponent<Animator>().SetTrigger("Destroy");
            }
        }
        else if(projectileDirection==Params.ProjectileDirection.Enermy) {
            if(col.tag=="User") {
                Crash();
                GetComponent<Animator>().SetTrigger("Destroy");
            }
        }
    }

    void OnTriggerStay(Collider col) {
    }

    void OnTriggerExit(Collider col) {
    }
    #endregion

    #region "Hits"
    public void Crash() {
        // Only a player in Normal state is affected, so a hit in any other state changes nothing.
        if(GoToWorkManager.userControl.getUserState()==Params.UnitState.Normal) {
            GoToWorkManager.userControl.setUserState(Params.UnitState.Invincible);
        }
    }

    public void Destroy() {
        Destroy(gameObject);
    }
    #endregion
}
