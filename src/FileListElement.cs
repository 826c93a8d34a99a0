using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///   文件列表元素
/// </summary>
public class FileListElement : MonoBehaviour
{
	/// <summary>
	///   文件图标
	/// </summary>
	public Image Icon;

	/// <summary>
	///   文件显示名
	/// </summary>
	public Text Name;

	/// <summary>
	///   文件收藏图标
	/// </summary>
	public Image Collect;

	/// <summary>
	///   文件管理器实例
	/// </summary>
	public FileManager Instance;

	/// <summary>
	///   是否为可播放视频
	/// </summary>
	public bool IsVideo;

	/// <summary>
	///   文件全路径
	/// </summary>
	public string FullPath;

	/// <summary>
	///   是否已收藏
	/// </summary>
	public bool IsCollected;

	public void OnClickName()
	{
		if (!IsVideo)
			Instance.OpenDir(FullPath);
	}

	public void UpdateCollect()
	{
		IsCollected = Collection.Instance.IsCollected(FullPath);

		if (IsCollected)
			this.Collect.sprite = Instance.Collected;
		else
			Collect.sprite = Instance.NotCollected;
	}

	public void OnClickCollect()
	{
		if (IsCollected)
			Collection.Instance.NotCollect(FullPath);
		else
			Collection.Instance.Collect(FullPath);

		UpdateCollect();
	}
}
