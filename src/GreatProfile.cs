/*
 * Wraps a short user profile with a display name, an online flag and lazily cached extras: a
 * Facebook avatar texture and buddy info fetched from the server. The constructor resolves the
 * display name and reads online status once from the SmartFox buddy manager. GetAvatar and
 * GetUserInfo answer from their caches when they can; otherwise they make an asynchronous request,
 * store the result and pass it to the callback. ResetSS works on the buddy info that GetUserInfo
 * cached.
 */
using Engine.Wrapper;
using Facebook;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GreatProfile
{
    public UserProfileShort userProfileShort;  // Профайл пользователя

    protected Texture2D m_textureAvatar = null;
    protected UserBuddyInfo m_userBuddyInfo = null;
    public long last;//время последнего входа
    public bool isOnline;//true - в сети

    public string dname = "default";
    /// <summary>
    /// Start of the avatar cache window. It is set only in GetAvatar, when a cached texture is
    /// found stale.
    /// </summary>
    protected DateTime m_timestamp = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);

    public GreatProfile(UserProfileShort _userProfileShort)
    {
        userProfileShort = _userProfileShort;
        if (userProfileShort != null)
        {
            dname = userProfileShort.dname;
            // The display name falls back from dname to username to Unnamed when each is empty.
            // With no profile at all it stays default.
            if (dname == string.Empty)
            {
                dname = userProfileShort.username;
                if (dname == string.Empty)
                {
                    dname = "Unnamed";
                }
            }
        }
        // Each null link ends the constructor early and leaves isOnline false. The buddy lookup
        // uses the login name, not the display name.
        if (NetworkEngine.Instance == null)
            return;
        if (NetworkEngine.Instance.SFServer == null)
            return;
        if (NetworkEngine.Instance.SFServer.BuddyManager == null)
            return;
        if (userProfileShort == null)
            return;

        var buddyByName = NetworkEngine.Instance.SFServer.BuddyManager.GetBuddyByName(userProfileShort.name);
        if (buddyByName != null)
            isOnline = buddyByName.IsOnline;
    }

    public void GetAvatar(CallbackWrapper.DelTexture callback)
    {
        if (m_textureAvatar != null)
        {
            // A cached texture is reused for 24 hours plus a random 0 to 11 hours. For example,
            // Range returning 3 gives 86400 + 3*3600 = 97200 seconds. Since m_timestamp starts in
            // 1970, the first check after a texture is cached finds it stale and refetches.
            if ((DateTime.UtcNow - m_timestamp).TotalSeconds < (86400 + UnityEngine.Random.Range(0, 12) * 3600))
            {
                callback(new ErrorWrapper(), m_textureAvatar);
                return;
            }

            // Обнуляем...
            m_timestamp = DateTime.UtcNow;
        }

        string ss = string.Empty;
        string S = "fb.";
        // Only names starting with fb. yield a Facebook id. Any other name, or no Facebook login,
        // returns the current texture, which may be null.
        if (userProfileShort.name.IndexOf(S) == 0)
        {
            ss = userProfileShort.name.Remove(0, S.Length);
        }
        if ((ss == null) || (string.Empty == ss) || (!FB.IsLoggedIn))
        {
            callback(new ErrorWrapper(), m_textureAvatar);
            return;
        }
        int nResolution = 96;
        // Screens under 700 pixels high request a 64 pixel picture instead of a 96 pixel one.
        if (Screen.height < 700)
        {
            nResolution = 64;
        }
        FB.API("/" + ss + "/picture?width=" + nResolution + "&height=" + nResolution, HttpMethod.GET, delegate(FBResult response)
        {
            if (response != null)
            {
                // The texture is kept unless the error text contains 400. Every path passes a
                // fresh ErrorWrapper, so the caller sees no error either way.
                if ((response.Error == null) || (response.Error.IndexOf("400") < 0))
                {
                    m_textureAvatar = response.Texture;
                    callback(new ErrorWrapper(), m_textureAvatar);
                    return;
                }
            }
            callback(new ErrorWrapper(), m_textureAvatar);
        }, null);
    }

	public void GetUserInfo(CallbackWrapper.DelUserBuddyInfo callback, bool bForce = false)
	{
		// bForce skips the cache and asks the server again.
		if (m_userBuddyInfo != null && !bForce)
		{
			callback(new ErrorWrapper(), m_userBuddyInfo);
			return;
		}
		List<string> list = new List<string>();
		list.Add(userProfileShort.name);
		WrapperManager.Instance.Call_UserBuddyInfo(list, (ErrorWrapper error, List<UserBuddyInfo> listUserBuddyInfo) =>
        {
            if (error.IsSuccess)
            {
                foreach (UserBuddyInfo userBuddyInfo in listUserBuddyInfo)
                {
                    // Only the entry for this profile's name updates last and the cache. If no
                    // entry matches, the callback is not called.
                    if (userBuddyInfo.name != userProfileShort.name)
                    {
                        continue;
                    }
                    
                    last = userBuddyInfo.last;
                    callback(new ErrorWrapper(), m_userBuddyInfo = userBuddyInfo);
                    break;
                }
            }
            else
            {
                // On failure the callback gets the server error together with whatever info was
                // cached before, which may be null.
                callback(error, m_userBuddyInfo);
            }
        }
        );
	}

    public void ResetSS()
    {
        // Clears both score fields of the cached info. Does nothing if GetUserInfo has not cached
        // any.
        if (m_userBuddyInfo == null)
            return;
        m_userBuddyInfo.score = 0;
        m_userBuddyInfo.scorex = 0;
    }
}
