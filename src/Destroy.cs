/*
 * Hides its GameObject five seconds after Start and tracks whether the last trigger touched an
 * object named Target; any collision clears that flag and spawns WastedPrefab at the first contact
 * point.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    public bool isPizzaDeliverd;
    public GameObject WastedPrefab;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("SetActive", 5);
    }

    void SetActive()
    {
        gameObject.SetActive(false);
    }
    private void OnCollisionEnter(Collision col)
    {
        isPizzaDeliverd = false;
        Instantiate(WastedPrefab, col.contacts[0].point, Quaternion.identity);
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Target")
            isPizzaDeliverd = true;
        else
            isPizzaDeliverd = false;

    }

}
