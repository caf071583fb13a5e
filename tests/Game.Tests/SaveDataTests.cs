/*
 * Round-trips SDUserData through SaveDataAccessor's Save and Load. One test checks that the
 * written file hides the pass phrase yet loads back intact. The other checks that changing
 * SaveDataSetting's password makes Load return false.
 */
using System.IO;
using Xunit;

/// <summary>Save data through SaveDataAccessor, SaveDataSetting and Crypt to its file and back.</summary>
public class SaveDataTests : GameTest
{
	[Fact]
	public void UserDataSavedIsLoadedBackFromItsEncryptedFile()
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.passPhrase = "phrase-1";
		SaveDataAccessor<SDUserData>.Data.user.userID = 42;
		SaveDataAccessor<SDUserData>.Save();

		string file = SaveDataAccessor.GetFilename(typeof(SDUserData));
		Assert.DoesNotContain("phrase-1", File.ReadAllText(file));

		// Clearing Data first means the assertions below can only pass if the values came from the
		// file, not from memory.
		SaveDataAccessor<SDUserData>.Data = null;
		Assert.True(SaveDataAccessor<SDUserData>.Load());
		Assert.Equal("phrase-1", SaveDataAccessor<SDUserData>.Data.user.passPhrase);
		Assert.Equal(42u, SaveDataAccessor<SDUserData>.Data.user.userID);
	}

	[Fact]
	public void EncryptedUserDataDoesNotLoadWithAnotherPassword()
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.passPhrase = "phrase-2";
		SaveDataAccessor<SDUserData>.Save();
		// The password is changed after Save, so Load reads the file with a different key from the
		// one it was written with.
		SaveDataSetting.Instance._Password = "another-key";
		Assert.False(SaveDataAccessor<SDUserData>.Load());
		Assert.True(string.IsNullOrEmpty(SaveDataAccessor<SDUserData>.Data.user.passPhrase));
	}
}
