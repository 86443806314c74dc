/// <summary>
/// Enumerations for game-service results, connection, rooms, achievements, leaderboards, requests,
/// logging and quests; some set explicit integer values and the rest count up from zero.
/// </summary>
public enum GP_GamesActivityResultCodes
{
  RESULT_OK = -1,
  /// <summary>
  /// Implicitly 0, one past RESULT_OK's -1 and just below RESULT_FIRST_USER.
  /// </summary>
  RESULT_CANCELED,
  RESULT_FIRST_USER = 1,
  RESULT_RECONNECT_REQUIRED = 10001,
  RESULT_SIGN_IN_FAILED = 10002,
  RESULT_LICENSE_FAILED = 10003,
  RESULT_APP_MISCONFIGURED = 10004,
  RESULT_LEFT_ROOM = 10005,
  RESULT_NETWORK_FAILURE = 10006,
  RESULT_SEND_REQUEST_FAILED = 10007,
  RESULT_INVALID_ROOM = 10008
}

public enum GP_AppStateStatusCodes
{
  STATUS_OK = 0,
  STATUS_INTERNAL_ERROR = 1,
  STATUS_CLIENT_RECONNECT_REQUIRED = 2,
  STATUS_NETWORK_ERROR_STALE_DATA = 3,
  STATUS_NETWORK_ERROR_NO_DATA = 4,
  STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
  STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
  STATUS_DEVELOPER_ERROR = 7,
  /// <summary>
  /// Values 8 through 13 are skipped, so casting those integers gives unnamed members.
  /// </summary>
  STATUS_INTERRUPTED = 14,
  STATUS_TIMEOUT = 15,
  STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
  STATUS_WRITE_SIZE_EXCEEDED = 2001,
  STATUS_STATE_KEY_NOT_FOUND = 2002,
  STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

public enum GP_RTM_ParticipantStatus
{
  STATUS_NOT_INVITED_YET,
  STATUS_INVITED,
  STATUS_JOINED,
  STATUS_DECLINED,
  STATUS_LEFT,
  STATUS_FINISHED,
  STATUS_UNRESPONSIVE
}

public enum GP_RTM_MessageType
{
  Reliable,
  Unreliable
}

public enum GP_RTM_AddressPolicy
{
  ExcludeSelf,
  IncludeSelf
}

public enum GP_RTM_RoomStatus
{
  ROOM_VARIANT_DEFAULT = -1,
  /// <summary>
  /// Implicitly 0 after the -1 default, which makes ACTIVE equal 3.
  /// </summary>
  ROOM_STATUS_INVITING,
  ROOM_STATUS_AUTO_MATCHING,
  ROOM_STATUS_CONNECTING,
  ROOM_STATUS_ACTIVE
}

public enum GP_RTM_PackageType
{
  RELIABLE,
  UNRELIABLE
}

public enum GPAchievementType
{
  TYPE_STANDARD,
  TYPE_INCREMENTAL
}

public enum GPAchievementState
{
  STATE_UNLOCKED,
  STATE_REVEALED,
  STATE_HIDDEN
}

public enum GPCollectionType
{
  GLOBAL,
  FRIENDS
}

public enum GPBoardTimeSpan
{
  /// <summary>
  /// Listed in descending order, but explicit values make TODAY 0 and the default.
  /// </summary>
  ALL_TIME = 2,
  WEEK = 1,
  TODAY = 0,
}

public enum GPConnectionState
{
  STATE_UNCONFIGURED,
  STATE_DISCONNECTED,
  STATE_CONNECTING,
  STATE_CONNECTED
}

public enum GPGameRequestType
{
  /// <summary>
  /// Numbering starts at 1, so default(GPGameRequestType) is 0 and matches no named member.
  /// </summary>
  TYPE_GIFT = 1,
  TYPE_WISH = 2,
}

public enum GPLogLevel
{
  VERBOSE,
  INFO,
  WARNING,
  ERROR
}

public enum GoogleGenger
{
  Female,
  Male,
  Unknown
}

public enum GP_QuestState
{
  /// <summary>
  /// Starting at 1 makes the following members 2 through 6, leaving zero unnamed.
  /// </summary>
  STATE_UPCOMING = 1,
  STATE_OPEN,
  STATE_ACCEPTED,
  STATE_COMPLETED,
  STATE_EXPIRED,
  STATE_FAILED
}

public enum GP_QuestSortOrder
{
  SORT_ORDER_RECENTLY_UPDATED_FIRST,
  SORT_ORDER_ENDING_SOON_FIRST
}
