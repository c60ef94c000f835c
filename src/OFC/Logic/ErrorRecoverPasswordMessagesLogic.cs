/*
 * Turns password recovery error codes into localized text, with the same construction and lookup
 * flow as the other error logic classes. Only BAD_USER_EMAIL and EMAIL_IS_EMPTY are handled; any
 * other code is logged and ignored.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using OFC.Data;
using OFC.View;
using UnityEngine;

namespace OFC.Logic
{
	public class ErrorRecoverPasswordMessagesLogic : IErrorMessageLogic
	{
		private Dictionary<ErrorWrapper.ErrCode,Action> errorToAction;
		private TextLabels labels;
		private TextMessages messages;

		public ErrorRecoverPasswordMessagesLogic(ErrorLabels errorLabels)
		{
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
			if(labels == null || messages == null)
			{
				Debug.LogWarning("Input value is null.");
				return;
			}
			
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
			errorToAction = new Dictionary<ErrorWrapper.ErrCode, Action>
			{
				{ErrorWrapper.ErrCode.BAD_USER_EMAIL, () => 
					{ 
						// After clearing every label, the email-related text is written to the
						// UserName label rather than the Email label.
						labels.HideAllLabels();
						labels.UserName.text = getString(messages.BAD_USER_EMAIL);
					}},
				
				{ErrorWrapper.ErrCode.EMAIL_IS_EMPTY, () => 
					{ 
						labels.HideAllLabels();
						labels.UserName.text = getString(messages.EMAIL_IS_EMPTY);
					}},
			};
		}
	}
}
