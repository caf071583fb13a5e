/*
 * Tests for downloading and storing resource files. Cases put bytes in Server.Files under
 * resource/<version folder>/Android/<name>.<type>, choose that folder with
 * CMNResources.SetVersionFolder, then run AssetBundleManager.LoadAll, IsLoaded or
 * CMNResources.CheckUnUsedFile and step until their callbacks fire. Stored gives where a listed
 * file is kept, and the checks read the files found there. The last two cases load a home banner
 * texture into its cache and pick loading tips from a text list.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>Resource download and loading (AssetBundleManager, CMNResources, DWLoadTexture, NowLoadingController).</summary>
public class ResourceTests : GameTest
{
	/// <summary>
	/// For example, hash AA11 with name Common and type unity3d gives AssetBundlePath +
	/// "AA11/Common.unity3d".
	/// </summary>
	static string Stored(FILE_LIST file) { return AppDefine.Constant.AssetBundlePath + file.hash + "/" + file.name + "." + file.type; }

	[Fact]
	public void FileWhoseMd5DiffersFromItsListEntryIsNotStoredAndIsFetchedAgainAfterReLoad()
	{
		byte[] good = { 5, 6, 7 };
		Server.Files["resource/v2/Android/Stage.bin"] = new byte[] { 9, 9 };
		CMNResources.SetVersionFolder("v2");
		// The listed hash is good's Md5, while the served bytes are {9,9}, so the downloaded file
		// fails the check.
		var file = new FILE_LIST { name = "Stage", type = "bin", size = good.Length, hash = Md5(good) };
		int errors = 0;
		bool finished = false;
		// The error callback counts its calls; the finish callback must not run while a file fails
		// its hash.
		AssetBundleManager.LoadAll(new[] { file }, null, f => true, () => finished = true, () => { errors++; return true; });

		Assert.True(StepUntil(() => errors == 1));
		EngineLoop.Step(5);
		Assert.Equal(1, CMNBehaviour<AssetBundleManager>.Instance.ErrorCount);
		Assert.False(finished);
		// Bytes that don't match the listed hash are never written under that hash.
		Assert.False(File.Exists(Stored(file)));

		Server.Files["resource/v2/Android/Stage.bin"] = good;
		// After the served file is corrected, ReLoad retries, finishes, and doesn't call the error
		// callback again.
		AssetBundleManager.ReLoad();

		Assert.True(StepUntil(() => finished));
		Assert.Equal(good, File.ReadAllBytes(Stored(file)));
		Assert.Equal(1, errors);
	}

	[Fact]
	public void ADownloadAfterAPausedOneLoadsEveryFileAndFinishes()
	{
		byte[] a = { 1 }, b = { 2, 3 };
		Server.Files["resource/v5/Android/A.bin"] = a;
		Server.Files["resource/v5/Android/B.bin"] = b;
		CMNResources.SetVersionFolder("v5");
		var list = new[] { new FILE_LIST { name = "A", type = "bin", size = 1, hash = Md5(a) }, new FILE_LIST { name = "B", type = "bin", size = 2, hash = Md5(b) } };
		bool paused = false, finished = false;
		// The per-file callback sets paused and returns false, which stops the download after its
		// first file.
		AssetBundleManager.LoadAll(list, null, f => !(paused = true), () => finished = true, () => true);	// paused after its first file (low disk)
		Assert.True(StepUntil(() => paused));
		EngineLoop.Step(10);
		Assert.False(finished);

		int loaded = 0;
		// A fresh LoadAll over the same list calls the per-file callback for both files and
		// finishes.
		AssetBundleManager.LoadAll(list, null, f => ++loaded > 0, () => finished = true, () => true);
		Assert.True(StepUntil(() => finished));
		Assert.Equal(2, loaded);
		Assert.Equal(b, File.ReadAllBytes(Stored(list[1])));
	}

	[Fact]
	public void OnlyFilesNotStoredUnderTheirListedHashAreDownloadedAndZipsAlways()
	{
		var stored = new FILE_LIST { name = "Common", type = "unity3d", hash = "AA11" };
		var missing = new FILE_LIST { name = "Home", type = "unity3d", hash = "BB22" };
		var zip = new FILE_LIST { name = "Voices", type = "zip", hash = "CC33" };
		// Only the stored bundle and the zip are written under their hashes; Home is left missing.
		foreach (FILE_LIST f in new[] { stored, zip }) {
			Directory.CreateDirectory(Path.GetDirectoryName(Stored(f)));
			File.WriteAllBytes(Stored(f), new byte[] { 1 });
		}
		FILE_LIST[] toLoad = null;
		AssetBundleManager.IsLoaded(new FILE_LIST_DATA { files = new[] { stored, missing, zip } }, list => toLoad = list);

		Assert.True(StepUntil(() => toLoad != null));
		// Home is listed because it is missing, and Voices because it is a zip, even though one is
		// stored.
		Assert.Equal(new[] { "Home", "Voices" }, toLoad.Select(f => f.name));
		Assert.Equal(CMNResources.ResourcesData.TYPE.ASSET_BINARY, CMNResources.GetAssetBundleData("Common").type);
	}

	[Fact]
	public void ZipEntriesAreExtractedAndEachStoredUnderItsOwnMd5()
	{
		byte[] voice = { 1, 2 }, face = { 3, 4, 5 };
		var archive = new MemoryStream();
		// leaveOpen is true, so the memory stream can still be read after disposing the archive
		// writes it out.
		using (var zip = new ZipArchive(archive, ZipArchiveMode.Create, true)) {
			foreach (var entry in new[] { ("Voice.bin", voice), ("Face.unity3d", face) }) {
				using (Stream s = zip.CreateEntry(entry.Item1).Open()) s.Write(entry.Item2);
			}
		}
		Server.Files["resource/v3/Android/Pack.zip"] = archive.ToArray();
		CMNResources.SetVersionFolder("v3");
		var unpacked = new List<string>();
		bool finished = false;
		// The listed hash is taken over the whole archive, not over its entries.
		var file = new FILE_LIST { name = "Pack", type = "zip", size = (int)archive.Length, hash = Md5(archive.ToArray()) };
		AssetBundleManager.LoadAll(new[] { file }, null, f => true, () => finished = true, () => true,
			(f, n, total) => unpacked.Add(f.name + " " + n + "/" + total));

		Assert.True(StepUntil(() => finished));
		// Progress reports each entry in archive order, by name without extension, with its index
		// and the entry count.
		Assert.Equal(new[] { "Voice 1/2", "Face 2/2" }, unpacked);
		// Each entry goes under a folder named after its own Md5, not the zip's hash.
		Assert.Equal(voice, File.ReadAllBytes(AppDefine.Constant.AssetBundlePath + Md5(voice) + "/Voice.bin"));
		Assert.Equal(face, File.ReadAllBytes(AppDefine.Constant.AssetBundlePath + Md5(face) + "/Face.unity3d"));
		// The .bin entry is typed BINARY and the .unity3d entry ASSET_BINARY.
		Assert.Equal(CMNResources.ResourcesData.TYPE.BINARY, CMNResources.GetAssetBundleData("Voice").type);
		Assert.Equal(CMNResources.ResourcesData.TYPE.ASSET_BINARY, CMNResources.GetAssetBundleData("Face").type);
	}

	[Fact]
	public void NewVersionFolderDeletesStoredBundlesTheListNoLongerNames()
	{
		string cache = AppDefine.Constant.AssetBundlePath;
		string keep = cache + "H1/Keep.unity3d", old = cache + "H2/Old.unity3d", data = cache + "H3/Data.bin";
		var list = new[] { new FILE_LIST { name = "Keep", type = "unity3d", hash = "H1" } };
		MonoBehaviour runner = CMNBehaviour<AssetBundleManager>.Instance;
		// The stored folder starts as v3, so the first switch to v4 is a change of version.
		PlayerPrefs.SetString("VersionForlder", "v3");
		for (int pass = 0; pass < 2; pass++) {
			foreach (string f in new[] { keep, old, data }) {
				Directory.CreateDirectory(Path.GetDirectoryName(f));
				File.WriteAllBytes(f, new byte[] { 1 });
			}
			bool done = false;
			CMNResources.SetVersionFolder("v4");
			// Then runs the check coroutine and then sets done, so the wait ends only when the
			// check has finished.
			runner.StartCoroutine(Then(CMNResources.CheckUnUsedFile(runner, list), () => done = true));
			Assert.True(StepUntil(() => done));
			// Keep's name and hash are in the list, and the .bin file is kept even though it is
			// not listed.
			Assert.True(File.Exists(keep) && File.Exists(data));
			// the first pass meets a new version; the second the same one again, which deletes nothing
			Assert.Equal(pass == 1, File.Exists(old));
		}
	}

	/// <summary>The header of a PNG of that size (signature, IHDR, IEND).</summary>
	static byte[] Png(byte width, byte height)
	{
		byte[] ihdr = { 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, width, 0, 0, 0, height, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
		return new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10 }.Concat(ihdr).Concat(new byte[] { 0, 0, 0, 0, 73, 69, 78, 68, 0, 0, 0, 0 }).ToArray();
	}

	[Theory]
	[InlineData("b1", true)]
	[InlineData("none", false)]
	public void HomeBannerTextureIsShownAndCachedAndAMissingOneStaysHidden(string banner, bool shown)
	{
		byte[] png = Png(3, 5);
		// Only b1 is served, so the "none" banner has no file to load.
		Server.Files["resource/img/Banner/b1.png"] = png;
		Server.Answer("home/Init", new ResponseData_HomeInit { userData = new Cosmicball.UserData(), vmoney_data = new Cosmicball.ShopVMoneyData(),
			bannerData = new[] { new Cosmicball.HomeBannerData { resource = banner } }, mailData = new Cosmicball.MailBoxData { mail_list = new Cosmicball.MailData[0] } });
		LoadScene<HomeScene>(SceneName.Home);
		UITexture texture = null;
		// The texture is caught inside the wait, once a banner item with a UITexture child exists.
		Assert.True(StepUntil(() => (texture = Find<CmnBannerListItem>()?.GetComponentInChildren<UITexture>(true)) != null));
		EngineLoop.Step(10);

		Assert.Equal(shown, texture.gameObject.activeSelf);
		if (!shown) return;
		// The width 3 comes from the served PNG header.
		Assert.Equal(3, texture.mainTexture.width);
		// The downloaded bytes are cached unchanged under wwwTex and the network name in use.
		string cached = FileAccessor.CachePath + "/wwwTex/" + CMNScriptableObject<NetworkSetting>.Instance.useNetworkName + "/b1.png";
		Assert.Equal(png, File.ReadAllBytes(cached));
	}

	[Fact]
	public void LoadingTipsComeFromTheListOfTheirScreen()
	{
		var tips = Resources.Load<GameObject>("Prefabs/Common/CmnTips").GetComponent<NowLoadingController>();
		// Each row gives an id, a screen name, a letter and the tip text; the escaped \n in the
		// Menu row becomes a line break when shown.
		Set(tips, "m_Text", new TextAsset("1,Battle,B,in battle,r\n2,Menu,M,in menus\\nonly,r\n"));
		AppSystem system = CMNBehaviour<AppSystem>.LoadInstance("AppSystem", "Prefabs/Common/CmnAppSystem");

		// The text is checked without stepping, so starting the coroutine already sets it.
		system.StartCoroutine(system.OpenNowLoading("Battle"));
		var content = ((NowLoadingController.Tips)Get(Find<NowLoadingController>(), "m_Tips")).content;
		Assert.Equal("in battle", content.text);
		// Home has no row of its own and gets the Menu row's text.
		system.StartCoroutine(system.OpenNowLoading("Home"));
		Assert.Equal("in menus\nonly", content.text);
	}
}
