/*
 * Opens or closes the sliding preview when a drag on this slider ends with the handle at its
 * minimum value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderDragScript : MonoBehaviour , IEndDragHandler
{
    public Slider mySlider;

    public void OnEndDrag(PointerEventData eventData)
    {
        if (mySlider.value == mySlider.minValue)
        {
            //show the preview
            MainMenuControl.Instance.ToggleSlidingPreview();
        }
    }
    
}
