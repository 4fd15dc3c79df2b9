/*
 * Adds an inspector context-menu command that saves a PNG screenshot into the ACH_PICS folder.
 */
using UnityEngine;

public class TakeALovelyPicture : MonoBehaviour
{
    string folderName = "ACH_PICS/";
    [SerializeField] int numbero;
    [SerializeField] string pictureName = "";

    [ContextMenu("TAKE A PICTURE")]
    void TakePicture()
    {
        ScreenCapture.CaptureScreenshot(folderName + numbero.ToString() + "_" + pictureName + ".png");
        // Counting up puts a new number in front of each file name, so repeated captures do not
        // overwrite each other.
        numbero++;
    }
}
