/*
 * Keeps a list of user records with a selected index. The user property returns the selected
 * record and adds a blank one first if the list is empty. Every member gets the list through
 * GetCurrentUserList, which recreates the holder if it is null. AddUserData appends a new record
 * and selects it. DeleteUserData removes a record and shifts selectedIdx so it keeps pointing at
 * the same record.
 */
using System.Collections.Generic;

public class SDUserData : SaveDataBase
{

	public class UserDataList
	{
		public int selectedIdx = 0;
		public List<Cosmicball.UserSystemData> userList = new List<Cosmicball.UserSystemData>();
	}

	// 現在選択中のユーザーのデータ
	public Cosmicball.UserSystemData user
	{
		get
		{
			UserDataList userDataList = GetCurrentUserList();
			if( userDataList.userList.Count == 0 )
			{
				// ユーザーデータリストが0だった場合は加算.
				userDataList.selectedIdx	= 0;
				userDataList.userList.Add( new Cosmicball.UserSystemData() );
			}
			// An out-of-range selectedIdx makes this indexer throw ArgumentOutOfRangeException.
			return userDataList.userList[ userDataList.selectedIdx ];
		}
	}

	public FILE_LIST		textFileData;//UI とかのテキストのデータ



	//ユーザーデータ===================
	public UserDataList userData = new UserDataList();

	public Dictionary<string , UserDataList> userDataDictionary = new Dictionary<string , UserDataList> ();
	//===================ユーザーデータ



	public SDUserData(){}

	public UserDataList GetCurrentUserList()
	{
		if( this.userData == null )
		{
			this.userData = new UserDataList();
		}

		return this.userData;
	}
	
	public Cosmicball.UserSystemData AddUserData()
	{
		UserDataList userDataList = GetCurrentUserList();
		int new_user_index	= userDataList.userList.Count;
		userDataList.selectedIdx	= new_user_index;
		userDataList.userList.Add( new Cosmicball.UserSystemData() );

		return userDataList.userList[ userDataList.selectedIdx ];
	}

	public void DeleteUserData( int index )
	{
		UserDataList userDataList = GetCurrentUserList();

		// For example, with selectedIdx 3, deleting index 1 moves selection to 2, which is the
		// same record after the list shifts.
		if( index == userDataList.selectedIdx ) {
			// 削除するデータが選択中なら、0番目のデータを選ぶ.
			userDataList.selectedIdx	= 0;
		} else if( index < userDataList.selectedIdx ) {
			// 選択中のデータより前のデータを削除する場合は
			// 選択インデックスを1つ前にずらす
			userDataList.selectedIdx -= 1;
		}

		userDataList.userList.RemoveAt( index );
	}


}
