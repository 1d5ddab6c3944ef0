/*
 * Pooled effect object. setData activates it, fires its animation trigger and takes it out of the
 * shared pool list. Remove deactivates it and adds it back to that list.
 */
using System.Collections;
using UnityEngine;

public class RainCircleControl : MonoBehaviour
{
    private ArrayList al_PoolList;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(int it_Sort, ArrayList al_PoolList)
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("RainCircle" + 1);

        // The first pool list passed in is kept, and Remove returns the object to that list.
        if (this.al_PoolList == null)
            this.al_PoolList = al_PoolList;
        if (al_PoolList.Contains(gameObject))
            al_PoolList.Remove(gameObject);
    }

    public void Remove()
    {
        gameObject.SetActive(false);
        al_PoolList.Add(gameObject);
    }
}
