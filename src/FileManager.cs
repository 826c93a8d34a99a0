/*
 * Browses the local file system for a VR menu. OpenDir turns a path into its absolute form, saves
 * it in PlayerPrefs, updates the address label and rebuilds the scroll list: logical drives when
 * the path is empty, otherwise subfolders followed by video files. Each row is a FileListElement
 * that points back to this manager, so clicking a folder row calls OpenDir again. The list order
 * (name or creation time) is read in Awake and saved when toggled. The top bar's buttons are
 * hooked up in OnEnable and unhooked in OnDisable, and Start reopens the last saved folder.
 */
using System;
using System.IO;
using System.Security.Policy;
using NChardet;
using PluginUtils;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.Constants;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;
using Directory = System.IO.Directory;

/// <summary>
///   文件管理器
/// </summary>
public class FileManager : MonoBehaviour
{
	private enum ListOrder
	{
		alphabet,
		time
	}

	[Header("References")]
	public Text Address;

	public GameObject FilesScrollRectContent;
	[Header("Lists Prefabs")]
	public GameObject FilesScrollRectElement;

	[Header("Lists Icons")]
	public Sprite DiskIcon;

	public Sprite FolderIcon;
	public Sprite VideoIcon;

	[Header("Lists Collects")]
	public Sprite Collected;

	public Sprite NotCollected;

	[Header("Lists Buttons")]
	public VRInteractiveItem Back;

	public VRInteractiveItem Forward;
	public VRInteractiveItem Up;

	[Header("Top Ctrl")]
	public VRPlayer.GUIs.FileManagerTopCtrl TopCtrl;

	private string workingPath;

	/// <summary>
	/// Matching runs on the lower-cased extension, so "clip.MP4" is listed; files with any other
	/// extension are not shown.
	/// </summary>
	private static readonly string[] VideoExtensions = { ".mp4", ".mkv", ".avi", ".mov", ".wmv", ".flv", ".webm", ".m4v", ".ts", ".3gp", ".mpg", ".mpeg", ".rmvb" };

	public void OpenDir(string path)
	{
		InitHistoryForward();

		// GetFullPath resolves relative parts, e.g. "D:\Movies\.." becomes "D:\". A null or empty
		// path selects the drive list.
		if (!string.IsNullOrEmpty(path))
			workingPath = Path.GetFullPath(path);
		else
			workingPath = string.Empty;

		// Saved on every navigation so that Start can restore it on the next launch.
		SaveWorkingPath();

		UpdateAddress();

		if (string.IsNullOrEmpty(workingPath))
			UpdateMyComputer();
		else
			UpdateFilesList();

		UpdateTopCtrlCollect();
	}

	private void SaveWorkingPath()
	{
		PlayerPrefs.SetString(PlayerPrefKey.FILE_MANAGER_WORKING_PATH, workingPath);
	}

	/// <summary>
	/// Returns null when nothing is saved or the folder no longer exists; OpenDir treats null as
	/// the drive list.
	/// </summary>
	private String LoadWorkingPath()
	{
		var savePath = PlayerPrefs.GetString(PlayerPrefKey.FILE_MANAGER_WORKING_PATH);

		if (String.IsNullOrEmpty(savePath))
			return null;

		if (Directory.Exists(savePath))
			return savePath;

		return null;
	}

	private void UpdateAddress()
	{
		if (string.IsNullOrEmpty(workingPath))
			this.Address.text = VRPlayer.i18n.Translation.GetLanguage(VRPlayer.i18n.Languages.PC_ROOT_DIRECTORY);
		else
			this.Address.text = workingPath;
	}

	/// <summary>
	/// At the drive list nothing can be collected (HandleClickTopCtrlCollect returns early), so the
	/// toggle always shows the not-collected state.
	/// </summary>
	private void UpdateTopCtrlCollect()
	{
		if (string.IsNullOrEmpty(workingPath))
		{
			this.TopCtrl.Collected.SetActive(false);
			this.TopCtrl.NotCollected.SetActive(true);
		}
		else
		{
			var collected = Collection.Instance.IsCollected(workingPath);
			this.TopCtrl.Collected.SetActive(collected);
			this.TopCtrl.NotCollected.SetActive(!collected);
		}
	}

