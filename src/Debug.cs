/*
 * Replaces UnityEngine.Debug for code in the global namespace, so unqualified Debug calls bind to
 * this class instead of Unity's. Only isDebugBuild and the two LogDevice overloads forward to
 * Unity. Every Log, LogError, LogWarning, DrawLine, DrawRay and Assert body is empty, so those
 * calls do nothing.
 */
using UnityEngine;
using System;

public static class Debug {

    public static bool isDebugBuild {
        get {
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    public static void LogDevice(object message) {
        UnityEngine.Debug.Log(message);
    }
    public static void LogDevice(object message, UnityEngine.Object context) {
        UnityEngine.Debug.Log(message,context);
    }


	
	/// <summary>
	/// Calls such as Debug.LogError in ManagerConnection and Debug.Log in MobileKeyboard and
	/// Preloader resolve here, so their messages are dropped.
	/// </summary>
	public static void Log(object message) {
	}
	
	public static void Log(object message, UnityEngine.Object context) {
	}
	
    public static void LogError(object message) {
    }

    public static void LogError(object message, UnityEngine.Object context) {
    }

    public static void LogWarning(object message) {
    }
    
    public static void LogWarning(object message, UnityEngine.Object context) {
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) {
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) {
    }

    public static void Assert(bool condition) {
    }
}
