/*
 * Reacts to buddy-manager events by running registered callbacks and showing localized popups. The
 * profiles-update listener is registered in Awake, which runs subscribers once profiles finish
 * loading. The error and friend-request listeners are registered only after preload finishes.
 * Subscribers join through the static OnProfilesUploaded event, which stores them in a
 * per-instance list that Logout replaces. An incoming friend request fetches a short profile. It
 * then either shows a notice, if the user is already a buddy, or asks yes or no; yes sends a
 * buddy-add request whose result is handled by TryUserAdd.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using Sfs2X.Entities;
using UnityEngine;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using System.Linq;

public class HandlerBuddies : BaseObject
{
	public static HandlerBuddies Instance;

	/// <summary>
	/// This list is filled by the static event and run by FinishUpload. The event accessors
	/// dereference Instance, so subscribing before Awake has run throws NullReferenceException.
	/// </summary>
	private List<Action> _onProfilesUploaded = new List<Action>();

	public static event Action OnProfilesUploaded
	{
		add{ DelegateManager.AddDelegate<Action>(Instance._onProfilesUploaded, value); }
		// List.Remove drops only the first matching entry, so a handler added twice needs two
		// removals.
		remove{Instance._onProfilesUploaded.Remove(value);}
	}

	void Awake()
	{
		Instance = this;
		Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.SetListener_ProfilesUpdate(this.ProfilesUpdate);
		Preloader.instance.OnPreloadFinish += ()=>{
			// при обновлении списка друзей любая ошибка при работе с сервером
			Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.SetBuddyErrorListener(this.AnyBoddyError);
			// приглашение в друзья
			Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.Signup_FRIEND_ADD_REQUEST(this.AddedToFriend);
		};
	}


	public static void Logout()
	{
		if(Instance != null)
		{
			// Existing subscribers are discarded by swapping in a new empty list. A null Instance
			// is ignored, so this can be called before the object exists.
			Instance._onProfilesUploaded = new List<Action>();
		}
	}
	

	/// <summary>
	/// It call all profiles is uploaded
	/// </summary>
	private void ProfilesUpdate(ErrorWrapper errer, bool val)
	{
		Debug.Log("<color="+Logic.GetColor(3)+">HandlerBuddies.ProfilesUpdate START</color>");

		// Only a true flag fires the callbacks; the error argument is not examined here.
		if(val)
		{
			this.FinishUpload();
		}

		Debug.Log("<color="+Logic.GetColor(3)+">HandlerBuddies.ProfilesUpdate DONE</color>");
	}

	/// <summary>
	/// Возможен окончательный запуск игры (весь необходимый аккаунт аккаунта и друзей загружен)
	/// </summary>
	public void FinishUpload()
	{
		Debug.Log("FinishUpload: " + this._onProfilesUploaded.Count);

		int i=0;
		// All is used as a loop: the lambda returns true every time, so every callback is visited.
		// Each callback runs in its own try/catch, so one that throws is logged and the rest still
		// run. The list is not cleared, so calling FinishUpload again runs every callback again.
		this._onProfilesUploaded.All(callback=>{

			Debug.Log("FinishUpload.run: " + i);i++;
			
			if(callback != null)
			{
				try{

					callback();

				}
				catch(Exception e)
				{
					Debug.Log(e.StackTrace);
				}
			}

			return true;
		});
	}

	string getString(string mask)
	{
		return Localization.instance.Get(mask);
	}

	// при обновлении списка друзей любая ошибка при работе с сервером
	private void AnyBoddyError(ErrorWrapper error)
	{
		Debug.LogError("AnyBoddyError " + error.ErrorMessage);

		NGUI_CreatePopup.instance.CreatePopup(
			this.getString("POP_UP_TITLE_ANY_BUDDY_ERR"),
			error.ErrorMessage,
			this.getString("POP_UP_BUTTON_OK"));
	}

	private void TryUserAdd(ErrorWrapper error, Buddy user)
	{
		//Обновляем список друзей.
		BuddiesMenuSetup.Instance.ShowBuddies(NetworkEngine.Instance.SFServer.BuddyManager.BuddyList);
		// The buddy list view is refreshed before the result is checked, so it redraws on failure
		// as well.
		if(!error.IsSuccess)
		{
			Debug.LogError("AnyBoddyError " + error.ErrorMessage);

			NGUI_CreatePopup.instance.CreatePopup(
				this.getString("POP_UP_TITLE_BUDDY_VALID"),
				error.ErrorMessage,
				this.getString("POP_UP_BUTTON_OK"));
		}
		else
		{
			// Any exception while building the success message, including the profile lookup by
			// user.Name, is only logged. AddNewBuddy still runs afterwards.
			try{

				NGUI_CreatePopup.instance.CreatePopup(
					this.getString("POP_UP_TITLE_INFO"),
					string.Format(this.getString("POP_UP_TEXT_ADD_FRIEND"), Wrapper.Instance.PROFILES[user.Name].dname),
					this.getString("POP_UP_BUTTON_OK"));

			}
			catch(Exception e)
			{
				Debug.Log(e.StackTrace);
			}

			BuddiesMenuSetup.Instance.AddNewBuddy(user.Name);
		}
	}

	// приглашение в друзья
	private void AddedToFriend(ErrorWrapper error, Buddy user)
	{
		if(error.IsSuccess)
		{
			Debug.Log("CALL GetProfileShort");
			// The requester's short profile is fetched first, so the popups can show its display
			// name.
			Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.GetProfileShort(user.Name, (err, profile)=>{
				if(err.IsSuccess)
				{
					Buddy bss;
					// If the user is already in the buddy list, only a notice is shown. Otherwise
					// the player is asked whether to add them back.
					if(WrapperManager.Instance.BUDDY_MANAGER.BuddyListContainsBuddyName(user.Name, out bss))
					{
						NGUI_CreatePopup.instance.CreatePopup(
							this.getString("POP_UP_TITLE_INFO"),
							string.Format(this.getString("POP_UP_TEXT_ADD_TO_FRIEND"), profile.dname),
							this.getString("POP_UP_BUTTON_OK"));
					}
					else
					{
						// спрашиваем 
						NGUI_CreatePopup.instance.CreatePopup(
							this.getString("POP_UP_TITLE_INFO"),
							string.Format(this.getString("POP_UP_TEXT_QUEST_ADD_TO_FRIEND"), profile.dname, profile.dname),
							new string[]{
								this.getString("POP_UP_BUTTON_YES"),
								this.getString("POP_UP_BUTTON_NO")},
							new float[]{},
							new Action[]{
								()=>{
									// The actions match the buttons by position: yes sends
									// BuddyAdd with TryUserAdd as its callback, and no does
									// nothing.
									Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.BuddyAdd(user.Name, this.TryUserAdd);
								},
								()=>{
								}
							}
						);
					}
				}
				else
				{
					NGUI_CreatePopup.instance.CreatePopup(
						this.getString("POP_UP_TEXT_ADD_TO_FR_ERR"),
						err.ErrorMessage,
						this.getString("POP_UP_BUTTON_OK"));
				}
			});
		}
		else
		{
			NGUI_CreatePopup.instance.CreatePopup(
				this.getString("POP_UP_TITLE_ADD_TO_FR_ERR"),
				error.ErrorMessage,
				this.getString("POP_UP_BUTTON_OK"));
		}
	}
}
