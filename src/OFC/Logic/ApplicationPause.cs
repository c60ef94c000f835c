/*
 * Unity calls OnApplicationPause with true when the app is paused and false when it resumes; each
 * call logs the flag and sends a SUSPENDED or RESUMED event with APPLICATION as its subtype.
 */
using UnityEngine;

namespace OFC.Logic
{
	public class ApplicationPause : MonoBehaviour
	{
		private void OnApplicationPause(bool flag)
		{
			Debug.LogDevice ("-?! OnApplicationPause: " + flag );
			if(flag)
				KontagentBinding.customEvent(Data.KontagentConstants.SUSPENDED_EVENT_NAME,  
				                             string.Empty, new string[] { Data.KontagentConstants.APPLICATION_ST1 });
			else
				KontagentBinding.customEvent(Data.KontagentConstants.RESUMED_EVENT_NAME,  
				                             string.Empty, new string[] { Data.KontagentConstants.APPLICATION_ST1 });
		}
	}
}
