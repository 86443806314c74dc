/// <summary>
/// Numeric result codes returned by an activity.
/// </summary>
public enum AdroidActivityResultCodes
{
	/// <summary>
	/// Standard activity result: operation succeeded.
	/// </summary>
    RESULT_OK = -1,
	
	/// <summary>
	/// Standard activity result: operation canceled.
	/// </summary>
	RESULT_CANCELED = 0,
		
	/// <summary>
	/// Start of user-defined activity results.
	/// </summary>	
	RESULT_FIRST_USER = 1
} 
