using System;
using System.Collections;

/// <summary>
/// 	Create GA_User event to designate what game platform a user is playing on
/// </summary>
public class GA_User
{
	/// <summary>
	/// 	Gender of user (to be used with newUser method)
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Unknown adds no gender field at all; only Male and Female are sent, as 'M' and 'F'.
		/// </summary>
		Unknown = 0,
		Male = 1,
		Female = 2
	}
	
	
	/// <summary>
	/// 	Create a new user record containing user's game platform designation
	/// </summary>
	/// <param name="gender">GA_User.Gender user's gender</param>
	/// <param name="birth_year">Integer 4 digit year of user's birth_year</param>
	public void NewUser(Gender gender, int? birth_year, int? friend_count)
	{
		// Passing null for every device string means none of those fields are added to the record.
		CreateNewUser(gender, birth_year, friend_count, null, null, null, null, null, null, null);
	}
	
	
	/// <summary>
	/// 	Create a new user record containing user's game platform designation
	/// </summary>
	/// <param name="gender">GA_User.Gender user's gender</param>
	/// <param name="birth_year">Integer 4 digit year of user's birth_year</param>
	/// <param name="ios_id">String</param>
	/// <param name="android_id">String</param>
	/// <param name="platform">String</param>
	/// <param name="device">String</param>
	/// <param name="os">String</param>
	/// <param name="osVersion">String</param>
	/// <param name="sdk">String</param>
	public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk)
	{
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk);
	}
	
	
	/// <summary>
	/// 	Create a new user record containing user's platform designation
	/// </summary>
	/// <param name="gender">GA_User.Gender user's gender</param>
	/// <param name="birth_year">Integer 4 digit year of user's birth_year</param>
	/// <param name="ios_id">String</param>
	/// <param name="android_id">String</param>
	/// <param name="platform">String</param>
	/// <param name="device">String</param>
	/// <param name="os">String</param>
	/// <param name="osVersion">String</param>
	/// <param name="sdk">String</param>
	private void CreateNewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk)
	{
		Hashtable fields = new Hashtable();
		
		// Gender goes in as a char, while the numeric fields below go in as strings.
		if (gender == Gender.Male)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');			
		else if (gender == Gender.Female)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');	
		
		// A birth year of 0 is dropped just like a missing one.
		if (birth_year.HasValue && birth_year.Value != 0)		
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString());	
		
		// Unlike birth year, a friend count of 0 is still sent; only null is skipped.
		if (friend_count.HasValue)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString());
		
		// Only null skips a string field, so an empty string is still sent.
		if (ios_id != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Ios_id], ios_id);
		
		if (android_id != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Android_id], android_id);

		if (platform != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Platform], platform);
		
		if (device != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Device], device);
		
		if (os != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Os], os);
		
		if (osVersion != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.OsVersion], osVersion);		

		if (sdk != null)
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Sdk], sdk);
				
		// With nothing to report, no event is queued. For example, NewUser(Gender.Unknown, null,
		// null) only logs this warning.
		if (fields.Count == 0)
		{
			GA.LogWarning("GA: No data to send with NewUser event; event will not be added to queue");		
			return;
		}
			
		GA_Queue.AddItem(fields, GA_Submit.CategoryType.GA_User, false);
	}
}
