using UnityEngine;
using UnityEngine.UI;

public class ShopScript : MonoBehaviour
{
    public displayCoin coin;
    public displayHealthFlask healthFlask;
    // human will need coin to purchase health flask
    public soundManagerScript soundManager;

    void Start()
    {
        coin = GameObject.Find("Coin symbol").GetComponentInChildren<displayCoin>();
        healthFlask = GameObject.Find("Health flask symbol").GetComponentInChildren<displayHealthFlask>();
        soundManager = GameObject.Find("Sound Manager").GetComponent<soundManagerScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A flask costs 2 coins. The check stops the coin count from going below zero.
    /// </summary>
    public void buyHealthFlask()
    {
        // every heal flask will cost 2 coin
        if (coin.coinText >= 2)
        {
            // adding a health flask
            healthFlask.addHealthFlask();

            // play purchasing sound
            soundManager.playPurchaseSound();

            // lowering the number of coins
            coin.coinText -= 2;
        }
        else
        {
            // play wrong sound
            soundManager.playWrongSound();
        }
    }
}
