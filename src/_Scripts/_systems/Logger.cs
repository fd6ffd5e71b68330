/*
 * Forwards messages, with an optional context object, to Unity's Debug.Log.
 */
using UnityEngine;
using System;

public class Logger
{
	public Logger()
	{
	
	}
	
	public static void Log(string message, UnityEngine.Object context = null)
	{
		Debug.Log(message, context);
	}
}
