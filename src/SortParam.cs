// ソートセット用のパラメータです
[System.Serializable]
public class SortParam
{
	public int type;
	public string name;
	public bool select;

	public SortParam(int _type, string _name)
	{
		type = _type;
		name = _name;
		// Every new instance starts unselected.
		select = false;
	}
}
