using UnityEngine;

/// <summary>
/// Has no behaviour; both methods are empty.
/// </summary>
public class home_script : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
