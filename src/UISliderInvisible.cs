/*
 * Hides a UISlider by setting its alpha to zero whenever its value is exactly zero and shows it
 * again otherwise. It checks each frame but only changes alpha when the value differs from the one
 * last seen.
 */
using UnityEngine;

public class UISliderInvisible : MonoBehaviour
{
    UISlider slider;
    float beforeValue;
	// Use this for initialization
	void Start () 
    {
        slider = GetComponent<UISlider>();

        beforeValue = slider.value;
        if(beforeValue == 0.0f)
        {
            slider.alpha = 0.0f;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (slider.value != beforeValue)
        {
            if (slider.value == 0.0f)
            {
                slider.alpha = 0.0f;
            }
            else
            {
                slider.alpha = 1.0f;
            }
            beforeValue = slider.value;
        }
	}
}
