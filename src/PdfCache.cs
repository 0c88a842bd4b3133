/*
 * A FileCache over the "Pdfs/" folder. Awake sets the folder and makes this the instance that
 * Instance returns.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Newtonsoft.Json;

public class PdfCache : FileCache
{
  private static PdfCache _instance;

  #region Properties
  public static PdfCache Instance
  {
    get { return _instance; }
  }
  #endregion

  #region initialization
  protected void Awake()
  {
    _cacheFolderName = "Pdfs/";
    _instance = this;
  }
  #endregion
}
