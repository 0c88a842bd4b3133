/*
 * A FileCache over the "Videos/" folder that adds an Accept header for video to its downloads.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Newtonsoft.Json;

public class VideoCache : FileCache
{
  private static VideoCache _instance;

  #region Properties
  public static VideoCache Instance
  {
    get { return _instance; }
  }
  #endregion

  #region initialization
  protected void Awake()
  {
    _cacheFolderName = "Videos/";
    _instance = this;
  }
  #endregion

  /// <summary>
  /// Runs from ForceCache. It keeps the base headers and asks the server for any video content
  /// type.
  /// </summary>
  protected override void AddDownloadHeaders(DownloadBytesTask task)
  {
    base.AddDownloadHeaders(task);
    task.AddHeader("Accept", "video/*");
  }
}
