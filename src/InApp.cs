/*
 * Runs a vehicle shop. Spawn cycles through selectableVehicles, showing one at a time;
 * CheckCarPrice then sets the price, showing Buy and hiding Play; UnlockCar shows Play again if
 * PlayerPrefs marks that car's GameObject name as owned. Coins live in the PlayerScore pref, which
 * Start loads and BuyNow and ifVideoWatched rewrite. BuyItem opens BuyWindow or NotEnoughCoins
 * depending on the balance, and BuyNow charges CarPrice, stores the car as owned and unlocks it.
 * Play saves the chosen index as SelectedCar, then loads LevelSelect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InApp : MonoBehaviour
{
    public GameObject[] selectableVehicles;
    /// <summary>
    /// Index of the one active vehicle; Spawn keeps it between 0 and selectableVehicles.Length - 1,
    /// wrapping at both ends.
    /// </summary>
    public int selectedCarIndex;
    public int selectedBehaviorIndex;
    public GameObject Parent;
    /// <summary>
    /// Set by CheckCarPrice and copied to priceText every LateUpdate.
    /// </summary>
    public int CarPrice;
    /// <summary>
    /// Coin balance, loaded from the PlayerScore pref in Start and lowered by BuyNow.
    /// </summary>
    public int PlayerScore;
    public Text PSText;
    public Text priceText;
    public GameObject Playbtn;
    public GameObject Buybtn;
    public GameObject BuyWindow;
    public GameObject NotEnoughCoins;
    GameObject newVehicle;
    private static Dictionary<string, int> mv;

    /// <summary>
    /// Only stores the index; it does not change which vehicle is shown or update the price.
    /// </summary>
    public void SelectVehicle (int index)
    {
        selectedCarIndex = index;

    }
    private void LateUpdate()
    {
        // Refreshed every frame so the label follows any CarPrice change without an explicit call.
        priceText.text = CarPrice.ToString();

    }

    public void Start()
    {

        // Spawn(true) steps forward from the serialized index, so with index 0 the shop opens on
        // vehicle 1.
        Spawn(true);
        PlayerScore = PlayerPrefs.GetInt("PlayerScore");
        PSText.text = PlayerScore.ToString();


    }

    /// <summary>
    /// Keyed by array index, not GameObject name. Indexes outside 0 to 9 match no case and leave
    /// CarPrice and the buttons unchanged. Index 1 costs nothing and leaves Play as it was.
    /// </summary>
    public void CheckCarPrice(int index)
    {
        switch (index)
        {
            case 0:
                CarPrice = 11000;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 1:
                CarPrice = 0;
                Buybtn.SetActive(false);
                break;
            case 2:
                CarPrice = 4500;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 3:
                CarPrice = 7500;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 4:
                CarPrice = 1100;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 5:
                CarPrice = 25000;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 6:
                CarPrice = 30000;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 7:
                CarPrice = 35000;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 8:
                CarPrice = 38000;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;
            case 9:
                CarPrice = 40000;
                Buybtn.SetActive(true);
                Playbtn.SetActive(false);
                break;

        }
    }

    public void Spawn(bool next)
    {

        if (next == true)
        {

            selectableVehicles[selectedCarIndex].SetActive(false);
            // Example: with 10 vehicles at index 9, stepping forward gives 10, which wraps to 0.
            selectedCarIndex++;
            if (selectedCarIndex > selectableVehicles.Length - 1)
            { selectedCarIndex = 0; }
            selectableVehicles[selectedCarIndex].SetActive(true);

        }
        if (next == false)
        {

            selectableVehicles[selectedCarIndex].SetActive(false);
            // Stepping back from 0 gives -1, which wraps to the last index.
            selectedCarIndex--;
            if (selectedCarIndex < 0)
            { selectedCarIndex = selectableVehicles.Length - 1; }
            selectableVehicles[selectedCarIndex].SetActive(true);

        }

        CheckCarPrice(selectedCarIndex);
        // Must run after CheckCarPrice. UnlockCar only switches Play on, so the locked state set
        // by CheckCarPrice stands unless the car is owned. It matches GameObject names "0" to "9";
        // other names change nothing.
        UnlockCar(selectableVehicles[selectedCarIndex].gameObject.name);

    }

    public void Play()
    {

        // LevelManager reads this key in the next scene to choose which player object to activate.
        PlayerPrefs.SetInt("SelectedCar", selectedCarIndex);
        SceneManager.LoadScene("LevelSelect");

    }

    public void SelectBehavior(int index)
    {

        selectedBehaviorIndex = index;

    }

    public void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);


    }

    public void Quit()
    {
        Application.Quit();
    }

    public void BuyItem()
    {
        // A balance equal to the price counts as enough. This only opens the confirm window;
        // BuyNow does the charging.
        if (PlayerScore >= CarPrice)
        {
            BuyWindow.SetActive(true);

        }
        else
        {
            NotEnoughMoney();
        }

    }
    public void BuyNow()
    {
        // There is no balance check here, so BuyNow depends on BuyItem having opened BuyWindow
        // only when PlayerScore covered CarPrice.
        PlayerScore -= CarPrice;
        PlayerPrefs.SetInt("PlayerScore", PlayerScore);
        PSText.text = PlayerScore.ToString();
        // Ownership is keyed by the vehicle's GameObject name, the same key UnlockCar reads, so
        // renaming a vehicle loses its purchase.
        PlayerPrefs.SetInt(selectableVehicles[selectedCarIndex].gameObject.name, 1);
        BuyWindow.SetActive(false);

        UnlockCar(selectableVehicles[selectedCarIndex].gameObject.name);


    }
    public void BuyLater()
    {
        BuyWindow.SetActive(false);
        NotEnoughCoins.SetActive(false);

    }
    public void NotEnoughMoney()
    {
        BuyWindow.SetActive(false);
        NotEnoughCoins.SetActive(true);
    }
    /// <summary>
    /// The name argument picks the case, but each case reads the pref for the currently selected
    /// vehicle's name; both callers here pass that same name.
    /// </summary>
    public void UnlockCar(string name)
    {

        switch (name)
        {
            // A vehicle named "1" always gets Buy off and Play on, whatever its pref holds.
            case "1":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                else
                {

                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;

            case "0":
            case "2":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "3":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "4":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "5":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "6":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "7":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "8":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
            case "9":
                if (PlayerPrefs.GetInt(selectableVehicles[selectedCarIndex].gameObject.name) == 1)
                {
                    Buybtn.SetActive(false);
                    Playbtn.SetActive(true);
                }
                break;
        }

    }
    public void ifVideoWatched()
    {
        // Example: a stored 1200 becomes 1700 and is shown. The PlayerScore field is not changed
        // here.
        int coins = PlayerPrefs.GetInt("PlayerScore", 0);
        PlayerPrefs.SetInt("PlayerScore", coins + 500);
        PSText.text = PlayerPrefs.GetInt("PlayerScore", 0).ToString();
    }



}
