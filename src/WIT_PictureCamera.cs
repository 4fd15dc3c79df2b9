/*
 * Saves screenshots into ACH_PICS and can open that folder through the Windows shell.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class WIT_PictureCamera : MonoBehaviour
{
    string folderName = "ACH_PICS/";
    [SerializeField] int numbero;
    [SerializeField] string pictureName = "";

    [DllImport("shell32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

    public void Take_Picture()
    {
        // There is no counter in the name, so a capture with the same pictureName replaces the
        // previous file.
        ScreenCapture.CaptureScreenshot(folderName + pictureName + ".png");
    }

    public void OpenTheFolder()
    {
        // The folder path is taken one level above Application.dataPath; nothing opens if that
        // folder does not exist yet.
        string folderPath = Path.GetFullPath(Application.dataPath + @"/../" + folderName);

        if (Directory.Exists(folderPath))
        {
            IntPtr result = ShellExecute(IntPtr.Zero, "open", folderPath, null, null, 5);
        }
    }


}
