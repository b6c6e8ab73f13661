using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// App and build settings, read once from Resources/AppSettings.txt: one "Key=Value" per line,
/// blank lines and lines starting with '#' ignored, keys as in the Key* constants below.
/// </summary>
public class AppSettings
{
	public const string KeyServerEnvironment = "ServerEnvironment";
	public const string KeyIsDebug = "IsDebug";
	public const string KeyIsEncrypt = "IsEncrypt";
	public const string KeyIsPatch = "IsPatch";
	public const string KeyCryptoIV = "CryptoIV";
	public const string KeyCryptoKey = "CryptoKey";
	public const string KeyBuildName = "BuildName";
	public const string KeyBundleIdentifier = "BundleIdentifier";
	public const string KeyVersion = "Version";
	public const string KeyVersionServerUrl = "VersionServerUrl";
	public const string KeyPublicKeyAndroid = "PublicKeyAndroid";

	/// <summary>
	/// The environments are GameServer's; these names let callers compare with
	/// AppSettings.ServerEnvironment.Test as well.
	/// </summary>
	public static class ServerEnvironment {
		public const GameServer.ServerEnvironment Test = GameServer.ServerEnvironment.Test;
		public const GameServer.ServerEnvironment Review = GameServer.ServerEnvironment.Review;
		public const GameServer.ServerEnvironment Live = GameServer.ServerEnvironment.Live;
	}

	/// <summary>
	/// This build's version and the URL of the version file that decides which server it uses.
	/// </summary>
	public class GameServerVersion {
		public string m_version = string.Empty;
		public string m_versionServerUrl = string.Empty;
	}

	public class Build {
		public string m_name = string.Empty;
		public string m_bundleIdentifier = string.Empty;
		public GameServerVersion m_serverVersion = new GameServerVersion();
		public string m_publicKeyAndroid = string.Empty;

		public GameServerVersion GetServerVersion()
		{
			return m_serverVersion;
		}

		/// <summary>
		/// The Google Play licence key handed to the billing client.
		/// </summary>
		public string GetPublicKeyAndroid()
		{
			return m_publicKeyAndroid;
		}
	}

	private static AppSettings m_instance = null;

	public static AppSettings Instance {
		get {
			if (m_instance == null) {
				m_instance = Load();
			}
			return m_instance;
		}
	}

	private GameServer.ServerEnvironment m_serverEnvironment = GameServer.ServerEnvironment.Test;
	private SupportLanguage m_language = SupportLanguage.en;
	private Build m_currentBuild = new Build();

	public bool IsDebug { get; set; }
	public bool IsEncrypt { get; set; }
	public bool IsPatch { get; set; }
	public string CryptoIV { get; set; }
	public string CryptoKey { get; set; }

	/// <summary>
	/// The player's language; EntryRootViewController sets it from the device.
	/// </summary>
	public SupportLanguage Language {
		get { return m_language; }
		set { m_language = value; }
	}

	public Build CurrentBuild {
		get { return m_currentBuild; }
	}

	/// <summary>
	/// The environment this build targets; its name is also the folder of the bundled tables
	/// (Resources/Local/&lt;environment&gt;/).
	/// </summary>
	public GameServer.ServerEnvironment GetServerEnvironment()
	{
		return m_serverEnvironment;
	}

	private static AppSettings Load()
	{
		TextAsset file = Resources.Load("AppSettings", typeof(TextAsset)) as TextAsset;
		if (file == null) {
			throw new InvalidOperationException("Resources/AppSettings.txt is missing.");
		}
		Dictionary<string, string> values = Parse(file.text);

		AppSettings settings = new AppSettings();
		settings.m_serverEnvironment = (GameServer.ServerEnvironment)Enum.Parse(typeof(GameServer.ServerEnvironment), Get(values, KeyServerEnvironment), true);
		settings.IsDebug = bool.Parse(Get(values, KeyIsDebug));
		settings.IsEncrypt = bool.Parse(Get(values, KeyIsEncrypt));
		settings.IsPatch = bool.Parse(Get(values, KeyIsPatch));
		settings.CryptoIV = Get(values, KeyCryptoIV);
		settings.CryptoKey = Get(values, KeyCryptoKey);
		settings.m_currentBuild.m_name = Get(values, KeyBuildName);
		settings.m_currentBuild.m_bundleIdentifier = Get(values, KeyBundleIdentifier);
		settings.m_currentBuild.m_serverVersion.m_version = Get(values, KeyVersion);
		settings.m_currentBuild.m_serverVersion.m_versionServerUrl = Get(values, KeyVersionServerUrl);
		settings.m_currentBuild.m_publicKeyAndroid = Get(values, KeyPublicKeyAndroid);
		return settings;
	}

	/// <summary>
	/// "Key=Value" lines; the value is everything after the first '=', trimmed.
	/// </summary>
	public static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string rawLine in text.Split('\n')) {
			string line = rawLine.Trim().TrimStart('\uFEFF');
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			int split = line.IndexOf('=');
			if (split <= 0) {
				throw new FormatException("AppSettings.txt: not a Key=Value line: " + line);
			}
			values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
		}
		return values;
	}

	private static string Get(Dictionary<string, string> values, string key)
	{
		string value;
		if (values.TryGetValue(key, out value) == false) {
			throw new FormatException("AppSettings.txt: missing " + key);
		}
		return value;
	}
}
