using UnityEngine;

public class rotate_scripte : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 90 degrees per second about the z axis, independent of frame rate.
        transform.Rotate(0, 0, Time.deltaTime * 90);
    }
}
