using UnityEngine;
using System;

public static class LocalStorageExt
{
	/// <summary>
	/// Starting values shared by every composed structure; the date stamp is the local time of
	/// creation.
	/// </summary>
	public static CLocalStorageStruct ComposeBase()
	{
		return new CLocalStorageStruct()
		{
			copyright = "Internal copyright",
			dateStamp = DateTime.Now,
			remoteUrl = string.Empty,
			version = "1.0",
		};
	}
	
	public static CLocalStorageStruct Compose(this Texture2D texture)
	{
		return null;
	}
	
	public static CLocalStorageStruct Compose(this TextAsset text)
	{
		return null;
	}
}
