/*
 * Loads images from URLs into sprites and caches them by URL, so a repeat request gets the cached
 * sprite at once without a download.
 */
using System;
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using System.IO;
public class TextureDownloader : MonoBehaviour
{
    /// <summary>
    /// Created in Start, so GetImage needs Start to have run.
    /// </summary>
    Dictionary<string, Sprite> images;

    void Start()
    {
        images = new Dictionary<string, Sprite>();
    }

    public void GetImage(string url, Action<Sprite> callback)
    {
        if (images.ContainsKey(url))
        {
            if (callback != null)
            {
                callback(images[url]);
            }
        }
        else
        {
            // Requests for a URL still downloading each start their own download; the last one to
            // finish overwrites the cache entry.
            StartCoroutine(DownloadImage(url, callback));
        }
    }

    IEnumerator DownloadImage(string url, Action<Sprite> callback)
    {
        WWW www = new WWW(url);

        yield return www;

        // On a download error the callback is never invoked.
        if (String.IsNullOrEmpty(www.error))
        {
            // LoadImageIntoTexture resizes this 1x1 placeholder to the image size, and the sprite
            // covers the whole texture with a centered pivot.
            Texture2D texture = new Texture2D(1, 1);
             
            www.LoadImageIntoTexture(texture);
            Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
            if (image != null)
            {
                images[url] = image;

                if (callback != null)
                {
                    callback(image);
                }
            }
            else if (callback != null)
            {
                callback(null);
            }
        }
    }
}
