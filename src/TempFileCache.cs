/*
 * A FileCache over the "TEMP/" folder. Awake deletes every file in that folder, so files from
 * WriteTempBytesToCache last only until the next Awake.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Newtonsoft.Json;

public class TempFileCache : FileCache
{
  private static TempFileCache _instance;

  #region Properties
  public static TempFileCache Instance
  {
    get { return _instance; }
  }
  #endregion

  #region initialization
  protected void Awake()
  {
    _cacheFolderName = "TEMP/";
    _instance = this;
    DeleteAllFilesInCache();
  }
  #endregion

}
