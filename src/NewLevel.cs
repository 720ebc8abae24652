using UnityEngine;

public class NewLevel : MonoBehaviour
{
    public int index;
    public GameObject BounsLevel;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnTriggerEnter(Collider col)
    {
        // Matched by name alone; disabling this trigger afterward stops repeats.
        if (col.gameObject.name == "Collider")
        {
            BounsLevel.SetActive(true);

            gameObject.SetActive(false);
        }
    }
}
