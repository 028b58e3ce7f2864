using UnityEngine;
using UnityEngine.UI;

public class CoinScript : MonoBehaviour
{    
    // initial sound
    public soundManagerScript soundManager;
    // getting the script
    public displayCoin coinTextScript;
    // Start is called before the first frame update
    void Start()
    {
        // These lookups go by scene object name, so renaming "Sound Manager" or "Canvas" leaves
        // the fields null and the trigger throws.
        soundManager = GameObject.Find("Sound Manager").GetComponent<soundManagerScript>();
        coinTextScript = GameObject.Find("Canvas").GetComponentInChildren<displayCoin>();

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // if human touching coin
        // then coin will be destroy 
        if (other.gameObject.name == "Human")
        {
            // play coin sound
            soundManager.playCoinSound();
            // The counter is only shown on screen by displayCoin.Update, which reads it every
            // frame.
            coinTextScript.coinText++;
            // Destroying right away stops a second trigger in the same step from counting the coin
            // twice.
            Destroy(gameObject);
        }
    }
}
