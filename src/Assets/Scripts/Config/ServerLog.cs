/*
 * Declares the category strings for server log entries and a static Log method that takes a
 * category, a user and a note.
 */
using UnityEngine;

public class ServerLog 
{
    public const string LOG_REGISTRATION 		= "Registration";
    public const string LOG_USER_FAULT 			= "Fault";
    public const string LOG_USER_ACTIVITY 		= "Activity";
    public const string LOG_USER_MANAGEMENT 	= "User";
    public const string LOG_STORE_MANAGEMENT 	= "Store";
    public const string LOG_PRESET_MANAGEMENT 	= "Preset";
    
    public static void Log(string lType, string lUser, string lNote)
    {
    }	
}
