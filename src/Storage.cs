using UnityEngine;

public class Storage : MonoBehaviour
{
    private string st_OriginPath = "D:/";

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public WWW getResource(string st_Path)
    {
        // Paths are relative to the fixed drive folder and fetched through the file scheme.
        string st_Dir = "file://" + st_OriginPath + "/" + st_Path;

        // The request starts at construction; wait until it is done before reading results.
        return new WWW(st_Dir);
    }
}
