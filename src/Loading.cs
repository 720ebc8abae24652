using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;


public class Loading : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        // Keeps the loading screen up one second, then replaces it with MainScene.
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("MainScene");

    }
    private void OnGui()
    {

    }

}
