using UnityEngine;
using System.Collections.Generic;
using Engine.Wrapper;
using System;

/// <summary>
/// General class for operate with list of delegates in the program.
/// </summary>
public class DelegateManager
{
	public DelegateManager ()
	{
	}
	
	/// <summary>
	/// Adds the delegate to the list (Checking the duplicates before).
	/// </summary>
	/// <param name="list">List of the delegates.</param>
	/// <param name="del">Delegate.</param>
	public static void AddDelegate <T>(List<T> list, T del) {
		// Duplicates are detected by delegate equality, so the same method on the same target is
		// added only once.
		if (!list.Contains(del)) {
			list.Add(del);
		}
		else {
			if (del != null)
				Debug.Log("Delegate dublicate: " + del.ToString());	
			else
				Debug.Log("Delegate dublicate and it's null");	
		}	
	}
	
	/// <summary>
	/// Call the specified delegates in the delegate list.
	/// Be careful, the calling of the deleagtes can cause an Exeption!
	/// </summary>
	/// <param name="list">List.</param>
	public static void Call(List<System.Action> list) {
		// The try block wraps the whole loop, so one throwing delegate stops every delegate after
		// it. Only the stack trace is logged.
		try {
			foreach (System.Action action in list) {
				action();	
			}
		}
		catch (Exception e) {
			Debug.LogError(e.StackTrace);	
		}
	}
	
	/// <summary>
	/// Overloaded class for wrapped delegates.
	/// </summary>
	/// <param name="list">List.</param>
	public static void Call(List<CallbackWrapper.DelNoParam> list, ErrorWrapper error) {
		// Every delegate receives the same error object.
		try {
			foreach (CallbackWrapper.DelNoParam action in list) {
				action(error);	
			}
		}
		catch (Exception e) {
			Debug.LogError(e.StackTrace);	
		}
	}
}
