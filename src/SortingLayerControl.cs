using UnityEngine;

public class SortingLayerControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The "UI" sorting layer must exist in the project settings.
        GetComponent<SkinnedMeshRenderer>().sortingLayerName = "UI";
        // Order 2 draws above renderers with lower orders in that layer.
        GetComponent<SkinnedMeshRenderer>().sortingOrder = 2;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
