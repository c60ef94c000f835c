/*
 * Reports a profile click to analytics, then loads the current user's profile into the shared
 * profile controller and shows it.
 */
using System;
using UnityEngine;
using Engine.Wrapper;

public class CallMyProfile : MonoBehaviour {
	
	
	public void callMyStatistics()
	{
        KontagentBinding.customEvent("CLICK", string.Empty, new String[] { "LEFT_MENU", "MAIN", "PROFILE" });

        UserProfileController.Instance.SetProfile(Wrapper.currentUser.Name);

        UserProfileController.Instance.Show(true);
    }	
}
