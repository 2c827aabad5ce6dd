/// <summary>
/// ERROR_NOT_SET is 0, so a build ID that was never set shows up as an error.
/// </summary>
public enum EBuildID
{
	ERROR_NOT_SET = 0,
	TESTHARNESS,
	ZP3050W,
	BUSINESS,
	SPORT,
	ZP30Y,
	ZP30J
}
