/*
 * Maps the slider's continuous value to a square piece count from 9 to 225 and shows that count in
 * a text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderScript : MonoBehaviour
{

    public Slider mySlider;

    public Text noOfPicecesDisplay;

    /// <summary>
    /// Static, so other code can read the last chosen count without a reference to the slider.
    /// </summary>
    public static int noOfPieces;
    
    /// <summary>
    /// Each value band maps to one square count, and a band's lower bound belongs to the higher
    /// count. For example, 11.9 gives 9, 12 gives 16, 100 gives 100 and anything from 210 up gives
    /// 225. The count and the text are only updated when this method runs.
    /// </summary>
    public void OnValueChange()
    {
        if (mySlider.value < 12f)
        {
            noOfPieces = 9;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 12f && mySlider.value < 20f)
        {
            noOfPieces = 16;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 20f && mySlider.value < 30f)
        {
            noOfPieces = 25;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 30f && mySlider.value < 42f)
        {
            noOfPieces = 36;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 42f && mySlider.value < 57)
        {
            noOfPieces = 49;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 57f && mySlider.value < 72)
        {
            noOfPieces = 64;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 72f && mySlider.value < 91f)
        {
            noOfPieces = 81;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 91f && mySlider.value < 111f)
        {
            noOfPieces = 100;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 111f && mySlider.value < 132f)
        {
            noOfPieces = 121;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 132f && mySlider.value < 155)
        {
            noOfPieces = 144;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 155f && mySlider.value < 185f)
        {
            noOfPieces = 169;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 185f && mySlider.value < 210)
        {
            noOfPieces = 196;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
        else if(mySlider.value >= 210f)
        {
            noOfPieces = 225;
            noOfPicecesDisplay.text = noOfPieces.ToString();
        }
    }

    public void SetSliderValue(int _value)
    {
        // The int is converted to a float, and the slider clamps it to its own minimum and
        // maximum.
        mySlider.value = _value;
    }
}
