/*
 * Inspector-facing component that supplies its serialized labels and message keys to an error
 * logic object. That object is assigned through MessageLogic, after which SetError passes codes to
 * it; before that, SetError only logs. Labels are cleared each time the component is enabled.
 */
using Engine.Wrapper;
using OFC.Data;
using UnityEngine;

namespace OFC.View
{
	public class ErrorLabels : MonoBehaviour
	{
	    [SerializeField] private TextLabels labels;
		[SerializeField] private TextMessages messages;
		private IErrorMessageLogic messageLogic;

		public IErrorMessageLogic MessageLogic
		{
			set { messageLogic = value;}
		}

		public TextLabels Labels
		{
			get { return labels; }
		}

		public TextMessages Messages
		{
			get { return messages; }
		}

		private void OnEnable()
		{
			labels.HideAllLabels();
		}

		public void SetError(ErrorWrapper.ErrCode errorCode)
		{
			if(messageLogic == null)
			{
				Debug.LogError("Message Logic is null");
				return;
			}
			
			messageLogic.SetLabel(errorCode);
		}
	}
}
