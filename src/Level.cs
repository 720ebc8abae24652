/*
 * On Awake, the first instance becomes the static ins, moves Car and plyr onto their marker
 * transforms, and passes text to Popwindows.instance.DisplayInstructions.
 */
using UnityEngine;

public class Level : MonoBehaviour
{     
    public static Level ins;
    public Transform carPos, Car, plyerPos, plyr;
    public string text;

    void Awake()
    {
        if (ins == null) ins = this;
        else return;
        Car.position = carPos.position;
        Car.rotation = carPos.rotation;
        plyr.position = plyerPos.position;
        plyr.rotation = plyerPos.rotation;

        Popwindows.instance.DisplayInstructions(text);
    }


    void Start()
    {

    }
}
