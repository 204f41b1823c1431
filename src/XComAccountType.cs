/*
 * Account types numbered 1 to 6, so the default value 0 names none of them.
 */
using UnityEngine;

public enum XComAccountType
{
	Email				= 1,
	Facebook			= 2,
	Guest				= 3,
	GameCenter			= 4,
	GameCircle			= 5,
	PlayGameServices	= 6,
}
