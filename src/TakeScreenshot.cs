/*
 * Renders cameras into an offscreen RenderTexture at a fixed 16:9 or 4:3 size, reads the pixels
 * into a Texture2D, and writes a PNG. One path uses a single camera and another layers several
 * cameras into one image. Both name the file through ScreenShotName and open it with
 * Application.OpenURL afterwards.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
    public Camera gameCam;
    public Camera[] allCameras;
    public int resWidth16by9 = 2208;
    public int resHeight16by9 = 1242;
    public int resWidth4by3 = 2732;
    public int resHeight4by3 = 2048;

    private bool takeHiResShot;

    private void Update()
    {
    }

    /// <summary>
    /// Takes a single-camera shot and a combined shot, both at the 16:9 size, then waits a tenth of
    /// a second.
    /// </summary>
    private IEnumerator TakeScreenshots()
    {
        SaveScreenshot(false);
        SaveScreenShotWithMultipleCameras(false);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Numbers the file as one more than the files already in the folder. With 4 files at
    /// 2208x1242, the name ends "screen5_2208x1242.png". Directory.GetFiles throws if the folder
    /// does not exist.
    /// </summary>
    public static string ScreenShotName(int width, int height)
    {
        int fileCount = Directory.GetFiles("C:\\Users\\Developer\\Desktop\\PokerWorldScreenshots\\").Length;
        return string.Format("{0}/screen{3}_{1}x{2}.png",
                             @"C:\Users\Developer\Desktop\PokerWorldScreenshots\",
                             width, height,
                             (fileCount + 1));
    }

    private void SaveScreenshot(bool aspect4by3)
    {
        int resWidth = 0;
        int resHeight = 0;

        if (aspect4by3)
        {
            resWidth = resWidth4by3;
            resHeight = resHeight4by3;
        }
        else
        {
            resWidth = resWidth16by9;
            resHeight = resHeight16by9;
        }

        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        gameCam.targetTexture = rt;
        gameCam.Render();
        // ReadPixels copies from RenderTexture.active, so the rendered texture must be made active
        // first.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        // Clearing the target lets the camera draw to the screen again before the texture is
        // destroyed.
        gameCam.targetTexture = null;
        RenderTexture.active = null; // added to avoid errors
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = ScreenShotName(resWidth, resHeight);
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
        Application.OpenURL(filename);
        takeHiResShot = false;
    }

    private void SaveScreenShotWithMultipleCameras(bool aspect4by3)
    {
        int resWidth = 0;
        int resHeight = 0;

        if (aspect4by3)
        {
            resWidth = resWidth4by3;
            resHeight = resHeight4by3;
        }
        else
        {
            resWidth = resWidth16by9;
            resHeight = resHeight16by9;
        }

        if (allCameras.Length == 0)
        {
            Debug.LogWarning("No camera's assigned for combined screenshot");
            return;
        }

        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        Texture2D final = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        // Changes the window to the capture size in windowed mode, and the code does not restore
        // it afterwards.
        Screen.SetResolution(resWidth, resHeight, false);

        //set RenderTexture to the cameras
        for (int i = 0; i < allCameras.Length; i++)
        {
            Camera cam = allCameras[i];
            RenderTexture camRT = cam.targetTexture;       //remembering the actual RT

            // Each camera renders into the same texture in array order, so later cameras draw on
            // top of earlier ones.
            cam.targetTexture = rt;
            cam.Render();
            cam.targetTexture = camRT;       //applying the original RT to the camera
        }

        //read to tex2D
        RenderTexture.active = rt;
        final.ReadPixels(new Rect(0, 0, final.width, final.height), 0, 0);
        RenderTexture.active = null;
        Destroy(rt);

        for (int i = 0; i < allCameras.Length; i++)
        {
            // Resets each camera's aspect to follow the current screen after the resolution
            // change.
            allCameras[i].ResetAspect();
        }

        //save final screenshot
        byte[] bytes = final.EncodeToPNG();
        string filename = ScreenShotName(resWidth, resHeight);
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
        Application.OpenURL(filename);
    }
}