	private void UpdateMyComputer()
	{
		// Destroy is deferred to the end of the frame, so childCount stays the same during the
		// loop and every old row is removed.
		var content = FilesScrollRectContent;

		// Clean Up
		for (int childIndex = 0; childIndex < content.transform.childCount; childIndex++)
			Destroy(content.transform.GetChild(childIndex).gameObject);

		// A drive name such as "C:\" serves as both the full path and the display text.
		var disks = Directory.GetLogicalDrives();

		for (int diskIndex = 0; diskIndex < disks.Length; diskIndex++)
			CreateFilesScrollRectElement(disks[diskIndex], disks[diskIndex], DiskIcon, false);

		UpdateTopCtrlCollect();
	}

	private void UpdateFilesList()
	{
		var content = FilesScrollRectContent;

		// Clean Up
		for (int childIndex = 0; childIndex < content.transform.childCount; childIndex++)
			Destroy(content.transform.GetChild(childIndex).gameObject);

		var directory = new DirectoryInfo(workingPath);
		var dirs = directory.GetDirectories();
		var files = directory.GetFiles();

		// Folders and files are sorted separately, so folders always come before videos.
		if (order == ListOrder.time)
		{
			SortAsDirectoryCreationTime(ref dirs);
			SortAsFileCreationTime(ref files);
		}
		else
		{
			SortAsDirectoryName(ref dirs);
			SortAsFileName(ref files);
		}

		for (int dirIndex = 0; dirIndex < dirs.Length; dirIndex++)
			CreateFilesScrollRectElement(dirs[dirIndex].FullName, dirs[dirIndex].Name, FolderIcon, false);

		for (int fileIndex = 0; fileIndex < files.Length; fileIndex++)
			if (Array.IndexOf(VideoExtensions, files[fileIndex].Extension.ToLower()) >= 0)
				CreateFilesScrollRectElement(files[fileIndex].FullName, files[fileIndex].Name, VideoIcon, true);

		UpdateTopCtrlCollect();
	}

	/// <summary>
	/// The prefab is parented with worldPositionStays false so it takes the content's layout.
	/// UpdateCollect must run after FullPath is set, because it looks the path up in Collection.
	/// </summary>
	private void CreateFilesScrollRectElement(string fullpath, string name, Sprite icon, bool isvideo)
	{
		var instance = GameObject.Instantiate(FilesScrollRectElement, Vector3.zero, Quaternion.identity);
		instance.transform.SetParent(FilesScrollRectContent.transform, false);
		instance.transform.localScale = new Vector3(1, 1, 1);

		var element = instance.GetComponent<FileListElement>();

		element.Instance = this;
		element.FullPath = fullpath;
		element.Name.text = name;
		element.Icon.sprite = icon;
		element.IsVideo = isvideo;
		element.UpdateCollect();
	}

	private void GoMyComputer()
	{
		OpenDir(string.Empty);
	}

	/// <summary>
	/// Appending "/.." and normalizing gives the parent, e.g. "D:\Movies\2020" becomes "D:\Movies".
	/// At a drive root such as "C:\" the result equals the input, so it falls back to the drive
	/// list.
	/// </summary>
	private void GoUp()
	{
		if (string.IsNullOrEmpty(workingPath))
			return;

		var parent = Path.GetFullPath(workingPath + "/..");

		if (workingPath == parent)
			OpenDir(string.Empty);
		else
			OpenDir(parent);
	}

	private void InitHistoryForward()
	{
	}

	private void InitHistory()
	{
	}

	private ListOrder order;

	/// <summary>
	/// The order is loaded here, before OnEnable's UpdateListOrder and Start's first listing read
	/// it.
	/// </summary>
	private void Awake()
	{
		order = LoadOrder();
	}

