using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.VFX;
using System.Threading.Tasks;

public class ImageDownloaderAsync : MonoBehaviour
{
    public InputField urlInputField; // Input field to enter the image URL
    public Button downloadButton;    // Button to trigger the download
    public VisualEffect vfxEffect;   // Reference to the VFX Graph
    public string imageUrl;    
    Texture2D downloadedTexture;     // The last downloaded texture, released when a new one replaces it

    void Start()
    {
        // Attach button click listener
        downloadButton.onClick.AddListener(OnDownloadButtonClick);
    }

    /// <summary>
    /// async void because it is a button callback; exceptions here are not awaited by any caller.
    /// </summary>
    async void OnDownloadButtonClick()
    {

        imageUrl = urlInputField.text;
      
        if (IsValidImageUrl(imageUrl))
        {
            Debug.Log("Valid image URL: " + imageUrl);
            await DownloadImageAsync(imageUrl);  // Asynchronously download the image
        }
        else
        {
            Debug.LogError("Invalid URL or unsupported format. Please enter a .jpg or .png URL.");
        }
    }

 
    bool IsValidImageUrl(string url)
    {
        // Case-sensitive suffix test, so ".JPG" or a URL with a query string after ".png" is
        // rejected.
        return url.EndsWith(".jpg") || url.EndsWith(".png");  // Check if the URL ends with .jpg or .png
    }

 
    async Task DownloadImageAsync(string url)
    {
        // The using block disposes the request, and its download handler, once the texture has
        // been read.
        using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(url))
        {
            var asyncOperation = webRequest.SendWebRequest();  // Send the web request

     
            // Task.Yield resumes on Unity's main thread context, so the request is polled roughly
            // once per frame without blocking.
            while (!asyncOperation.isDone)
            {
                await Task.Yield();  // Wait for the download to complete
            }

           
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                
                // The texture is read only after a successful result.
                Texture2D texture = ((DownloadHandlerTexture)webRequest.downloadHandler).texture;
                Debug.Log("Image downloaded successfully!");
                ApplyTextureToVFXGraph(texture);  // Apply the downloaded texture to the VFX Graph
                if (downloadedTexture != null)
                {
                    Destroy(downloadedTexture);
                }
                downloadedTexture = texture;
            }
            else
            {
                Debug.LogError("Failed to download image: " + webRequest.error);  // Log if there is an error
            }
        }
    }
    
    void ApplyTextureToVFXGraph(Texture2D texture)
    {
        if (vfxEffect != null)
        {
            
            // The property name must match an exposed Texture property on the VFX Graph, otherwise
            // the set has no visible effect.
            vfxEffect.SetTexture("ParticleTexture", texture);
            Debug.Log("Texture applied to VFX Graph.");
        }
        else
        {
            Debug.LogError("VisualEffect component not assigned!");  // Log if the VFX Graph is not assigned
        }
    }

}
