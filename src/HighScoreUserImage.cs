using System;
using System.Collections;
using UnityEngine;

public class HighScoreUserImage : MonoBehaviour {
    private string url = string.Empty;

    private bool isDirty;
    
    public Material imageMaterial;

    public Texture myTexture;

    public Action onImageLoaded;

    public void init(string imageURL) {
        url = imageURL;
        isDirty = true;
    }

    /// <summary>
    /// The download starts from Update rather than init, so init can be called before the component
    /// is active; the flag is cleared first so one init starts only one download.
    /// </summary>
    public void Update() {
        if (isDirty) {
            isDirty = false;
            StartCoroutine(loadImage(url));
            url = string.Empty;
        }
    }

    public void initWithTexture(Texture2D imageTexture) {
        imageMaterial.mainTexture = imageTexture;
    }

    /// <summary>
    /// Each finished download destroys the previous texture before replacing it, so repeated loads
    /// do not pile up textures; a failed one keeps the previous texture and reports nothing.
    /// </summary>
    private IEnumerator loadImage(string imageURL) {
        var imageWWW = new WWW(imageURL);
        yield return imageWWW;
        if (imageWWW.error != null) {
            imageWWW.Dispose();
            yield break;
        }
        if (myTexture != null) {
            GameObject.Destroy(myTexture);
        }
        myTexture = imageWWW.texture;
        imageWWW.Dispose();
        if (onImageLoaded != null) {
            onImageLoaded();
        }
    }

    public void OnDestroy() {
        if (myTexture != null) {
            GameObject.Destroy(myTexture);
        }
    }
}
