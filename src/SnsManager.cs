/*
 * Captures the current screen to a PNG in the app's persistent data folder when the Facebook or
 * Twitter handler is clicked, then calls a completion callback from the capture coroutine.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;


public class SnsManager : MonoBehaviour
{
    const string PICTURE_PATH = "screenshot.png";
    static Action s_ImageGetAction;
    static Action s_PublicityGetAction;
    string imagePath
    {
        get
        {
            // Fixed file name, so each capture overwrites the previous screenshot.
            return Application.persistentDataPath + "/" + PICTURE_PATH;
        }
    }



    public void ClickOnLine()
    {
    }


    public void ClickOnFaceBook()
    {
        base.StartCoroutine(SaveScreenCaptureImage(()=>{}));
    }


    public void ClickOnTwitter()
    {
        base.StartCoroutine(SaveScreenCaptureImage(()=>{}));
    }
        
    IEnumerator SaveScreenCaptureImage(Action action)
    {
        // ReadPixels reads the frame buffer, so the capture waits until rendering of the current
        // frame has finished.
        yield return new WaitForEndOfFrame();

        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        byte[] pngBytes = texture.EncodeToPNG();

		File.WriteAllBytes(imagePath, pngBytes);

        // The temporary full-screen texture is destroyed right after encoding to release its
        // memory.
        Destroy(texture);

        action();
    }

    static void OnFinishImageGet(){}
    static void OnFinishPublicityGet(){}

}
