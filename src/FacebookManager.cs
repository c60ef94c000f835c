using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Globalization;
using Facebook;
using Engine.Wrapper;
using SimpleJSON;

/// <summary>
/// Класс оперирует данными из Facebook.
/// Авторизация, получение аватарок.
/// </summary>
public class FacebookManager
{
	/// <summary>
	/// Структура описывающая данные о пользователе Facebook.
	/// </summary>
	public class FacebookUser 
	{
		protected string userid;
		protected string name; 
		protected Texture avatar;
		
		public FacebookUser(string _userid, string _name) {
			userid = _userid;
			name = _name;
		}
		
		public string USERID {
			get { return userid; }
		}
		
		public string NAME {
			get { return name; }
		}
		
		public Texture AVATAR {
			get { return avatar; }
			set { avatar = value; }
		}
	}
	
	/// <summary>
	/// Класс описывающий запрос аватарки. Пользователь и пришедшая на него аватарка.
	/// </summary>
	protected class AvatarRequest {
		public CallbackWrapper.DelTexture m_callback_getavatar;
		public FacebookUser m_user_getavatar;
		
		public AvatarRequest(FacebookUser user, CallbackWrapper.DelTexture callback) {
			m_user_getavatar = user;
			m_callback_getavatar = callback;
		}
	}
	
	/// <summary>
	/// Inits the FB.
	/// </summary>
	public void InitFB(InitDelegate callback) {
        // Passes an empty string as the third argument; the game is never paused or hidden by this
        // class, since OnHideUnity does nothing.
        FB.Init(callback, OnHideUnity, string.Empty);
	}
	
	public void OnHideUnity (bool isGameShown)
    {
    }
	
	/// <summary>
	/// Log in. Required 2 step. 0) FB.Init()	1) Login()
	/// </summary>
	public void Login(FacebookDelegate callback) {
		// Requests both the email and publish_actions permissions; PostScreenshot's upload to
		// me/photos relies on publish rights being granted here.
		FB.Login("email,publish_actions", callback);
	}
	
	protected DelUserList m_callback_getfriends;
	
	public delegate void DelUserList(FaceBookUserList userList);
	
	public class FaceBookUserList : List<FacebookUser>	{
		
	}
	
	/// <summary>
	/// Gets the friends.
	/// </summary>
	public void GetFriends(DelUserList callback) {
		m_callback_getfriends = callback;
		FB.API("/me/friends", HttpMethod.GET, GetFriends_Resp);
	}
	
	/// <summary>
	/// Parses the data array of the response into a fresh list on each call and hands it to the
	/// callback stored by the most recent GetFriends, so overlapping requests share that one
	/// callback.
	/// </summary>
	protected void GetFriends_Resp(FBResult response) {
		FaceBookUserList userList = new FaceBookUserList();
		
		JSONNode c = JSON.Parse(response.Text)["data"];
		
		foreach(JSONNode user in c.AsArray) {
			userList.Add(new FacebookUser((string) user["id"], (string) user["name"]));
		}
		
		m_callback_getfriends(userList);
	}
	
	public delegate void DelUser(FacebookUser user);
	
	/**
	 * Post user screenshot to his FB
	 */
	public IEnumerator PostScreenshot()
	{
		// Pixels can only be read after rendering finishes, so the coroutine must wait for the end
		// of the frame before ReadPixels.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		// The texture matches the current screen size, for example 1280 by 720, and has no
		// mipmaps; RGB24 drops the alpha channel.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		tex.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
		tex.Apply();
		
		// Encode the Texture2D into the PNG
		byte[] screenshot = tex.EncodeToPNG();
	
		DateTime now = DateTime.Now;
		CultureInfo ci = CultureInfo.InvariantCulture;
		// The invariant culture keeps the digits stable across locales; hh is the 12-hour clock,
		// so morning and evening shots can share a name.
		string screen_time = now.ToString("yyyy_MM_dd_hh_mm_ss", ci);
		
		var wwwForm = new WWWForm(); 
        wwwForm.AddBinaryData("image", screenshot, "OpenFace_" + screen_time + ".png");
        wwwForm.AddField("message", "Check it out!\n#OpenFace #AldeMex");
		
		// The success popup is shown only when no error came back; res.Error is logged.
		FB.API("me/photos", HttpMethod.POST, (FBResult res) => {
			Debug.Log("FB screenshot posed :" + res.Error);
			
			if (string.IsNullOrEmpty(res.Error)) {
				NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_SUCCESS"), getString("POP_UP_TEXT_SCREENSHOT_POSTED"), getString("POP_UP_BUTTON_OK"));
			}
			
		}, wwwForm);
	}
	
	private string getString(string mask) {
		return Localization.instance.Get(mask);
	}
	
	/// <summary>
	/// Gets the avatar. Used queue.
	/// </summary>
	public void GetAvatar(FacebookUser user, CallbackWrapper.DelTexture callback) {
		// The queued request keeps the caller's callback, and the avatar is also written onto the
		// user object.
		m_queue_avatar_request.Enqueue(new AvatarRequest(user, callback));
	}
	
	protected Queue<AvatarRequest> m_queue_avatar_request = new Queue<AvatarRequest>();
	
	protected bool m_bIsAvatarGetting = false;
	
	/// <summary>
	/// Clears the busy flag first so the next ProcessGetAvatar call can start the following
	/// request. The response always belongs to the head of the queue, because only one request is
	/// in flight at a time.
	/// </summary>
	protected void GetAvatar_Resp(FBResult response) {
		m_bIsAvatarGetting = false;
		
		AvatarRequest curRequest = m_queue_avatar_request.Dequeue();
		
		curRequest.m_user_getavatar.AVATAR = response.Texture;
			
		if (curRequest.m_callback_getavatar != null) {
			curRequest.m_callback_getavatar(new ErrorWrapper(), response.Texture);
		}
	}
	
	/// <summary>
	/// Sends at most one request at a time, using Peek so the request stays queued until its
	/// response dequeues it.
	/// </summary>
	public void ProcessGetAvatar() {
		if (!m_bIsAvatarGetting && m_queue_avatar_request.Count > 0) {
			m_bIsAvatarGetting = true;
			
			Debug.LogError("ProcessGetAvatar - fb.api");
			
			// Asks for an 88 by 88 picture for the user at the head of the queue.
			FB.API("/" + m_queue_avatar_request.Peek().m_user_getavatar.USERID  + "/picture?width=88&height=88", HttpMethod.GET, GetAvatar_Resp);
		}
	}
}
