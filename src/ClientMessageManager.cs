/*
 * Keeps one server-supplied client message (text, header, version and show mode) and the time it
 * was last shown, all in save slots read without a profile. On main menu entry it decides from the
 * mode whether to show the message in ClientMessagePopup, then records the show time.
 * SetNewMessage stores a new message and resets that time to a 2001 marker, so the new message
 * counts as unshown.
 */
using UnityEngine;
using System;

public class ClientMessageManager : MonoBehaviour
{
	/// <summary>
	/// Save keys; renaming them orphans the values already stored on devices.
	/// </summary>
	const string c_messageVerSaveId = "cm_ver";
	const string c_messageSaveId = "cm_mes";
	const string c_messageShowModeId = "cm_mod";
	const string c_messageLastShowDateId = "cm_date";
	const string c_messageHeaderId = "cm_header";
	
	void Awake()
	{
		Singleton = this;
	}
	
	public static ClientMessageManager Singleton { get; private set; }
	
	void OnDestroy()
	{
		Singleton = null;
	}
	
	//call on main menu enter
	public void ShowClientMessageIfNeeded()
	{
		if (!ShouldShowClientMessage())
			return;
		
		ClientMessagePopup.Singleton.Show(GetCurrentClientMessage(), GetCurrentMessageHeader());
		
		// The recorded time is what the OnlyOnce and OnceADay checks compare against next time.
		SaveMessageShowTime(TimeManagerTD.Singleton.GetCurrDateTime());
	}
	
	bool ShouldShowClientMessage()
	{
		ServerClientMessageRequest.EClientMessageShowMode mode = GetCurrentClientMessageMode();
		if (mode == ServerClientMessageRequest.EClientMessageShowMode.Inactive)
			return false;
		
		if (mode == ServerClientMessageRequest.EClientMessageShowMode.OnEveryOccasion)
			return true;
		
		// SetNewMessage writes 2001 as the date; any stored year up to 2010 is treated as not yet
		// shown.
		if (mode == ServerClientMessageRequest.EClientMessageShowMode.OnlyOnce)
		{
			//let's just assume that if it's not 2001 then it was shown
			return (GetLastMessageShowTime().Year <= 2010);
		}
		
		if (mode == ServerClientMessageRequest.EClientMessageShowMode.OnceADay)
		{
			// A different year always shows. Otherwise the day of year decides: for example, last
			// shown at 10:00 and checked at 18:00 on the same date gives false.
			DateTime lastShowTime = GetLastMessageShowTime();
			if (lastShowTime.Year != TimeManagerTD.Singleton.GetCurrDateTime().Year)
				return true;
			return (lastShowTime.DayOfYear != TimeManagerTD.Singleton.GetCurrDateTime().DayOfYear);
		}
		
		// Reached only for stored mode values outside the four handled ones.
		Debug.LogError("Unknown client message show mode");
		return false;
	}
	
	public static int GetCurrentClientMessageVersion()
	{
		// -1 means no message has been stored yet.
		return GameSaveManager.Singleton.GetIntNoProf(c_messageVerSaveId, -1);
	}
	
	protected static string GetCurrentMessageHeader()
	{
		return GameSaveManager.Singleton.GetStringNoProf(c_messageHeaderId, string.Empty);
	}
	
	protected static string GetCurrentClientMessage()
	{
		return GameSaveManager.Singleton.GetStringNoProf(c_messageSaveId, string.Empty);
	}
	
	protected static ServerClientMessageRequest.EClientMessageShowMode GetCurrentClientMessageMode()
	{
		// Defaulting to Inactive means nothing is shown before the first message arrives.
		int modeInt = GameSaveManager.Singleton.GetIntNoProf(c_messageShowModeId, (int)ServerClientMessageRequest.EClientMessageShowMode.Inactive);
		return (ServerClientMessageRequest.EClientMessageShowMode)modeInt;
	}
	
	protected static DateTime GetLastMessageShowTime()
	{
		return MyFunctions.LoadDate(c_messageLastShowDateId, false);
	}
	
	protected static void SaveMessageShowTime(DateTime date)
	{
		MyFunctions.SaveDate(c_messageLastShowDateId, date, false);
		GameSaveManager.Singleton.Resave();
	}
	
	public static void SetNewMessage(int messageVersion, string message, string header, ServerClientMessageRequest.EClientMessageShowMode mode)
	{
		GameSaveManager.Singleton.SetIntNoProf(c_messageShowModeId, (int)mode);
		GameSaveManager.Singleton.SetStringNoProf(c_messageSaveId, message);
		GameSaveManager.Singleton.SetStringNoProf(c_messageHeaderId, header);
		GameSaveManager.Singleton.SetIntNoProf(c_messageVerSaveId, messageVersion);
		// The old date makes the new message pass the OnlyOnce check and differ by year for
		// OnceADay.
		SaveMessageShowTime(new DateTime(2001, 1, 1, 0, 0, 0));
		GameSaveManager.Singleton.Resave();
	}
}
