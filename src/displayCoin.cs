using UnityEngine;
using UnityEngine.UI;

public class displayCoin : MonoBehaviour
{
    /// <summary>
    /// Despite its name this holds the coin count; ShopScript and CoinScript change it directly.
    /// </summary>
    public int coinText;
    public Text coin;
    // Start is called before the first frame update
    void Start()
    {
        coin.text = "Coint: 0";
    }

    // Update is called once per frame
    void Update()
    {
        // The label is rebuilt every frame, so outside code can change coinText without calling
        // back here.
        coin.text = "Coint: " + coinText.ToString();
    }
}
