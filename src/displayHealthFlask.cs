using UnityEngine;
using UnityEngine.UI;

public class displayHealthFlask : MonoBehaviour
{
    // an amount of health flasks human have
    public int healthFlask = 1;
    // health flask text
    public Text healthFlaskText;

    void Start()
    {
        healthFlaskText.text = "Health Flask: " + healthFlask.ToString();
    }

    // update the amount of health flask human have
    public void addHealthFlask()
    {
        healthFlask++;
        updateText();
    }

    public void usingHealthFlask()
    {
        // There is no lower bound here; callers check for a positive count before using a flask.
        healthFlask--;
        updateText();
    }

    /// <summary>
    /// Called after each change because, unlike the coin and health labels, this label is not
    /// refreshed every frame.
    /// </summary>
    public void updateText() {
        healthFlaskText.text = "Health Flask: " + healthFlask.ToString();
    }
}
