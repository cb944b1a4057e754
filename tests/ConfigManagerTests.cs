/*
 * Tests a file-backed settings store that is reached by calling the static Init with a path and
 * then getConfiguration. Each test opens its own temp file through Open, so tests do not read one
 * another's files. Values are set, read and removed by tag, and only Save writes them to disk.
 */
using System.IO;
using ConfigSupport;
using Xunit;

public class ConfigManagerTests
{
	static string PathOf(string name)
	{
		return Path.Combine(Path.GetTempPath(),"ConfigSupport-"+name);
	}

	static ConfigManager Open(string name)
	{
		// Deleting first means leftovers from earlier runs cannot reach the assertions.
		File.Delete(PathOf(name));
		ConfigManager.Init(PathOf(name));
		return ConfigManager.getConfiguration();
	}

	[Fact]
	public void OpenLoadsTheNamedFile()
	{
		ConfigManager config=Open("open-a");
		config.AddConfig("open","a");
		config.Save();
		// Open-b is changed without saving, so the check below proves that re-Init reads open-a's
		// file rather than the current in-memory store.
		Open("open-b").AddConfig("open","b");
		ConfigManager.Init(PathOf("open-a"));
		Assert.Equal("a",ConfigManager.getConfiguration().getConfig("open"));
	}

	[Fact]
	public void AddConfigStoresReplacesAndIgnoresNull()
	{
		ConfigManager config=Open("add");
		config.AddConfig("add",1);
		config.AddConfig("add",2);
		// A null write is expected to keep 2, not to erase the tag.
		config.AddConfig("add",null);
		Assert.Equal(2,config.getConfig("add"));
	}

	[Fact]
	public void GetConfigFindsTheTagOrNull()
	{
		ConfigManager config=Open("get");
		config.AddConfig("get-a","a");
		config.AddConfig("get-b","b");
		Assert.Equal("b",config.getConfig("get-b"));
		Assert.Null(config.getConfig("get-none"));
	}

	[Fact]
	public void RemoveDropsOnlyThatTag()
	{
		ConfigManager config=Open("remove");
		config.AddConfig("remove-a","a");
		config.AddConfig("remove-b","b");
		config.Remove("remove-a");
		Assert.Null(config.getConfig("remove-a"));
		Assert.Equal("b",config.getConfig("remove-b"));
	}

	[Fact]
	public void SaveWritesWhatTheNextLoadGets()
	{
		ConfigManager config=Open("save");
		config.AddConfig("save","saved");
		config.Save();
		config.AddConfig("save","unsaved");
		// With no new Init, the unsaved in-memory value is still visible.
		Assert.Equal("unsaved",ConfigManager.getConfiguration().getConfig("save"));
		ConfigManager.Init(PathOf("save"));
		Assert.Equal("saved",ConfigManager.getConfiguration().getConfig("save"));
	}

	[Fact]
	public void FileThatIsNotSettingsLoadsEmpty()
	{
		ConfigManager config=Open("bad");
		// A saved Version value is expected to be missing after reload, the same result as the
		// plain-text file below.
		config.AddConfig("bad",new System.Version(1,0));
		config.Save();
		ConfigManager.Init(PathOf("bad"));
		Assert.Null(ConfigManager.getConfiguration().getConfig("bad"));
		config.AddConfig("bad","kept in memory");
		File.WriteAllText(PathOf("bad"),"not settings");
		ConfigManager.Init(PathOf("bad"));
		Assert.Null(ConfigManager.getConfiguration().getConfig("bad"));
	}
}
