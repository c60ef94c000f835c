/*
 * Turns login error codes into localized text, with the same construction and lookup flow as the
 * sign-up variant but a table of only five codes. Each action first calls HideAllLabels, so
 * exactly one message is visible after a handled error.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using OFC.Data;
using OFC.View;
using UnityEngine;

namespace OFC.Logic
{
	public class ErrorLoginMessagesLogic : IErrorMessageLogic
	{
		private Dictionary<ErrorWrapper.ErrCode,Action> errorToAction;
		private TextLabels labels;
		private TextMessages messages;

		public ErrorLoginMessagesLogic(ErrorLabels errorLabels)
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
			// USER_ALREDY_LOGGED, USER_NAME_NOT_RECOGNIZED and USER_NAME_IS_EMPTY all show on
			// UserName, and WRONG_PASSWORD and PASSWORD_IS_EMPTY show on Password; any other code,
			// for example BAD_USER_EMAIL, is only logged by SetLabel.
			errorToAction = new Dictionary<ErrorWrapper.ErrCode, Action>
			{
				{ ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, () => 
				{ 
					// Clearing every label before writing means that switching from a password
					// error to a name error leaves no stale password text.
					labels.HideAllLabels();
					labels.UserName.text = getString(messages.USER_ALREDY_LOGGED);
				}},
				
				{ ErrorWrapper.ErrCode.USER_NAME_NOT_RECOGNIZED, () => 
				{ 
					labels.HideAllLabels();
					labels.UserName.text = getString(messages.USER_NAME_NOT_RECOGNIZED);
				}},
				
				{ ErrorWrapper.ErrCode.USER_NAME_IS_EMPTY, () => 
				{ 
					labels.HideAllLabels();
					labels.UserName.text = getString(messages.USER_NAME_IS_EMPTY);
				}},
				
				{ ErrorWrapper.ErrCode.WRONG_PASSWORD, () => 
				{ 
					labels.HideAllLabels();
					labels.Password.text = getString(messages.WRONG_PASSWORD);
				}},
				
				{ ErrorWrapper.ErrCode.PASSWORD_IS_EMPTY, () => 
				{ 
					labels.HideAllLabels();
					labels.Password.text = getString(messages.PASSWORD_IS_EMPTY);
				}},
			};
		}
	}
}
