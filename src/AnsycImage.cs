/*
 * Shows a UI image that is fetched asynchronously: StartLoadUrl hands the address to
 * DownLoadItemManager, and AnsycImageCallBack turns the returned bytes into a sprite. A static
 * byte cache lets LoadFromCache rebuild sprites without downloading again. Only one request runs
 * per image at a time; a request made while is_loading is true is parked in m_szNextPath and
 * started when the pending one answers. Each outcome is reported to Lua through an image-loaded
 * event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

// 异步图片
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AnsycImage : Image 
{   
	public string url;
	public bool done = false;	
	public bool is_loading = false;
	string path;
	/// <summary>
	/// Latest address requested during a load; empty means none is pending, and a later request
	/// overwrites an earlier one.
	/// </summary>
	string m_szNextPath = string.Empty;
	// 上次加载出的精灵，换图时连同贴图一起销毁
	Sprite m_loadedSprite;

	// 缓存二进制数据
	static  Dictionary<string, byte[]>  cache =  new Dictionary<string , byte[]>();

	// 清理缓存
	public static void  ClearCache (int count)
	{
		// The whole cache is dropped once it holds more entries than count: count 50 with 51
		// entries empties it, while 50 entries keep everything.
		if  (count < cache.Count)
		{
			cache.Clear();
		}
	}

    // 从网络加载资源 对资源存到本地
    IEnumerator LoadFromUrl(){

        WWW www = new WWW (path);
        yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("image download error:" + www.error + ",path:" + path);
			yield break;
		}
		
		// A response whose URL no longer equals path only feeds the cache and leaves the sprite
		// unchanged.
		if (www.url == path)
		{
			if (cache.ContainsKey(path))
			{
				LoadFromCache(path);
				yield break;
			}
			Texture2D tmpTex = www.texture;	
			Texture2D texture = new Texture2D(tmpTex.width, tmpTex.height, TextureFormat.ARGB32, false);
			// The previous sprite and its texture are destroyed before replacement, so each swap
			// frees the old image.
			if (m_loadedSprite != null) { Destroy(m_loadedSprite.texture); Destroy(m_loadedSprite); }
			sprite = m_loadedSprite = Sprite.Create(texture, new Rect(0, 0, tmpTex.width, tmpTex.height), new Vector2(0.5f, 0.5f));
			www.LoadImageIntoTexture(texture);
			// Addresses carrying a ?v= query are never stored in the cache.
			if (www.url.Contains("?v=") == false)
				cache.Add(path, www.bytes);
            done = true;
			Destroy(tmpTex);
			LuaManager.SendEventToLua("EVENT_ANSYC_IMAGE_LOADED", path, false);			
		}
        else
        {
            if (!cache.ContainsKey(www.url))
            {
                cache.Add(www.url, www.bytes);
				LuaManager.SendEventToLua("EVENT_ANSYC_IMAGE_CACHED", www.url);
            }
        }
        is_loading = false;
    }

    // 带地址的开始
    public void StartLoadUrl(string path) 
	{        
		if (is_loading)
		{
			m_szNextPath = path;
		}
		else
		{
			this.path = path;
			bool immediately = false;
			{
				//优先级
				string[] str = path.Split('#');
				// Text before '#' is a priority flag: "1#a.png" sets immediately and loads
				// "a.png", while "0#a.png" loads "a.png" normally. Only the second segment is kept
				// as the path.
				if (str.Length > 1)
				{
					if (str[0] == "1")
						immediately = true;
					this.path = str[1];
				}
			}

			if (string.IsNullOrEmpty(this.path))
			{
				Debug.Log("this.path is empty");
			}
		
			is_loading = true;
			DownLoadItemManager.Instance.DownloadItem(this.path, AnsycImageCallBack, "", immediately, true, false);
		}
    }

    void LoadFromCache(string path)
	{
		// 96x96 is only a starting size; LoadImage resizes the texture to the decoded image, so
		// the sprite rect below uses the loaded dimensions.
		Texture2D texture = new Texture2D(96, 96, TextureFormat.ARGB32, false);
		texture.LoadImage(cache[path]);
		if (m_loadedSprite != null) { Destroy(m_loadedSprite.texture); Destroy(m_loadedSprite); }
		sprite = m_loadedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		done = true;
		LuaManager.SendEventToLua("EVENT_ANSYC_IMAGE_LOADED", path, true);
	}

	void AnsycImageCallBack(string url, int finish_flag, bool is_update, byte[] bytes)
	{
		// is_loading is cleared before the destroyed check, so a destroyed image does not stay
		// marked as loading.
		is_loading = false;
		if (IsDestroyed())
			return;

		// A newer request made during the download wins: this result is discarded and the queued
		// path is loaded instead.
		if (m_szNextPath != string.Empty)
		{
			string tmp = m_szNextPath;
			m_szNextPath = string.Empty;
			StartLoadUrl(tmp);
			return;
		}

		// A finish_flag of 0 counts as success; any other value reports failure with done false.
		// The event argument is the stripped path prefixed with "1#" or "0#".
		if (finish_flag == 0)
		{
            Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
			texture.LoadImage(bytes);
			if (m_loadedSprite != null) { Destroy(m_loadedSprite.texture); Destroy(m_loadedSprite); }
			sprite = m_loadedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			done = true;
			LuaManager.SendEventToLua("EVENT_ANSYC_IMAGE_LOADED", "1#" + path, true);		
		}
		else 			
		{	
			done = false;
			LuaManager.SendEventToLua("EVENT_ANSYC_IMAGE_LOADED", "0#" + path, false);
		}	
	}
}
