/*
 * Keeps one instance in ins and destroys later copies. Start then activates the level and player
 * chosen by the saved CurrentLevel and SelectedCar prefs and hands that player to the camera and
 * minimap.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{

    public static LevelManager ins;
    public GameObject[] levels;
    public GameObject[] players;
    [HideInInspector]
    public Transform PlayerTransform;
    public int argu, playerIndex;
    public RCC_Camera BikeCam;
    public bl_MiniMap Map;

    void Awake()
    {
        if (ins == null)
            ins = this;
        else
            Destroy(gameObject);
        
        
    }
    void Start()
    {
        if(MusicManger.ins)
        MusicManger.ins.Music();

        // CurrentLevel is stored one-based (default 1); subtracting one gives the array index, so
        // level 1 opens levels[0].
        argu = PlayerPrefs.GetInt("CurrentLevel", 1);
        argu--;
        playerIndex = PlayerPrefs.GetInt("SelectedCar", 0);
        levels[argu].SetActive(true);
        players[playerIndex].SetActive(true);
        PlayerTransform = players[playerIndex].transform;
        BikeCam.SetPlayerCar(players[playerIndex]);
        Map.m_Target = PlayerTransform.gameObject;

    }

    public void DisablePlayer(bool value)
    {
        players[playerIndex].SetActive(value);
    }
}
