/// <summary>
/// Lists the two receipt verification environments.
/// </summary>
public enum ReceiptVerificationEnvironment { Sandbox, Production }
