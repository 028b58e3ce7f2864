using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartGame : MonoBehaviour
{
    public soundManagerScript soundManagerScript;
    public AudioSource backgroundmusic;
    public GameObject restartUI;

    // Start is called before the first frame update
    void Start()
    {
        soundManagerScript = GameObject.Find("Sound Manager").GetComponent<soundManagerScript>();
        backgroundmusic = GameObject.Find("Background music").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Shows the restart screen once the player's health reaches zero.
    /// </summary>
    public void losing() {
        // turn off background music and turn on losing music
        backgroundmusic.Stop();
        soundManagerScript.playLosingSound();

        // show restart UI
        // the criteria of winning is to kill 15 orcs
        restartUI.SetActive(true);
    }

    // this function will be called when player want to retry this game
    public void retry() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Victory() {
        // turn off background music
        backgroundmusic.Stop();

        // play victory sound
        soundManagerScript.playVictorySound();
    }
}
