/*
 * Declares client error codes and the success and failure callbacks; a failure carries a code and
 * a message.
 */
using UnityEngine;

public enum XComErrorCode
{
	InvalidServerFunctionName,
	ServerTimeout,
	NetworkError,
	ResponseError
}

public delegate void XComFailDelegate(XComErrorCode errorCode, string errorMessage);
public delegate void XComSuccessDelegate(XComResponse response);
