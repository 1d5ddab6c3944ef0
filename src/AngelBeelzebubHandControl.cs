using UnityEngine;

public class AngelBeelzebubHandControl : MonoBehaviour
{
    public AngelBeelzebubHandControl()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Destroys the whole hand object, not just this component.
    /// </summary>
    public void Remove()
    {
        Destroy(gameObject);
    }
}
