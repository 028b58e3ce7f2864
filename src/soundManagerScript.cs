/*
 * Plays sound effects for other scripts through one AudioSource. Start loads each clip by name
 * from a Resources folder, which replaces any clip set in the Inspector, and a name with no
 * matching asset leaves that field null. Each play method uses PlayOneShot, so sounds overlap on
 * the source instead of cutting each other off.
 */
using UnityEngine;

public class soundManagerScript : MonoBehaviour
{
    // sound that we will be change
    // such as sound effect
    public AudioClip orcHurt;
    public AudioClip orcDeath;
    public AudioClip background;
    public AudioClip sword;
    public AudioClip coin;
    public AudioClip purchase;
    public AudioClip healing;
    public AudioClip humanHurt;
    public AudioClip wrong;
    public AudioClip losing;
    public AudioClip victory;
    public AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        orcHurt = Resources.Load<AudioClip>("Orc hurt");
        orcDeath = Resources.Load<AudioClip>("Orc death");
        sword = Resources.Load<AudioClip>("sword sound");
        coin = Resources.Load<AudioClip>("Coin sound");
        purchase = Resources.Load<AudioClip>("purchase sound");
        healing = Resources.Load<AudioClip>("healing");
        humanHurt = Resources.Load<AudioClip>("Human hurt sound");
        wrong = Resources.Load<AudioClip>("wrong");
        losing = Resources.Load<AudioClip>("losing sound");
        victory = Resources.Load<AudioClip>("victory sound");
        // The AudioSource must be on the same object as this script, since every play method plays
        // through it.
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Picks a clip by exact string match. OrcScript_2 passes "Orc hurt" or "Orc death", and any
    /// other string plays nothing.
    /// </summary>
    public void playOrcSound(string sound)
    {
        if (sound == "Orc hurt")
        {
            audioSource.PlayOneShot(orcHurt);
        }
        else if (sound == "Orc death")
        {
            audioSource.PlayOneShot(orcDeath);
        }
    }

    public void playSwordSound()
    {
        audioSource.PlayOneShot(sword);
    }

    public void playCoinSound()
    {
        audioSource.PlayOneShot(coin);
    }

    public void playPurchaseSound()
    {
        audioSource.PlayOneShot(purchase);
    }

    public void playHealingSound()
    {
        audioSource.PlayOneShot(healing);
    }

    public void playHumanHurtSound()
    {
        audioSource.PlayOneShot(humanHurt);
    }

    public void playWrongSound()
    {
        audioSource.PlayOneShot(wrong);
    }

    public void playLosingSound()
    {
        audioSource.PlayOneShot(losing);
    }

    public void playVictorySound()
    {
        audioSource.PlayOneShot(victory);
    }
}
