/// <summary>
/// Keys of MessageCenter's local messages.
/// </summary>
public enum EMessage
{
	Battle_Angle_Change,
	Apple_Login,
	Apple_Login_In_Result,
	Apple_Login_Success,
	Apple_Pay_Result,
}
