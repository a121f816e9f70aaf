using System;
using System.Collections;
using UnityEngine;
using GalleryService;

/// <summary>
/// Takes a photo of the screen after a delay and saves it in the device gallery.
/// </summary>
public class PhotoSessionManager : MonoBehaviour
{
    public delegate void OnPhotoSessionFinishedDelegate();
    public event OnPhotoSessionFinishedDelegate OnPhotoSessionFinished;

    public delegate void OnSavingInGalleryFailDelegate();
    public event OnSavingInGalleryFailDelegate OnSavingInGalleryFail;

    private bool _processingPhotoSession;

    public bool processingPhotoSession { get { return _processingPhotoSession; } }

    /// <summary>
    /// A call while a session runs is ignored.
    /// </summary>
    public void StartPhotoSession(float delay)
    {
        if (_processingPhotoSession)
        {
            return;
        }
        _processingPhotoSession = true;
        StartCoroutine(_PhotoSession(delay));
    }

    private IEnumerator _PhotoSession(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The frame must be fully drawn before it is read.
        yield return new WaitForEndOfFrame();

        Texture2D photo = ScreenCapture.CaptureScreenshotAsTexture();
        byte[] png = photo.EncodeToPNG();
        Destroy(photo);

        string fileName = string.Format("photo_{0}.png", DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"));
        if (Gallery.SaveImage(png, fileName))
        {
            Debug.Log("[PhotoSessionManager] Photo saved " + fileName);
            if (OnPhotoSessionFinished != null)
            {
                OnPhotoSessionFinished();
            }
        }
        else
        {
            Debug.LogWarning("[PhotoSessionManager] Photo not saved in gallery");
            if (OnSavingInGalleryFail != null)
            {
                OnSavingInGalleryFail();
            }
        }
        _processingPhotoSession = false;
    }
}
