/*
 * Lists the instruction names, written in camel case, and three platform types.
 */
using UnityEngine;

public enum XComInstructions
{
	clientIPSet,
	guestSet,
	localeUnsupportedLanguage,
	notificationRegister,
	sessionExpired,
	sessionStart,
	systemSetLoad,
	systemSetMaintenance,
	versionSetInfo
}
	
public enum XComPlatformType
{
	iOS,
	Android,
	Amazon
}
