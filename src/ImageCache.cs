using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloaded pictures kept in memory by URL, so each picture is fetched once per run.
/// </summary>
public class ImageCache : MonoSingleton<ImageCache>
{
	#region Variables
	Dictionary<string, Texture2D> m_images;
	/// <summary>
	/// Callers waiting on a download in progress; a URL is in here only while it downloads.
	/// </summary>
	Dictionary<string, List<Action<Texture2D>>> m_waiting;
	#endregion

	public override void Init()
	{
		base.Init();

		m_images = new Dictionary<string, Texture2D>();
		m_waiting = new Dictionary<string, List<Action<Texture2D>>>();
	}

	#region Public Methods
	public void CacheImage(string url)
	{
		FindOrLoadAsync(url, null);
	}

	/// <summary>
	/// Answers at once from the cache, else once the download ends; a failed download answers
	/// nobody.
	/// </summary>
	public void FindOrLoadAsync(string url, Action<Texture2D> callback)
	{
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		Texture2D image;
		if (m_images.TryGetValue(url, out image))
		{
			if (callback != null)
			{
				callback(image);
			}
			return;
		}

		List<Action<Texture2D>> waiting;
		if (!m_waiting.TryGetValue(url, out waiting))
		{
			waiting = new List<Action<Texture2D>>();
			m_waiting.Add(url, waiting);
			StartCoroutine(Download(url));
		}

		if (callback != null)
		{
			waiting.Add(callback);
		}
	}
	#endregion

	#region Private Methods
	IEnumerator Download(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		List<Action<Texture2D>> waiting = m_waiting[url];
		m_waiting.Remove(url);

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("Image download failed: " + url + " " + www.error);
			yield break;
		}

		Texture2D image = www.texture;
		m_images[url] = image;

		for (int i = 0; i < waiting.Count; i++)
		{
			waiting[i](image);
		}
	}
	#endregion
}
