/*
 * Supplies logo sprites to UI Images by reading each logo from a memory cache, then from a folder
 * under the persistent data path, and otherwise downloading it from the game server. SetLogoASAP
 * either sets the sprite at once or queues the Image. One coroutine chain, marked by m_State,
 * downloads queued names one after another, writes each file to disk, caches its texture and
 * applies it to every queued Image with that name, or applies the default sprite on error. The
 * manager is a persistent singleton created from a Resources prefab, and Awake destroys any copy
 * the getter did not make.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LogoManager : MonoBehaviour
{
    static bool s_CreatingInstance = false;

    private static LogoManager m_Singleton = null;

    private const int c_logoSize = 256;
    
    public Sprite m_loadingSprite;
    public Sprite m_defaultContestLogoSprite;

    /// <summary>
    /// Maps logo file names to textures; GetTextureFromFile and successful downloads fill it.
    /// </summary>
    private Dictionary<string, Texture2D> m_CachedTextures = new Dictionary<string, Texture2D>(30);

    class WaitingLogo
    {
        public Image image = null;
        public string logoFileName = string.Empty;
    };
    /// <summary>
    /// Pending requests in arrival order; the head is the one being downloaded, and the same file
    /// name may appear for several Images.
    /// </summary>
    private List<WaitingLogo> m_logosToDownload = new List<WaitingLogo>(10);

    public enum EState
    {
        DownloadingLogos,
        Idle
    };

    private EState m_State = EState.Idle;

    void Awake()
    {
        // Only the object instantiated by the Singleton getter survives; the flag is set just
        // around that Instantiate call.
        if (s_CreatingInstance == false)
        {
            Destroy(gameObject);
            return;
        }
    }

    public static LogoManager Singleton
    {
        get
        {
            if (m_Singleton == null)
            {
                s_CreatingInstance = true;
                GameObject sm = (GameObject)Instantiate(Resources.Load("LogoManager"));
                m_Singleton = (LogoManager)sm.GetComponent(typeof(LogoManager));
                s_CreatingInstance = false;

                m_Singleton.Initialize();
            }

            return m_Singleton;
        }
    }

    void Initialize()
    {
        DontDestroyOnLoad(this);

        string filesFolder = GetFilesFolder();
        // Drops the trailing slash before checking for the folder, e.g. ".../ServerFiles/" becomes
        // ".../ServerFiles".
        filesFolder = filesFolder.Remove(filesFolder.Length - 1);
        if (!Directory.Exists(filesFolder))
        {
            Directory.CreateDirectory(filesFolder);
        }
    }

    public void SetDefaultLogo(Image image)
    {
        image.sprite = m_defaultContestLogoSprite;
    }

    public void SetLogoASAP(Image image, string logoFileName)
    {
        if (logoFileName.Length == 0)
        {
            SetDefaultLogo(image);
            return;
        }

        Sprite sp = GetLogoAsSprite(logoFileName);
        if (sp != null)
        {
            image.sprite = sp;
        }
        else
        {
            //Download from server
            WaitingLogo waitingLogo = new WaitingLogo();
            waitingLogo.image = image;
            waitingLogo.logoFileName = logoFileName;
            m_logosToDownload.Add(waitingLogo);
            // A running chain picks up the new entry itself, so a second coroutine starts only
            // when the manager is idle.
            if (m_State == EState.Idle)
            {
                StartCoroutine(DownloadNextLogo());
            }
        }
    }

    public void RemoveLogoRequest(Image image)
    {
        for (int i = 0; i < m_logosToDownload.Count; ++ i)
        {
            // If the removed entry is the one being downloaded, the download still finishes and is
            // stored and cached, but this Image is not updated.
            if (m_logosToDownload[i].image == image)
            {
                m_logosToDownload.RemoveAt(i);
                // Steps back so the element shifted into slot i is checked too.
                --i;
            }
        }
    }

    IEnumerator DownloadNextLogo()
    {
        if (m_logosToDownload.Count == 0)
        {
            m_State = EState.Idle;
            yield break;
        }
        m_State = EState.DownloadingLogos;
        // The head is read, not removed; it leaves the queue through the matching loops below,
        // together with every other request for the same name.
        WaitingLogo logoToDownload = m_logosToDownload[0];
        // The logos lie on the game server, at this path under its address.
        WWW www = new WWW(TimeManagerTD.ServerAddress + GameConfigManager.Singleton.ConfigData.logosServerPath + logoToDownload.logoFileName);
        // Suspends the coroutine until the request finishes or fails.
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Logo download error - " + www.error);
            www.Dispose();
            //Replace with default in the meantime for each in list
            for (int i = 0; i < m_logosToDownload.Count; ++ i)
            {
                if (m_logosToDownload[i].logoFileName.Equals(logoToDownload.logoFileName))
                {
                    m_logosToDownload[i].image.sprite = m_defaultContestLogoSprite;
                    m_logosToDownload.RemoveAt(i);
                    --i;
                }
            }
            // Each step starts the next one as a new coroutine; only the empty-queue branch above
            // sets Idle and ends the chain.
            StartCoroutine(DownloadNextLogo());
            yield break;
        }

        //Store to system for future use
        string uri_path = new Uri(GetFilesFolder() + logoToDownload.logoFileName).LocalPath;
        File.WriteAllBytes(uri_path, www.bytes);
        
        Texture2D texture = www.texture;
        www.Dispose();
        // Cached now, so later requests for this name skip both the disk and the network.
        m_CachedTextures.Add(logoToDownload.logoFileName, texture);
        Sprite logoSprite = GetSpriteFromTexture(texture);

        //Display in silent for each if possible
        for (int i = 0; i < m_logosToDownload.Count; ++i)
        {
            if (m_logosToDownload[i].logoFileName.Equals(logoToDownload.logoFileName))
            {
                m_logosToDownload[i].image.sprite = logoSprite;
                m_logosToDownload.RemoveAt(i);
                --i;
            }
        }

        //Start next logo download
        StartCoroutine(DownloadNextLogo());
    }

    string GetFilesFolder()
    {
        string filesFolder = Application.persistentDataPath + "/ServerFiles/";
        return filesFolder;
    }

    //THIS IS THE ONLY METHOD FOR ASK FOR SPRITE
    Sprite GetLogoAsSprite(string logoFileName)
    {
        Texture2D tex = GetTextureFromFile(logoFileName);

        if (tex == null)
        {
            return null;
        }
        else
        {
            return GetSpriteFromTexture(tex);
        }
    }

    Sprite GetSpriteFromTexture(Texture2D texture)
    {
        // Takes a 256 by 256 region from the bottom-left corner, with the pivot at bottom-left and
        // one pixel per world unit.
        Sprite sp = Sprite.Create(texture, new Rect(0, 0, c_logoSize, c_logoSize), Vector2.zero, 1);
        return sp;
    }

    void ClearCache()
    {
        m_CachedTextures.Clear();
    }

    Texture2D GetTextureFromFile(string logoFileName)
    {
        Texture2D tex = null;
        if (m_CachedTextures.TryGetValue(logoFileName, out tex))
        {
            return tex;
        }

        string uri_path = new Uri(GetFilesFolder() + logoFileName).LocalPath;
        if (!File.Exists(uri_path))
        {
            return null;
        }

        tex = new Texture2D(c_logoSize, c_logoSize, TextureFormat.ARGB32, false);
        byte[] fileData = File.ReadAllBytes(uri_path);
        // LoadImage decodes PNG or JPG data and resizes the texture to the image's own dimensions.
        bool bLoaded = tex.LoadImage(fileData);
        if (bLoaded == false)
        {
            Debug.LogError("No runtime compression done for texture " + uri_path);
            // Not cached, so the logo is downloaded again.
            return null;
        }
        else
        {
            Debug.Log("Loaded texture width " + tex.width);
            Debug.Log("Loaded texture height " + tex.height);
        }
        
        m_CachedTextures.Add(logoFileName, tex);

        return tex;
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            DestroyImmediate(gameObject);
        }
    }
}
