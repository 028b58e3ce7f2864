using UnityEngine;
using UnityEngine.UI;

public class displayHealth : MonoBehaviour
{
    public Text healthText;
    /// <summary>
    /// This value is the player's health itself, not just a display; HumanMovement reads and
    /// changes it here.
    /// </summary>
    public int humanHealth = 10;
    // Update is called once per frame
    void Update()
    {
        healthText.text = "Health: " + humanHealth.ToString();
    }
}
