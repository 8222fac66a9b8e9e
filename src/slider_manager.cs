using UnityEngine;
using UnityEngine.UI;
public class slider_manager : MonoBehaviour
{
    public Slider slider;
    private HPManager hpmanager;
    // Start is called before the first frame update
    void Start()
    {
        hpmanager = GetComponent<HPManager>();
        // The slider maximum is read once, so later maxHP changes are not shown.
        slider.maxValue = hpmanager.maxHP;
        slider.value = hpmanager.CurrentHP();
        
    }

    // Update is called once per frame
    void Update()
    {
        slider.value = hpmanager.CurrentHP();
    }
}
