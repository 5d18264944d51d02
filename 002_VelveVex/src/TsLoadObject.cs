/*
 * Holds one loaded asset's reference count, its lowercased file name, directory and path, the
 * loaders waiting on it, and the loaded objects. OnLoadCompleted forwards completion to every
 * registered loader. Increment and Decrement track users; when the count reaches exactly zero the
 * object removes itself from TsLoaderManager, logs the deleted file name and destroys the asset,
 * including the textures behind an atlas or font.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class TsLoadObject : System.IDisposable
{
    /// <summary>
    /// Decrement unloads only on reaching exactly 0; a further call goes to -1 without unloading
    /// again.
    /// </summary>
    public int current_refCount = 0;

    public List<TsLoader> Loaders = new List<TsLoader>();
    public string fileName = string.Empty;
    public string fileDir = string.Empty;
    public string filePath = string.Empty;
    public List<UnityEngine.Object> ObjList = new List<UnityEngine.Object>();

    public TsLoadObject(string filename, string fileDir, string filePath)
    {
        // Null or empty arguments leave the field as string.Empty; others are stored lowercased.
        if (string.IsNullOrEmpty(filename) == false)
        {
            this.fileName = filename.ToLower();
        }

        if (string.IsNullOrEmpty(fileDir) == false)
        {
            this.fileDir = fileDir.ToLower();
        }

        if (string.IsNullOrEmpty(filePath) == false)
        {
            this.filePath = filePath.ToLower();
        }
    }

    public TsLoadObject(TsLoader loader)
    {
        if (string.IsNullOrEmpty(loader.Request.FileName) == false)
        {
            this.fileName = loader.Request.FileName.ToLower();
        }

        if (string.IsNullOrEmpty(loader.Request.FileDir) == false)
        {
            this.fileDir = loader.Request.FileDir.ToLower();
        }

        if (string.IsNullOrEmpty(loader.Request.FilePath) == false)
        {
            this.filePath = loader.Request.FilePath.ToLower();
        }

        // The creating loader becomes the first one notified by OnLoadCompleted.
        RegistLoader(loader);
    }

    public UnityEngine.Object Obj
    {
        get 
        { 
            if (ObjList.Count == 0)
            {
                return null;
            }
            else
            {
                return ObjList[0];
            }
        }
        set
        {
            // Setting on an empty list appends, even a null value; otherwise slot 0 is replaced
            // and any further entries stay.
            if (ObjList.Count == 0)
            {
                ObjList.Add(value);
            }
            else
            {
                ObjList[0] = value;
            }
        }
    }


    public void RegistLoader(TsLoader loader)
    {
        Loaders.Add(loader);
    }

    public void UnRegistLoader(TsLoader loader)
    {
        Loaders.Remove(loader);
    }

    public void OnLoadCompleted()
    {
        foreach (TsLoader loader in Loaders)
        {
            loader.OnLoadCompleted();
        }
    }

    public void Dispose()
    {
        if (Obj == null)
            return;
        
        // An exact type check: only a GameObject itself is examined for atlas or font components.
        if(Obj.GetType() == typeof(GameObject))
        {
            GameObject Atlas_OBJ = Obj as GameObject;
            if(Atlas_OBJ.GetComponent<UIAtlas>() != null)
            {
                Material mat = Atlas_OBJ.GetComponent<UIAtlas>().spriteMaterial;

                // An atlas without a sprite material returns here, before Obj is destroyed.
                if (mat == null)
                    return;

                Texture tex1 = mat.GetTexture("_MaskTex");
                Texture tex2 = mat.GetTexture("_MainTex");

                if (tex1 != null)
                {
                    // The second argument allows destroying assets, not only scene instances.
                    GameObject.DestroyImmediate(tex1, true);
                }
                else
                {
                    Debug.LogWarning("There is no MaskTextrue to destroy.");
                }

                if (tex2 != null)
                {
                    GameObject.DestroyImmediate(tex2, true);
                }
                else
                {
                    Debug.LogWarning("There is no MainTextrue to destroy.");
                }
            }
            else if(Atlas_OBJ.GetComponent<UIFont>() != null)
            {
                GameObject.DestroyImmediate( Atlas_OBJ.GetComponent<UIFont>().material.mainTexture, true);
            }
        }

        GameObject.DestroyImmediate(Obj, true);

        // Clearing slot 0 makes a second Dispose return at the null check.
        Obj = null;
    }


    public void Increment()
    {
        current_refCount++;
    }

    public void Decrement()
    {
        current_refCount--;
        if (current_refCount == 0)
        {
            UnloadObject();
        }
    }

    public void UnloadObject()
    {
        // The manager entry is removed and the deletion logged before the asset is destroyed.
        TsLoaderManager.Instance.RemoveObjectList(this);
        TsLoaderManager.Instance.AddLoadObjectList(string.Format("삭제된 파일 : {0}", fileName));

        Dispose();
    }
}
