using UnityEngine;

/// <summary>
/// The values the game keeps on the device between runs, each under a PlayerPrefs key named after
/// what it keeps: the last room settings (mode, stage, random stage and music, level and BPM range,
/// music), the room last entered or made (number, name, password), the rotation zone's mode, the
/// play list and its shuffle flag, the full download request, the quiz game's start time and the
/// lucky coins of the coming game. Yes/no settings are kept as 1 or 0.
/// The room name and password keys are the ones the ladder request reads ("RoomName",
/// "RoomPassword"); the room settings are kept apart from the "GameMode"/"StageID"/"MusicID" keys
/// of the game being started.
/// </summary>
public static class PlayerPrefsManager
{
	private const string SETTING_GAMEMODE = "Setting_GameMode";
	private const string SETTING_STAGE = "Setting_Stage";
	private const string SETTING_RANDOMSTAGE = "Setting_RandomStage";
	private const string SETTING_RANDOMMUSIC = "Setting_RandomMusic";
	private const string SETTING_LEVELSELECTION = "Setting_LevelSelection";
	private const string SETTING_MUSICBPMSELECTION = "Setting_MusicBPMSelection";
	private const string SETTING_MUSICID = "Setting_MusicID";

	private const string ROOM_NUMBER = "RoomNumber";
	private const string ROOM_NAME = "RoomName";
	private const string ROOM_PASSWORD = "RoomPassword";
	private const string ROTATIONROOM_GAMEMODE = "RotationRoomGameMode";

	private const string PLAYLIST_DATA = "PlayListData";
	private const string SHUFFLE_PLAYLIST = "ShufflePlayList";

	private const string ALL_DOWNLOAD = "AllDownload";
	private const string START_TIME = "StartTime";
	private const string LUCKYCOIN_COUNT = "LuckyCoinCount";

	#region room settings
	public static bool HasKeySettingGameMode()
	{
		return PlayerPrefs.HasKey(SETTING_GAMEMODE);
	}

	public static void SetSettingGameMode(GAMEMODE _mode)
	{
		PlayerPrefs.SetInt(SETTING_GAMEMODE, (int)_mode);
	}

	public static GAMEMODE GetSettingGameMode()
	{
		return (GAMEMODE)PlayerPrefs.GetInt(SETTING_GAMEMODE, (int)GAMEMODE.INDIVIDUAL_CLASSIC);
	}

	public static bool HasSettingStage()
	{
		return PlayerPrefs.HasKey(SETTING_STAGE);
	}

	public static void SetSettingStage(int _stage)
	{
		PlayerPrefs.SetInt(SETTING_STAGE, _stage);
	}

	public static int GetSettingStage()
	{
		return PlayerPrefs.GetInt(SETTING_STAGE, 1);
	}

	/// <summary>1 when the stage is picked at random, 0 otherwise.</summary>
	public static void SetSettingRandomStage(int _isRandom)
	{
		PlayerPrefs.SetInt(SETTING_RANDOMSTAGE, _isRandom);
	}

	public static int GetSettingRandomStage()
	{
		return PlayerPrefs.GetInt(SETTING_RANDOMSTAGE, 1);
	}

	/// <summary>1 when the music is picked at random, 0 otherwise.</summary>
	public static void SetSettingRandomMusic(int _isRandom)
	{
		PlayerPrefs.SetInt(SETTING_RANDOMMUSIC, _isRandom);
	}

	public static int GetSettingRandomMusic()
	{
		return PlayerPrefs.GetInt(SETTING_RANDOMMUSIC, 1);
	}

	public static void SetSettingLevelSelection(LevelSection _level)
	{
		PlayerPrefs.SetInt(SETTING_LEVELSELECTION, (int)_level);
	}

	public static LevelSection GetSettingLevelSelection()
	{
		return (LevelSection)PlayerPrefs.GetInt(SETTING_LEVELSELECTION, (int)LevelSection.RANDOM);
	}

	public static void SetSettingMusicBPMSelection(MusicBPMSection _bpm)
	{
		PlayerPrefs.SetInt(SETTING_MUSICBPMSELECTION, (int)_bpm);
	}

	public static MusicBPMSection GetSettingMusicBPMSelection()
	{
		return (MusicBPMSection)PlayerPrefs.GetInt(SETTING_MUSICBPMSELECTION, (int)MusicBPMSection.RANDOM);
	}

	public static void SetSettingMusicID(int _musicID)
	{
		PlayerPrefs.SetInt(SETTING_MUSICID, _musicID);
	}

	public static int GetSettingMusicID()
	{
		return PlayerPrefs.GetInt(SETTING_MUSICID, 0);
	}
	#endregion

	#region rooms
	public static void SetRoomNumber(int _roomNumber)
	{
		PlayerPrefs.SetInt(ROOM_NUMBER, _roomNumber);
	}

	public static int GetRoomNumber()
	{
		return PlayerPrefs.GetInt(ROOM_NUMBER, 0);
	}

	public static void SetRoomName(string _roomName)
	{
		PlayerPrefs.SetString(ROOM_NAME, _roomName);
	}

	public static void SetRoomPassword(string _password)
	{
		PlayerPrefs.SetString(ROOM_PASSWORD, _password);
	}

	public static void SetRotationRoomGameMode(GAMEMODE _mode)
	{
		PlayerPrefs.SetInt(ROTATIONROOM_GAMEMODE, (int)_mode);
	}

	public static GAMEMODE GetRotationRoomGameMode()
	{
		return (GAMEMODE)PlayerPrefs.GetInt(ROTATIONROOM_GAMEMODE, (int)GAMEMODE.NONE);
	}
	#endregion

	#region play list
	/// <summary>The saved play list text, null when none was saved.</summary>
	public static string GetPlayListData()
	{
		return PlayerPrefs.HasKey(PLAYLIST_DATA) ? PlayerPrefs.GetString(PLAYLIST_DATA) : null;
	}

	public static void SetPlayListData(string _data)
	{
		PlayerPrefs.SetString(PLAYLIST_DATA, _data);
	}

	public static void SetShufflePlayList(bool _isShuffle)
	{
		PlayerPrefs.SetInt(SHUFFLE_PLAYLIST, _isShuffle ? 1 : 0);
	}

	/// <summary>1 when the play list is shuffled, 0 otherwise.</summary>
	public static int GetShufflePlayListFlag()
	{
		return PlayerPrefs.GetInt(SHUFFLE_PLAYLIST, 0);
	}
	#endregion

	/// <summary>Asks the next start to download every bundle at once.</summary>
	public static void SetAllDownload(bool _isAll)
	{
		PlayerPrefs.SetInt(ALL_DOWNLOAD, _isAll ? 1 : 0);
	}

	#region quiz start time
	public static bool HasStartTime()
	{
		return PlayerPrefs.HasKey(START_TIME);
	}

	/// <summary>The server time string the quiz game started at.</summary>
	public static string GetStartTime()
	{
		return PlayerPrefs.GetString(START_TIME, string.Empty);
	}
	#endregion

	/// <summary>How many lucky coins the coming game lays on its notes; none when nothing was kept.</summary>
	public static int GetLuckyCoinCount()
	{
		return PlayerPrefs.GetInt(LUCKYCOIN_COUNT, 0);
	}
}
