using System;

[Flags]
public enum CVarFlags
{
	/// <summary>
	/// All is -1, so every bit is set and it matches any flag combination.
	/// </summary>
	All                 = -1,
	
	//	Types of CVars
	Bool                =  0x00000001,		//	Bool.
	Integer             =  0x00000002,		//	An integer value. Can be set be the console user.
	Float               =  0x00000004,		//	A float value. Can be set be the console user.
	
	//	Attributes
	System              =  0x00000008,		//	System related CVar.
	Render              =  0x00000010,		//	Rendering related CVar.
	Sound               =  0x00000020,		//	Sound related CVar.
	Game                =  0x00000040,		//	Game related CVar.
	Cheat               =  0x00000080,		//	CVar used for debugging
	
	/// <summary>
	/// Bits from 0x100 up describe state and combine with type bits, e.g. ReadOnly | Archive is
	/// 0x300.
	/// </summary>
	ReadOnly            =  0x00000100,		//	This CVar may not be changed by user at all.
	Archive             =  0x00000200,		//	Set to cause it to be saved to vars.rc
	Modified            =  0x00000400,		//	Set if the variable has been modified
	Static              =  0x00000800,		//	Set if the variable is static
}
	
[Flags]
public enum CmdFlags
{
	/// <summary>
	/// CmdFlags restarts at 0x1, so its values are not interchangeable with CVarFlags; System is
	/// 0x8 there.
	/// </summary>
	All		= -1,
	None	= 0x00000000,		//	Performs no special action.
	Normal	= None,
	Default	= None,
	System	= 0x00000001,		//	Performs system action.
	Render	= 0x00000002,		//	Performs rendering action.
	Sound	= 0x00000004,		//	Performs sound action.
	Game	= 0x00000008,		//	Performs game action.
	Cheat	= 0x00000010,		//	Performs cheat on the game RESIDENT IN THE CLIENT. For example particle emission rate, etc.
	
}
