/*
 * Turns sign-up error codes into localized text on the matching input label. The constructor takes
 * the labels and message keys from an ErrorLabels component and builds a table from each handled
 * code to an action. SetLabel looks the code up and runs that action. Unlike the login variant, no
 * action clears the other labels first, so earlier messages on other fields stay visible.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using OFC.Data;
using OFC.View;
using UnityEngine;

namespace OFC.Logic
{
	public class ErrorCreateUserMessagesLogic : IErrorMessageLogic
	{
		private Dictionary<ErrorWrapper.ErrCode,Action> errorToAction;
		private TextLabels labels;
		private TextMessages messages;

		public ErrorCreateUserMessagesLogic(ErrorLabels errorLabels)
		{
			// Unity's implicit bool check is false for null and also for destroyed objects;
			// returning here leaves labels, messages and the table unset.
			if(!errorLabels)
			{
				Debug.LogError("ErrorLabels value is null.");
				return;
			}
			
			if(errorLabels.Labels == null || errorLabels.Messages == null)
			{
				Debug.LogError("Labels or Messages is null.");
				return;
			}
			
			labels = errorLabels.Labels;
			messages = errorLabels.Messages;

			initDict();
		}
		
		public void SetLabel(ErrorWrapper.ErrCode code)
		{
			// Catches a constructor that returned early, so SetLabel only logs and never reaches
			// the empty table.
			if(labels == null || messages == null)
			{
				Debug.LogWarning("Input value is null.");
				return;
			}
			
			// Codes outside the table, such as USER_ALREDY_LOGGED, are logged and ignored, and no
			// label changes.
			if(!errorToAction.ContainsKey(code))
			{
				Debug.LogWarning(code + " not exist.");
				return;
			}
			
			errorToAction[code]();
		}

		private string getString(string mask)
		{
			return Localization.instance.Get(mask);
		}

		private void initDict()
		{
			// Several codes share one label: BAD_USER_NAME, DUPLICATE_USER_NAME and
			// USER_NAME_IS_EMPTY all write to UserName, and the latest call replaces the earlier
			// text; for example, DUPLICATE_USER_EMAIL sets Email to the text found for
			// messages.DUPLICATE_USER_EMAIL.
			errorToAction = new Dictionary<ErrorWrapper.ErrCode, Action>
			{
				{ErrorWrapper.ErrCode.INCORECT_USER,  () => { labels.User.text = getString(messages.INCORECT_USER);} },
				{ErrorWrapper.ErrCode.BAD_USER_NAME,  () => { labels.UserName.text = getString(messages.BAD_USER_NAME);} },
				{ErrorWrapper.ErrCode.BAD_USER_EMAIL,  () => { labels.Email.text = getString(messages.BAD_USER_EMAIL);} },
				{ErrorWrapper.ErrCode.WRONG_PASSWORD,  () => { labels.Password.text = getString(messages.WRONG_PASSWORD);} },
				{ErrorWrapper.ErrCode.WRONG_CONFIRM_PASSWORD,  () => { labels.ConfimPassword.text = getString(messages.WRONG_CONFIRM_PASSWORD);} },
				{ErrorWrapper.ErrCode.DUPLICATE_USER_NAME,  () => { labels.UserName.text = getString(messages.DUPLICATE_USER_NAME);} },
				{ErrorWrapper.ErrCode.DUPLICATE_USER_EMAIL,  () => { labels.Email.text = getString(messages.DUPLICATE_USER_EMAIL);} },
				{ErrorWrapper.ErrCode.USER_IS_EMPTY,  () => { labels.User.text = getString(messages.USER_IS_EMPTY);} },
				{ErrorWrapper.ErrCode.USER_NAME_IS_EMPTY,  () => { labels.UserName.text = getString(messages.USER_NAME_IS_EMPTY);} },
				{ErrorWrapper.ErrCode.EMAIL_IS_EMPTY,  () => { labels.Email.text = getString(messages.EMAIL_IS_EMPTY);} },
				{ErrorWrapper.ErrCode.PASSWORD_IS_EMPTY,  () => { labels.Password.text = getString(messages.PASSWORD_IS_EMPTY);} },
				{ErrorWrapper.ErrCode.CONFIRM_PASSWORD_IS_EMPTY,  () => { labels.ConfimPassword.text = getString(messages.CONFIRM_PASSWORD_IS_EMPTY);} },
				{ErrorWrapper.ErrCode.CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD,  () => { labels.ConfimPassword.text = getString(messages.CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD);} }
			};
		}
	}
}