	void Start()
	{
		OpenDir(LoadWorkingPath());
	}

	/// <summary>
	/// Each += here has a matching -= in OnDisable, so re-enabling the object does not add
	/// duplicate handlers.
	/// </summary>
	private void OnEnable()
	{
		Up.OnClick += GoUp;
		TopCtrl.Home.GetComponent<VRInteractiveItem>().OnClick += GoMyComputer;
		TopCtrl.Collect.GetComponent<VRInteractiveItem>().OnClick += HandleClickTopCtrlCollect;
		TopCtrl.SwitchOrder.GetComponent<VRInteractiveItem>().OnClick += HandleClickTopCtrlSwitchOrder;

		InitHistory();

		UpdateListOrder();
	}

	private void OnDisable()
	{
		Up.OnClick -= GoUp;
		TopCtrl.Home.GetComponent<VRInteractiveItem>().OnClick -= GoMyComputer;
		TopCtrl.Collect.GetComponent<VRInteractiveItem>().OnClick -= HandleClickTopCtrlCollect;
		TopCtrl.SwitchOrder.GetComponent<VRInteractiveItem>().OnClick -= HandleClickTopCtrlSwitchOrder;
	}

	private void HandleClickTopCtrlCollect()
	{
		if (string.IsNullOrEmpty(workingPath))
			return;

		var collect = Collection.Instance.IsCollected(workingPath);

		if (collect)
			Collection.Instance.NotCollect(workingPath);
		else
			Collection.Instance.Collect(workingPath);

		UpdateTopCtrlCollect();
	}

	/// <summary>
	/// Flips the order, saves it, swaps the order icons and rebuilds the current view; an empty
	/// workingPath rebuilds the drive list.
	/// </summary>
	private void HandleClickTopCtrlSwitchOrder()
	{
		if (order == ListOrder.alphabet)
			order = ListOrder.time;
		else
			order = ListOrder.alphabet;

		SaveOrder();
		UpdateListOrder();
		OpenDir(workingPath);
	}

	private void UpdateListOrder()
	{
		var isAlphabet = order == ListOrder.alphabet;
		this.TopCtrl.Alphabet.SetActive(isAlphabet);
		this.TopCtrl.Time.SetActive(!isAlphabet);
	}

	/// <summary>
	/// The order is stored as the enum name; only the exact string "time" selects time order, and a
	/// missing key or any other value gives alphabetical.
	/// </summary>
	private ListOrder LoadOrder()
	{
		if (PlayerPrefs.HasKey(PlayerPrefKey.FILE_MANAGER_LIST_ORDER)
			 && PlayerPrefs.GetString(PlayerPrefKey.FILE_MANAGER_LIST_ORDER).Equals(Enum.GetName(typeof(ListOrder), ListOrder.time)))
			return ListOrder.time;

		return ListOrder.alphabet;
	}

	private void SaveOrder()
	{
		PlayerPrefs.SetString(PlayerPrefKey.FILE_MANAGER_LIST_ORDER, Enum.GetName(typeof(ListOrder), order));
	}

	/// <summary>
	/// y is compared with x, so the newest creation time comes first; the name sorts below are
	/// ascending.
	/// </summary>
	private void SortAsFileCreationTime(ref FileInfo[] array)
	{
		Array.Sort(array, (x, y) => y.CreationTime.CompareTo(x.CreationTime));
	}

	private void SortAsFileName(ref FileInfo[] array)
	{
		Array.Sort(array, (x, y) => x.Name.CompareTo(y.Name));
	}

	private void SortAsDirectoryCreationTime(ref DirectoryInfo[] array)
	{
		Array.Sort(array, (x, y) => y.CreationTime.CompareTo(x.CreationTime));
	}

	private void SortAsDirectoryName(ref DirectoryInfo[] array)
	{
		Array.Sort(array, (x, y) => x.Name.CompareTo(y.Name));
	}
}
