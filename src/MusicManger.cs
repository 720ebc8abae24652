/*
 * Keeps one music player alive across scene loads; Music picks a clip by the active scene's name
 * when it is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManger : MonoBehaviour
{
    public static MusicManger ins;
    AudioSource audio;
    public AudioClip[] clips;

    private void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
        else
        {
            // A later copy destroys itself, so only the first instance survives.
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        audio = this.gameObject.GetComponent<AudioSource>();
    }

    public void Music()
    {
        Scene scene = SceneManager.GetActiveScene();
        // Unmatched scenes leave the current clip playing; MainScene and "Scene 2" share clips[1].
        if (scene.name == "InAppPurchase")
        {
            audio.clip = clips[0];
            audio.Play();
        }
        if (scene.name == "MainScene")
        {
            audio.clip = clips[1];
            audio.Play();
        }
        if (scene.name == "Scene 2")
        {
            audio.clip = clips[1];
            audio.Play();
        }

    }
}
