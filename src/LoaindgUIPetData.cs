/// <summary>
/// One partner shown on the loading screen (LoadingUIPetList): its code in the partner table and
/// its picture under Loading/. A struct: LoadingUI holds it as LoaindgUIPetData?.
/// </summary>
public struct LoaindgUIPetData
{
	public int code;
	public string texture;
}
