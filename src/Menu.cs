using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    // this function is called when player wants to retry current level
    public void restart() {
        // Reloads the current scene to reset all state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // this function is called when player wants to quit current game
    public void quit() {
        Application.Quit();
    }
}
