/*
 * Serializable set of strings filled in the Inspector; the error logic classes pass each one to
 * Localization.instance.Get as a lookup key, so these hold keys rather than the text shown.
 */
using System;

namespace OFC.Data
{
	[Serializable]
	public class TextMessages
	{
		public string USER_ALREDY_LOGGED;
		public string WRONG_PASSWORD;
		public string DUPLICATE_USER_NAME;
		public string DUPLICATE_USER_EMAIL;
		public string USER_NAME_NOT_RECOGNIZED;
		public string PASSWORD_IS_EMPTY;
		public string USER_NAME_IS_EMPTY;
		public string USER_IS_EMPTY;
		public string INCORECT_USER;
		public string BAD_USER_NAME;
		public string BAD_USER_EMAIL;
		public string WRONG_CONFIRM_PASSWORD;
		public string EMAIL_IS_EMPTY;
		public string CONFIRM_PASSWORD_IS_EMPTY;
		public string CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD;
	}

}
