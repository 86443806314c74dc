// Stand-in for the GameAnalytics Unity plug-in's GA_ServerFieldTypes: the field kinds the
// project sends and the name each one gets in an event record.
using System.Collections.Generic;

public class GA_ServerFieldTypes {
	public enum FieldType {
		EventID,
		Gender,
		Birth_year,
		Friend_Count,
		Ios_id,
		Android_id,
		Platform,
		Device,
		Os,
		OsVersion,
		Sdk
	}

	public static readonly Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string> {
		{ FieldType.EventID, "event_id" },
		{ FieldType.Gender, "gender" },
		{ FieldType.Birth_year, "birth_year" },
		{ FieldType.Friend_Count, "friend_count" },
		{ FieldType.Ios_id, "ios_id" },
		{ FieldType.Android_id, "android_id" },
		{ FieldType.Platform, "platform" },
		{ FieldType.Device, "device" },
		{ FieldType.Os, "os" },
		{ FieldType.OsVersion, "os_version" },
		{ FieldType.Sdk, "sdk_version" }
	};
}
