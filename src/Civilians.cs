using UnityEngine;

public class Civilians : MonoBehaviour
{
    Transform player;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Looked up lazily: an object tagged Player must exist by this Update.
        if (!player)
            player = GameObject.FindGameObjectWithTag("Player").transform;
        transform.LookAt(player);
    }
}
