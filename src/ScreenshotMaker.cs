/*
 * Captures the current screen into a texture, shows it on a preview object and can post it as a
 * photo through the Facebook API or throw it away. TakeScreenshot closes the left side menu and
 * only then starts the capture coroutine, which fits the preview to the screen's aspect ratio,
 * reads the frame and opens the preview. The readyToPost flag links the steps: it is set only
 * after a capture finishes, PostScreenshot does nothing without it, and CleanUp only tears down
 * the preview once it has been cleared again. canResetMessage lets ResetPostText clear the message
 * box once per preview.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

public class ScreenshotMaker : MonoBehaviour
{

    public static ScreenshotMaker instance;

    public Texture2D watermark;
    public Texture2D screenshot;

    public Material previewMaterial;
    public GameObject previewObject;
    public GameObject previewBackObject;
    public GameObject previewCamera;
	public UIInput postText;

    private bool canResetMessage = false;
    private bool readyToPost = false;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// readyToPost is cleared at once, so a post attempted while a new capture is pending is
    /// ignored. If no left menu is found, no capture is started.
    /// </summary>
    public void TakeScreenshot()
    {
        Debug.Log("TakeScreenshot");

        readyToPost = false;

        OpenSideMenu menu = OpenSideMenu.GetLeftMenu();
        if (menu != null)
        {
            // The coroutine starts from the close callback, so the capture runs only once the menu
            // has finished closing.
            menu.CloseMenu((go) =>
            {
                StartCoroutine(TakeScreenshotInternal());
            });
        }
    }

    IEnumerator TakeScreenshotInternal()
    {
        Debug.Log("TakeScreenshotInternal");

        // ReadPixels reads the current render target, so the capture waits until the frame has
        // been fully rendered.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        if (previewObject != null)
        {
            Vector3 scale = previewObject.transform.localScale;
            // Keeps the preview's height and sets its width to the screen's aspect ratio, e.g. y =
            // 1 on a 1920x1080 screen gives x = 1920 / 1080 ≈ 1.78.
            scale.x = (scale.y * width) / height;

            previewObject.transform.localScale = scale;
         }

        screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply pushes the pixels read above into the texture so the preview material can show
        // them.
        screenshot.Apply();

        readyToPost = true;

		PreviewScreenshot();
    }

    /// <summary>
    /// Clears the message box only on the first call after a preview is shown; later calls do
    /// nothing until PreviewScreenshot runs again.
    /// </summary>
    public void ResetPostText()
    {
        if (canResetMessage)
        {
            canResetMessage = false;

			if (postText != null)
				postText.value = String.Empty;
        }
    }

    void PreviewScreenshot()
    {
        Debug.Log("PreviewScreenshot");

        canResetMessage = true;

        if (previewCamera != null)
            previewCamera.SetActive(true);

        if (previewObject != null && previewMaterial != null)
        {
            if (previewBackObject != null)
                previewBackObject.SetActive(true);

            previewMaterial.mainTexture = screenshot;
            previewObject.SetActive(true);
        }
    }

	string getString(string mask)
        {
        return Localization.instance.Get(mask);
        }
    public void PostScreenshot()
    {
        Debug.Log("PostScreenshot: " + readyToPost);

        if (readyToPost && screenshot != null)
        {
            string msgText = String.Empty;
            
			// A box still showing its default text counts as no message, so the placeholder is
			// never posted.
			if (postText != null && postText.defaultText != postText.value)
                msgText = postText.value;
            
			byte[] bytes = screenshot.EncodeToPNG();

            DateTime now = DateTime.Now;
            CultureInfo ukCulture = CultureInfo.InvariantCulture;
            // The invariant culture keeps the timestamp in the file name free of culture-specific
            // digits or calendars.
            string s = now.ToString("yyyy.MM.dd hh:mm:ss", ukCulture);

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", bytes, "OpenFace_" + s + ".png");
            wwwForm.AddField("message", msgText);

            // The upload is asynchronous: the success popup appears later from the callback, while
            // the flag reset and CleanUp below run right away. The PNG was already encoded into a
            // byte array, so destroying the texture does not change what is sent.
            FB.API("me/photos", Facebook.HttpMethod.POST, (res) =>
            {
                Debug.Log("FB screenshot posted :" + res.Error);
                if (string.IsNullOrEmpty(res.Error))
                {
                    NGUI_CreatePopup.instance.CreatePopup(
					getString("POP_UP_TITLE_SUCCESS"),
					getString("POP_UP_TEXT_SCREENSHOT"),
					getString("POP_UP_BUTTON_OK"));
                }
			}, wwwForm);

            // Must be cleared before CleanUp, which only tears down the preview when readyToPost
            // is false.
            readyToPost = false;

            KontagentBinding.customEvent(msgText, null, new string[] { "SCREEN_SHOT" });
            
            CleanUp();
        }
    }

    public void CancelScreenshot()
    {
        Debug.Log("CancelScreenshot");

        readyToPost = false;

        CleanUp();
    }

    /// <summary>
    /// Both callers clear readyToPost first; a call while it is still true leaves the texture and
    /// preview in place.
    /// </summary>
    void CleanUp()
    {
        Debug.Log("CleanUp: " + readyToPost);

        if (!readyToPost)
        {
            if (screenshot != null)
			{
                Destroy(screenshot);
			}
            


            if (previewCamera != null)
                previewCamera.SetActive(false);

            if (previewObject != null && previewMaterial != null)
            {
                if (previewBackObject != null)
                    previewBackObject.SetActive(false);

                previewMaterial.mainTexture = screenshot;
                previewObject.SetActive(false);
            }
        }
    }
}
