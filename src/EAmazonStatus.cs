/// <summary>
/// ERROR_NOT_SET is 0, so a value that was never set is easy to tell apart.
/// </summary>
public enum EAmazonStatus
{
	ERROR_NOT_SET = 0,
	INACTIVE,
	ACTIVE
}
