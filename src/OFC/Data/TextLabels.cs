/*
 * Serializable group of five TextMesh fields set in the Inspector; HideAllLabels clears each one's
 * text and skips any field left unassigned, using Unity's object check.
 */
using System;
using UnityEngine;

namespace OFC.Data
{
	[Serializable]
	public class TextLabels
	{
		public TextMesh UserName;
		public TextMesh User;
		public TextMesh Email;
		public TextMesh Password;
		public TextMesh ConfimPassword;

		public void HideAllLabels()
		{
			SetText(UserName,null);
			SetText(User,null);
			SetText(Email,null);
			SetText(Password,null);
			SetText(ConfimPassword,null);
		}

		private void SetText(TextMesh textMesh, string text)
		{
			if(!textMesh)
				return;

			textMesh.text = text;
		}
	}
}
